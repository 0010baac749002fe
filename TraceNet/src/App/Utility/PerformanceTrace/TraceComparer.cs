/*
 * Orders trace entries by ascending serial number, so serials 5 and 3 give 2 and serial 3 sorts
 * first.
 */
using System.Collections.Generic;
using TraceNet.Output;

namespace App.Utility.PerformanceTrace
{
    class TraceComparer : IComparer<TraceEntry>
    {
        #region IComparer<TraceEntry> Members

        public int Compare(TraceEntry x, TraceEntry y)
        {
            return x.Serial - y.Serial;
        }

        #endregion
    }
}
