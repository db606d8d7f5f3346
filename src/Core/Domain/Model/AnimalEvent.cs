/*
 * Defines the locally stored record of a herd event, such as a heat, a DIY mating or a natural
 * mating, along with enums for its upload status, event kind and semen product. The event kind and
 * product are persisted as nullable integer columns, EventTypeId and ProductId. Ignored nullable
 * enum properties convert those integers in both directions, so only the integers reach the SQLite
 * table. Associated cows are also ignored by the table mapping; the query service reads and
 * updates them separately by event id.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DORVIREN.MINDAMating.Core.Domain.Model
{
    public enum EventStatus
    {
        Partial,
        Complete,
        Uploading,
        Uploaded
    }

    public enum EventType
    {
        [Description("DIY")]
        DIYMating,
        [Description("Natural")]
        NaturalMating,
        Heat
    }

    public enum Product
    {
        [Description("Premier Sires")]
        PremierSires,
        Nominated,
        [Description("SPS")]
        SireProvingScheme,
        [Description("Non-DORVIREN Product")]
        NonDORVIREN
    }

    public class AnimalEvent
    {
        public AnimalEvent()
        {
        }

        [PrimaryKey]
        public Guid Id { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime EventDate { get; set; }

        public DateTime? UploadedDate { get; set; }
        
        public string AnimalGroupBPNumber { get; set; }

        public string HerdName { get; set; }

        public string HerdCustomerName { get; set; }

        public EventStatus Status { get; set; }

        /// <summary>
        /// Column behind EventType that stores the enum's ordinal (DIYMating=0, NaturalMating=1,
        /// Heat=2), so reordering EventType members would change what saved rows mean.
        /// </summary>
        public int? EventTypeId { get; set; }
        [Ignore]
        public EventType? EventType { 
            get
            {
                if (EventTypeId == null) return null;
                // The cast does not range-check, so a stored 7 comes back as an undefined
                // EventType value rather than null.
                return (EventType)EventTypeId;
            }
            set
            {
                if (value == null)
                {
                    EventTypeId = null;
                    return;
                }
                EventTypeId = (int)value;
            }
        }
        [Ignore]
        public List<AssociatedCow> AssociatedCows { get; set; }

        /// <summary>
        /// Column behind Product that holds the ordinal (PremierSires=0, Nominated=1,
        /// SireProvingScheme=2, NonDORVIREN=3), with the same ordering constraint as EventTypeId.
        /// </summary>
        public int? ProductId { get; set; }
        [Ignore]
        public Product? Product
        {
            get
            {
                if (ProductId == null) return null;
                return (Product)ProductId;
            }
            set
            {
                if (value == null)
                {
                    ProductId = null;
                    return;
                }
                ProductId = (int)value;
            }
        }

        public string SemenBatchCode { get; set; }

        public int? BullCode { get; set; }

        public string BullDisplayId { get; set; }

        public int? BullAnimalKey { get; set; }

        public bool IsClone { get; set; }
    }
}
