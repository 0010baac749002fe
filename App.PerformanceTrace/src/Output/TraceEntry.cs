/*
 * Holds one timed call: its indent in pixels, its Type.Method() label, elapsed milliseconds, a
 * parameter name-to-text table and its serial number. It can also serve as a comparer that orders
 * entries by serial, like TraceComparer.
 */
using System.Collections;
using System.Collections.Generic;

namespace App.PerformanceTrace.Output
{
    public class TraceEntry : IComparer<TraceEntry>
    {
        private int _Indent;
        /// <summary>
        /// Pixel offset taken from stack depth, of which the renderer uses only the difference from
        /// the first entry.
        /// </summary>
        public int Indent
        {
            get { return _Indent; }
            set { _Indent = value; }
        }
        private string _MethodName;
        public string MethodName
        {
            get { return _MethodName; }
            set { _MethodName = value; }
        }
        private double _MilliSeconds;
        public double MilliSeconds
        {
            get { return _MilliSeconds; }
            set { _MilliSeconds = value; }
        }

        /// <summary>
        /// Call-start order within the session, where lower serials started earlier.
        /// </summary>
        private int _Serial;
        public int Serial
        {
            get { return _Serial; }
            set { _Serial = value; }
        }

        private Hashtable _Parameters;
        public Hashtable Parameters
        {
            get { return _Parameters;}
            set { _Parameters = value;}
        }
        public TraceEntry(int Indent, string MethodName, double MilliSeconds, Hashtable Parameters, int Serial)
        {
            this.Indent = Indent;
            this.MethodName = MethodName;
            this.MilliSeconds = MilliSeconds;
            this.Parameters = Parameters;
            this.Serial = Serial;
        }



        public TraceEntry()
        {
        }

        #region IComparer<TraceEntry> 成员

        /// <summary>
        /// Returns a negative value when x started before y, so sorting is ascending by serial.
        /// </summary>
        public int Compare(TraceEntry x, TraceEntry y)
        {
            return x.Serial - y.Serial;
        }

        #endregion
    }
}
