/*
 * Status labels kept as static readonly strings instead of an enum, so they are compared by string
 * equality; each value is the readable label, spaces included.
 */
using System;

namespace BelvaRo.Enums
{
    public static class eSubcoInternalStatus
    {
        public static readonly string Assigned = "Assigned";
        public static readonly string AcceptedByTech = "Accepted By Tech";
        public static readonly string RejectedByTech = "Rejected By Tech";
        public static readonly string InProgress = "In Progress";
        public static readonly string Completed = "Completed";
        public static readonly string Closed = "Closed";
        public static readonly string RFS = "RFS";
        public static readonly string Pending = "Pending";
    }
}
