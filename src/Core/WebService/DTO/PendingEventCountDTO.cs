/*
 * Shape of the pending-events response: per-event-type counts that
 * MindaMatingAPIService.GetPendingEvents filters and then sums.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
    [DataContract]
    public class PendingEventCountDTO
    {
        [DataMember]
        public List<EventSummary> EventSummaries { get; set; }

        public struct EventSummary
        {
            public int? Count { get; set; }

            public string EventType { get; set; }
        }
    }
}
