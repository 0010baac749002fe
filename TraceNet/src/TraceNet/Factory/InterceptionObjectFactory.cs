/*
 * Creates instances of T. When tracing is enabled for the current request, each instance is
 * wrapped in a Castle DynamicProxy class proxy with a MethodInterceptor; otherwise a plain
 * instance is built. With a class proxy, only virtual members are intercepted.
 */
using System;
using Castle.DynamicProxy;
using TraceNet.Interceptors;
using TraceNet.Output;

namespace TraceNet.Factory
{
    public class InterceptionObjectFactory<T> where T : class
    {
        /// <summary>
        /// One generator is shared by all calls for this T, so generated proxy types are cached and
        /// reused.
        /// </summary>
        static ProxyGenerator generator = new ProxyGenerator();
        public static T GetObject()
        {
            T instance;
            if (PerformanceTracer.TraceEnabled)
            {
                instance = generator.CreateClassProxy<T>(new MethodInterceptor());
            }
            else
            {
                instance = Activator.CreateInstance<T>();
            }
            return instance;
        }

        public static T GetObject(params object[] ConstructorArgs)
        {
            object instance;
            if (PerformanceTracer.TraceEnabled)
            {
                instance = generator.CreateClassProxy(typeof(T), ConstructorArgs, new MethodInterceptor());
            }
            else
            {
                instance = Activator.CreateInstance(typeof(T), ConstructorArgs);
            }

            return (T)instance;
        }
    }
}
