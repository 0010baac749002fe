using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using App.Interceptor.Utility;
using App.PerformanceTrace.Utility;
using App.Utility.PerformanceTrace;

namespace App.PerformanceTrace.Output
{
    /// <summary>
    /// Class reflecting an entry created by a single trace call.
    /// </summary>
    public class TraceEntry : IComparer<TraceEntry>
    {
        #region Property - Indent
        private int indent;
        /// <summary>
        /// Gets or sets the indent whereat the entry is tomeasured.
        /// </summary>
        /// <value>The indent.</value>
        /// <remarks>
        /// The indent will be given as an integer which holds the 
        /// number of spaces leading to the method.
        /// </remarks>
        public int Indent
        {
            get { return indent; }
            set { indent = value; }
        }
        #endregion

        #region Property - MethodName
        private string methodName;
        /// <summary>
        /// Gets or sets the name of the method.
        /// </summary>
        /// <remarks>
        /// This string will hold the name of the method to be output to the
        /// browser.
        /// </remarks>
        /// <value>The name of the method.</value>
        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }
        #endregion

        #region Property - MilliSeconds
        private double milliSeconds;
        /// <summary>
        /// Gets or sets the milli seconds.
        /// </summary>
        /// <value>The milli seconds.</value>
        /// <remarks>
        /// This property is used to hold the total time
        /// that the method has taken to execute and complete.
        /// The figure is given in milliseconds.
        /// </remarks>
        public double MilliSeconds
        {
            get { return milliSeconds; }
            set { milliSeconds = value; }
        }
        #endregion

        #region Property - Serial
        private int serial;
        /// <summary>
        /// Gets or sets the serial.
        /// </summary>
        /// <value>The serial.</value>
        /// <remarks>
        /// This property is used to hold a serial number 
        /// which indicates the order and position that the
        /// call took place.
        /// </remarks>
        public int Serial
        {
            get { return serial; }
            set { serial = value; }
        }
        #endregion

