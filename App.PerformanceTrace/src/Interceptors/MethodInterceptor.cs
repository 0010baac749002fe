/*
 * Times each intercepted call and stores it as a TraceEntry in the session trace. The serial is
 * taken before the call runs, but the entry is stored after it. So nested calls are stored before
 * their callers yet carry higher serials, and sorting by serial restores call order.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Web;
using Castle.DynamicProxy;
using App.PerformanceTrace.Output;

namespace App.PerformanceTrace.Interceptors
{
    public class MethodInterceptor : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            StackTrace stack = new StackTrace();
            string method = string.Format("{0}.{1}()", invocation.TargetType.Name, invocation.Method.Name);
            DateTime start = DateTime.Now;
            int Serial = PerformanceTracer.GetSerial();
            int rank = GetMethodRank(stack);
            // Each stack frame of depth adds 7 pixels of indent, and rank 0 gives no indent.
            int distance = rank * 7;
            invocation.Proceed();

            DateTime end = DateTime.Now;
            TimeSpan ts = end - start;
            Hashtable hParams = GetParameters(invocation);


            TraceEntry entry = new TraceEntry(distance, method, ts.TotalMilliseconds, hParams, Serial);

            PerformanceTracer.StoreEntry(entry);
        }

        /// <summary>
        /// Returns the index of the first frame reflected from System.Web.Util.CalliHelper, or 0 if
        /// no such frame is found, so deeper calls give larger indexes.
        /// </summary>
        private int GetMethodRank(StackTrace stack)
        {
            for (int i = 0; i < stack.FrameCount; i++)
            {
                string currentClassName = stack.GetFrame(i).GetMethod().ReflectedType.ToString();

                if (currentClassName == "System.Web.Util.CalliHelper")
                {
                    return i;
                }
            }
            return 0;
        }

        protected Hashtable GetParameters(IInvocation invocation)
        {
            ParameterInfo[] pinfos = invocation.Method.GetParameters();
            object[] args = invocation.Arguments;
            Hashtable ht = new Hashtable();

            foreach (ParameterInfo p in pinfos)
            {
                object arg = args[p.Position];
                String pvalue = arg == null ? "null" : arg.ToString();
                // The quoting happens after the null check, so a null string argument shows as
                // "null" wrapped in quotes.
                if (p.ParameterType.Name == typeof(String).Name)
                {
                    pvalue = string.Format("\"{0}\"", pvalue);
                }
                ht[p.Name] = pvalue;
            }

            return ht;
        }
    }
}
