/*
 * Data holder for one traced call. It carries the depth-based indent, method name, elapsed
 * milliseconds, parameter text by name, serial, return value, exception and whether the call came
 * from a web method. It also compares entries by serial, the same way TraceComparer does.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TraceNet.Output
{
    public class TraceEntry : IComparer<TraceEntry>
    {
        /// <summary>
        /// Indent is a pixel offset from CalculateIndent, seven per stack frame of depth.
        /// </summary>
        private int indent;
        public int Indent
        {
            get { return indent; }
            set { indent = value; }
        }

        private string methodName;
        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }

        private double milliSeconds;
        public double MilliSeconds
        {
            get { return milliSeconds; }
            set { milliSeconds = value; }
        }

        private int serial;
        public int Serial
        {
            get { return serial; }
            set { serial = value; }
        }

        /// <summary>
        /// Maps parameter names to display strings, with string-typed values already wrapped in
        /// quotes.
        /// </summary>
        private Hashtable parameters;
        public Hashtable Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        private Exception exception;
        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }

        /// <summary>
        /// Null both for void methods and for methods that returned null.
        /// </summary>
        private object returnValue;
        public object ReturnValue
        {
            get { return returnValue; }
            set { returnValue = value; }
        }

        private bool isWebMethod;
        public bool IsWebMethod
        {
            get { return isWebMethod; }
            set { isWebMethod = value; }
        }

        public TraceEntry(int Indent, string MethodName, double MilliSeconds, Hashtable Parameters
                          , int Serial, object ReturnValue, bool IsWebMethod)
        {
            this.Indent = Indent;
            this.MethodName = MethodName;
            this.MilliSeconds = MilliSeconds;
            this.Parameters = Parameters;
            this.Serial = Serial;
            this.ReturnValue = ReturnValue;
            this.IsWebMethod = IsWebMethod;
        }

        /// <summary>
        /// Leaves every field at its default, so Parameters starts null.
        /// </summary>
        public TraceEntry()
        {

        }

        #region IComparer<TraceEntry> Members

        /// <summary>
        /// Ascending by serial, so serials 2 and 7 give -5 and serial 2 comes first.
        /// </summary>
        public int Compare(TraceEntry x, TraceEntry y)
        {
            return x.Serial - y.Serial;
        }

        #endregion
    }
}
