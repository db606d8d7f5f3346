/*
 * Builds the upload record for one cow in a heat event. As in the DIY mating record, its ID comes
 * from the cow and not the event, and IsoDateTimeConverter writes the date as ISO 8601 text in
 * JSON.
 */
using System;
using System.Runtime.Serialization;
using DORVIREN.MINDAMating.Core.Domain.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class HeatEventDTO
	{
		[DataMember]
		public Guid EventId { get; set; }

		[DataMember]
		[JsonConverter(typeof (IsoDateTimeConverter))]
		public DateTime Date { get; set; }
		
		[DataMember]
		public int AnimalKey { get; set; }
		
		[DataMember]
		public string AnimalGroupBpNumber { get; set; }

		[DataMember]
		public string KamarStatus { get; set; }

        public HeatEventDTO(AnimalEvent animalEvent, AssociatedCow associatedCow)
		{
			EventId = associatedCow.Id;
			// Converted to UTC as in the mating record, so a local date east of UTC is sent as a
			// time on the previous day.
			Date = animalEvent.EventDate.ToUniversalTime();
			AnimalKey = associatedCow.AnimalKey;
			AnimalGroupBpNumber = animalEvent.AnimalGroupBPNumber;
		}
	}
}
