/*
 * Creates instances of T. When the current request asks for tracing, it returns a Castle class
 * proxy whose intercepted calls are timed by MethodInterceptor; otherwise it returns a plain
 * instance.
 */
using System;
using App.PerformanceTrace.Interceptors;
using App.PerformanceTrace.Output;
using Castle.DynamicProxy;

namespace App.PerformanceTrace.Factory
{
    public class ObjectFactory<T>
        where T : class
    {
        private static ProxyGenerator generator = new ProxyGenerator();

        public static T GetObject()
        {
            T t;
            if (PerformanceTracer.TraceEnabled)
            {
                t = generator.CreateClassProxy<T>(new MethodInterceptor());
            }
            else
            {
                t = Activator.CreateInstance<T>();
            }

            return t;
        }
    }
}
