using System;
using App.PerformanceTrace.Interceptors;
using App.PerformanceTrace.Output;
using Castle.DynamicProxy;

namespace App.PerformanceTrace.Factory
{
    /// <summary>
    /// Factory class used to create object intances.
    /// </summary>
    public class InterceptionObjectFactory<T> where T: class
    {
        /// <summary>
        /// Static fields are per closed generic type, so each T gets its own generator, which
        /// caches the proxy type it builds for that T.
        /// </summary>
        private static ProxyGenerator generator = new ProxyGenerator();

        /// <summary>
        /// Returns object of type T
        /// </summary>
        /// <returns></returns>
        public static T GetObject()
        {

            // Checked on every call, so objects made before and after a tracing switch can differ.
            if (PerformanceTracer.TraceEnabled)
            {
                // Only virtual members of T are intercepted, and T must not be sealed.
                return generator.CreateClassProxy<T>(new MethodInterceptor());
            }
            else
            {
                // Needs a public parameterless constructor on T.
                return Activator.CreateInstance<T>();
            }
        }

        /// <summary>
        /// Returns object of type T
        /// </summary>
        /// <returns></returns>
        public static T GetObject(object[] ConstructorArgs)
        {

            if (PerformanceTracer.TraceEnabled)
            {
                return generator.CreateClassProxy(typeof(T), ConstructorArgs, new MethodInterceptor()) as T;
            }
            else
            {
                return Activator.CreateInstance(typeof(T), ConstructorArgs) as T;
            }
        }
    }
}
