/*
 * Times each intercepted call and records it as a trace entry. It first derives the indent, page
 * context and web-method flag from the call stack and takes the next serial. It then runs the call
 * and stores an entry with parameters, return value and any exception before rethrowing. The
 * serial is taken before the call proceeds, so an outer method gets a lower serial than the
 * methods it calls.
 */
using System;
using System.Collections;
using Castle.DynamicProxy;
using TraceNet.Output;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace TraceNet.Interceptors
{
    public class MethodInterceptor : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            string methodName = string.Format("{0}.{1}()", invocation.TargetType.Name, invocation.Method.Name);
            
            #region Get Indentation, Serial number and Core parameters

            bool isWebMethod = false;
            // CalculateIndent must run before GetSerial because it sets isWebMethod, which decides
            // where the serial is stored.
            int indent = PerformanceTracer.CalculateIndent(ref isWebMethod);
            int serial = PerformanceTracer.GetSerial(isWebMethod);
            DateTime before = DateTime.Now;
            Exception exception = null;

            #endregion

            #region Get timings
            
            try
            {
                invocation.Proceed();
            }
            catch (Exception exp)
            {
                exception = exp;
            }
            
            DateTime after=DateTime.Now;
            TimeSpan executionTime = after - before;

            #endregion

            Hashtable parameters = GetParameters(invocation);
            TraceEntry entry = new TraceEntry(indent, methodName, executionTime.TotalMilliseconds, parameters, serial, invocation.ReturnValue, isWebMethod);
            if (exception != null)
            {
                entry.Exception = exception;
            }
            PerformanceTracer.StoreEntry(entry);
            if (exception != null)
            {
                // Rethrows with the original stack trace kept, after the entry is stored, so
                // failed calls still appear in the trace.
                ExceptionDispatchInfo.Capture(exception).Throw();
            }
        }

        protected Hashtable GetParameters(IInvocation invocation)
        {
            ParameterInfo[] paramObjs = invocation.Method.GetParameters();
            var valuesPassed = invocation.Arguments;
            Hashtable table = new Hashtable();
            foreach (ParameterInfo param in paramObjs)
            {
                string value = valuesPassed[param.Position] == null ? "null" : valuesPassed[param.Position].ToString();
                // String-typed parameters get quotes around their text, including the null
                // placeholder, so a null string shows as "null" in quotes.
                if (param.ParameterType.Name == typeof(string).Name)
                {
                    value = string.Format("\"{0}\"", value);
                }
                table[param.Name] = value;
            }
            return table;
        }
    }
}
