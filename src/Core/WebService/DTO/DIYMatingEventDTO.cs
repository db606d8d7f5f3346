/*
 * Builds the upload record for one cow in a DIY mating event. The date and herd come from the
 * event, and the ID and animal key come from the cow, so an event with several cows yields one
 * record per cow.
 */
using System;
using System.Runtime.Serialization;
using DORVIREN.MINDAMating.Core.Domain.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class DIYMatingEventDTO
	{
		[DataMember]
		public Guid EventId { get; set; }

		[DataMember]
		[JsonConverter(typeof(IsoDateTimeConverter))]
		public DateTime Date { get; set; }

		[DataMember]
		public int AnimalKey { get; set; }

		[DataMember]
		public string AnimalGroupBpNumber { get; set; }

		[DataMember]
		public string MatingChargeType { get; set; }

		[DataMember]
		public int BullId { get; set; }

		[DataMember]
		public string SemenBatchNumber { get; set; }

		[DataMember]
		public string SemenBatchProvider { get; set; } //DORVIREN, NonDORVIREN

        public DIYMatingEventDTO(AnimalEvent animalEvent, AssociatedCow associatedCow)
		{
			EventId = associatedCow.Id;
			// The stored date is local midnight, so converting it to UTC can move it onto the
			// previous day. For example, local midnight at UTC+12 becomes noon of the day before
			// in UTC.
			Date = animalEvent.EventDate.ToUniversalTime();
			AnimalKey = associatedCow.AnimalKey;
			AnimalGroupBpNumber = animalEvent.AnimalGroupBPNumber;

			// Product must be set, because reading Value on a null nullable throws
			// InvalidOperationException; every product except the one mapped below is sent under
			// its own enum name.
			switch (animalEvent.Product.Value)
			{
				case Product.NonDORVIREN:
					// NonDORVIREN is charged as Nominated, and the provider field tells them
					// apart.
					MatingChargeType = Product.Nominated.ToString();
					SemenBatchProvider = "NonDORVIREN";
					break;
				default:
					MatingChargeType = animalEvent.Product.Value.ToString();
					SemenBatchProvider = "DORVIREN";
					break;

			}

			// BullCode must also be non-null, because casting a null nullable throws.
			BullId = (int)animalEvent.BullCode;
		    SemenBatchNumber = animalEvent.SemenBatchCode;
		}
	}
}
