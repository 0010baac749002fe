/*
 * Castle DynamicProxy interceptor that times each proxied call and records it as a TraceEntry.
 * Before the call it asks PerformanceTracer for the stack-derived indent, the web-method flag and
 * the next serial. After the call it gathers argument strings and the return value, then stores
 * the entry. Finally it rethrows any exception the call raised.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.ExceptionServices;

using App.PerformanceTrace.Output;
using Castle.DynamicProxy;

namespace App.PerformanceTrace.Interceptors
{
    /// <summary>
    /// Class used to perform the building of an entry,
    /// while intercepting the actual method invocation.
    /// </summary>
    public class MethodInterceptor : IInterceptor
    {
        /// <summary>
        /// Intercepts the specified invocation.
        /// </summary>
        /// <param name="invocation">The invocation.</param>
        public void Intercept(IInvocation invocation)
        {
            string name = string.Format("{0}.{1}()",invocation.TargetType.Name ,invocation.Method.Name);
            bool isWebMethod = false;
            // CalculateIndent sets isWebMethod through ref, so it must run before GetSerial, which
            // uses that flag to pick session or application storage.
            int indent = PerformanceTracer.CalculateIndent(ref isWebMethod);
            int serial = PerformanceTracer.GetSerial(isWebMethod);


            DateTime start = DateTime.Now;
            Exception exception = null;

            try
            {
                invocation.Proceed();
            }
            catch (Exception ex)
            {
                // need to show this in the outputted trace
                exception = ex;
            }
            
            DateTime end = DateTime.Now;

            TimeSpan duration = end - start;
            
            Hashtable parameters = GetParameters(invocation);
                        
            TraceEntry entry = new TraceEntry(indent, name, duration.TotalMilliseconds, parameters, serial, invocation.ReturnValue, isWebMethod);

            if (exception != null)
            {
                entry.Exception = exception;
            }

            PerformanceTracer.StoreEntry(entry);

            if (exception != null)
            {
                // The exception was held so the entry could still be stored first;
                // ExceptionDispatchInfo rethrows it keeping its original stack trace.
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        /// <summary>
        /// Gets the parameters of the specified invocation.
        /// </summary>
        /// <param name="invocation">The invocation.</param>
        /// <returns></returns>
        protected Hashtable GetParameters(IInvocation invocation)
        {
            ParameterInfo[] parms = invocation.Method.GetParameters();

            object[] args = invocation.Arguments;

            Hashtable result = new Hashtable();

            foreach (ParameterInfo param in parms)
            {
                object arg = args[param.Position];
                string value = arg == null ? "null" : arg.ToString();

                // Only the type names are compared. An argument abc of a string parameter is
                // stored as "abc", and a null string becomes "null" in quotes as well.
                if (param.ParameterType.Name == typeof(string).Name)
                {
                    value = string.Format("\"{0}\"", value);
                }

                result[param.Name] = value;
            }

            return result;
        }
    }
}
