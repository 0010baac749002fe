using System.Collections.Generic;
using App.PerformanceTrace.Output;

namespace App.Utility.PerformanceTrace
{
    /// <summary>
    /// Class used to compare to entries so they can be sorted in the correct order (i.e serial number)
    /// </summary>
    internal class TraceComparer : IComparer<TraceEntry>
    {
        public int Compare(TraceEntry x, TraceEntry y)
        {
            // Orders entries ascending by Serial; equal serials compare as equal.
            return x.Serial - y.Serial;
        }
    }
}
