/*
 * Orders trace entries ascending by serial, restoring call order for rendering.
 */
using System.Collections.Generic;
using App.PerformanceTrace.Output;

namespace App.PerformanceTrace
{
    internal class TraceComparer : IComparer<TraceEntry>
    {

        public int Compare(TraceEntry x, TraceEntry y)
        {
            return x.Serial - y.Serial;
        }
    }
}
