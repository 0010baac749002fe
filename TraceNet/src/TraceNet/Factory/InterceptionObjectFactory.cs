using System;
using Castle.DynamicProxy;
using TraceNet.Interceptors;
using TraceNet.Output;

namespace TraceNet.Factory
{
    public class InterceptionObjectFactory<T> where T : class
    {
        static ProxyGenerator generator = new ProxyGenerator();
        public static T GetObject()
        {
            T object_inctance;
            if (PerformanceTracer.TraceEnabled)
            {
                object_inctance = generator.CreateClassProxy<T>(new MethodInterceptor());
            }
            else
            {
                object_inctance = Activator.CreateInstance<T>();
            }
            return object_inctance;
        }

        public static T GetObject(params object[] ConstructorArgs)
        {
            object object_inctance;
            if (PerformanceTracer.TraceEnabled)
            {
                object_inctance = generator.CreateClassProxy(typeof(T), ConstructorArgs, new MethodInterceptor());
            }
            else
            {
                object_inctance = Activator.CreateInstance(typeof(T), ConstructorArgs);
            }

            return (T)object_inctance;
        }
    }
}