        #region Property - Parameters
        private Hashtable parameters;
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        /// <remarks>
        /// If any parameters were supplied to the 
        /// method these will be output also.
        /// </remarks>
        public Hashtable Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }
        #endregion

        #region Property - Exception
        private Exception exception;
        /// <summary>
        /// Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        /// <remarks>
        /// If an exception occurred within the method execution
        /// this will hold the exception instance.
        /// </remarks>
        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }
        #endregion

        #region Property - ReturnValue
        private object returnvalue;
        /// <summary>
        /// Gets or sets the returnvalue.
        /// </summary>
        /// <value>The returnvalue.</value>
        /// <remarks>
        /// Contains the return value of the method
        /// invocation.
        /// </remarks>
        public object ReturnValue
        {
            get { return returnvalue; }
            set { returnvalue = value; }
        }
        #endregion

        #region Property - IsWebMethod
        private bool isWebMethod;
        /// <summary>
        /// Gets or sets a value indicating whether the method is a web method or not.
        /// </summary>
        /// <value><c>true</c> if web method; otherwise, <c>false</c>.</value>
        public bool IsWebMethod
        {
            get { return isWebMethod; }
            set { isWebMethod = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceEntry"/> class.
        /// </summary>
        /// <param name="Indent">The indent.</param>
        /// <param name="MethodName">Name of the method.</param>
        /// <param name="MilliSeconds">The milli seconds.</param>
        /// <param name="Parameters">The parameters.</param>
        /// <param name="Serial">The serial.</param>
        public TraceEntry(int Indent, string MethodName, double MilliSeconds,
            Hashtable Parameters, int Serial, object ReturnValue, bool IsWebMethod)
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
        /// Initializes a new instance of the <see cref="TraceEntry"/> class.
        /// </summary>
        public TraceEntry()
        {
        }

        #region IComparer<TraceEntry> Members

        public int Compare(TraceEntry x, TraceEntry y)
        {
            return x.Serial - y.Serial;
        }

        #endregion
    }


    /// <summary>
    /// Class used to trace the performance of intercepted methods.
    /// </summary>
    public class PerformanceTracer
    {
        /// <summary>
        /// Stores the entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        public static void StoreEntry(TraceEntry entry)
        {
            List<TraceEntry> entries = Storage.GetObject("TraceInfo") as List<TraceEntry>;

            if (entries == null)
            {
                entries = new List<TraceEntry>();
            }

            entries.Add(entry);

            Storage.SetObject("TraceInfo", entries, entries[0].IsWebMethod);
        }

        /// <summary>
        /// Outputs the indent.
        /// </summary>
        /// <remarks>
        /// This method is used to count frame indents between the method invocation and when it 
        /// terminates. It is used in conjuction with the MethodInterceptor to monitor
        /// method execution and outputting on a per session basis.
        /// </remarks>
        ///<returns>Indent Value.</returns>
        public static int CalculateIndent(ref bool isWebMethod)
        {
            StackTrace trace = new StackTrace();
            int i = 0;

            // move counter so we can get to the caller class name
            while (i < trace.FrameCount)
            {
                string assemblyName = trace.GetFrame(i).GetMethod().ReflectedType.Assembly.GetName().Name;

                // find the first assembly executing and return it's method
                if (string.Compare(assemblyName, "System.Web", true) == 0)
                {
                    int framePointer = i - 2;

                    if (IsPostBack) // display the method that called the server side code
                    {
                        framePointer = i - 1;
                    }

                    // get the parent method and class
                    string methodName = trace.GetFrame(framePointer).GetMethod().Name;

                    // is this a web method
                    isWebMethod = false;
                    if (methodName == "ProcessRequest")
                    {
                        // go back 10 frames to get to the actual web method that was called
                        // refer to http://msdn.microsoft.com/en-us/library/system.web.ihttphandler.processrequest.aspx
                        framePointer = i - 10;
                        isWebMethod = true;

                        methodName = trace.GetFrame(framePointer).GetMethod().Name;
                    }

                    methodName = string.Format("{0}()", methodName);

                    string className = trace.GetFrame(framePointer).GetMethod().ReflectedType.ToString();

                    if (!isWebMethod)
                    {
                        if (string.Compare(className, "_Default", true) == 0)
                        {
                            className = "Default";
                        }

                        className = string.Format("{0}.aspx", className);
                    }
                    else
                    {
                        className = string.Format("{0}.asmx", className);
                    }


                    // store the currently executing method
                    SetCurrentlyExecutingMethodInfo(methodName, className, isWebMethod);


                    // need to show an indent on the page output
                    return i * 7;

                }

                i++;
            }

            return 0;
        }

        /// <summary>
        /// Outputs the stored performance trace entries.
        /// </summary>
        public static List<TraceEntry> GetTraceEntries()
        {
            List<TraceEntry> entries = Storage.GetObject("TraceInfo") as List<TraceEntry>;

            if (entries == null) return new List<TraceEntry>();

            // sort out of order due asp.net post back event ordering issues
            entries.Sort(new TraceComparer());

            return entries;
        }

        /// <summary>
        /// Clears the trace entries.
        /// </summary>
        public static void ClearTraceEntries()
        {
            Storage.ClearStorage();           
        }

        /// <summary>
        /// Gets the serial.
        /// </summary>
        /// <returns></returns>
        public static int GetSerial(bool isWebMethod)
        {
            object serialObj = Storage.GetObject("Serial");

            int serial = 0;

            if (serialObj != null)
            {
                serial = Convert.ToInt32(serialObj);
            }

            // increment this last serial
            serial++;

            Storage.SetObject("Serial", serial, isWebMethod);

            return serial;
        }

        /// <summary>
        /// Sets the currently executing method info.
        /// </summary>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="pageName">Name of the page.</param>
        /// <param name="isWebMethod">if set to <c>true</c> [is web method].</param>
        public static void SetCurrentlyExecutingMethodInfo(string methodName, string pageName, bool isWebMethod)
        {
            Storage.SetObject("CurrentMethod", methodName, isWebMethod);
            Storage.SetObject("CurrentPage", pageName, isWebMethod);
        }

        /// <summary>
        /// Gets the name of the currently executing method.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentlyExecutingMethodName()
        {
            return Storage.GetObject("CurrentMethod") == null ? string.Empty : Storage.GetObject("CurrentMethod").ToString();
        }

        /// <summary>
        /// Gets the name of the currently executing page.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentlyExecutingPageName()
        {
            return Storage.GetObject("CurrentPage") == null ? string.Empty : Storage.GetObject("CurrentPage").ToString();
        }

        /// <summary>
        /// Gets a value indicating whether this page is being invoked in a post back scenario.
        /// </summary>
        /// <value><c>true</c> if this instance is post back; otherwise, <c>false</c>.</value>
        public static bool IsPostBack
        {
            get
            {
                return System.Web.HttpContext.Current.Request.RequestType == "POST";
            }
        }

        /// <summary>
        /// Check if tracing enabled.
        /// </summary>
        public static bool TraceEnabled
        {
            get
            {
                // if config not environment enabled always return false
                if (System.Web.HttpContext.Current.Request.UserLanguages == null)
                    return false;

                bool traceEnabled = UriUtil.GetParamValueInBool("Trace");

                if (!traceEnabled)
                {
                    traceEnabled = App.PerformanceTrace.Utility.Config.TracingEnabled;
                }

                return traceEnabled;
            }
        }
    }
}
