/*
 * Builds the JSON body for the natural-mating upload by pairing one event with a single associated
 * cow.
 */
using DORVIREN.MINDAMating.Core.Domain.Model;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
    [DataContract]
    public class NaturalMatingDTO
    {
        [DataMember]
        public Guid EventId { get; set; }

        [DataMember]
        [JsonConverter(typeof(IsoDateTimeConverter))]
        public DateTime Date { get; set; }

        [DataMember]
        public int AnimalKey { get; set; }

        [DataMember]
        public int? BullAnimalKey { get; set; }

        [DataMember]
        public string AnimalGroupBPNumber { get; set; }

        [DataMember]
        public string MatingType { get; set; }

        public NaturalMatingDTO(AnimalEvent animalEvent, AssociatedCow associatedCow)
        {
            // The DTO's EventId is the associated cow's Id, not the event's Id, and
            // PutNaturalMatingEvent puts it in the URL, so each cow is uploaded under its own
            // identifier.
            this.EventId = associatedCow.Id;
            // ToUniversalTime treats an Unspecified-kind date as local time before converting it.
            this.Date = animalEvent.EventDate.ToUniversalTime();
            this.AnimalKey = associatedCow.AnimalKey;
            this.BullAnimalKey = animalEvent.BullAnimalKey;
            this.AnimalGroupBPNumber = animalEvent.AnimalGroupBPNumber;
            this.MatingType = "Natural";
        }
    }
}
