/*
 * Serialisable shape of one animal as exchanged with the web service. The nullable members let the
 * management number, the birth date and the last heat and mating dates be absent.
 */
using System;
using System.Runtime.Serialization;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class AnimalDTO
	{
		[DataMember]
		public int AnimalKey { get; set; }

		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public BirthIdDTO BirthId { get; set; }

		[DataMember]
		public int? ManagementNumber { get; set; }

		[DataMember]
		public string Sex { get; set; }

		[DataMember]
		public DateTime? DateOfBirth { get; set; }

		[DataMember]
		public DateTime? LastHeatDate { get; set; }

		[DataMember]
		public DateTime? LastMatingDate { get; set; }

		[DataMember]
		public bool HasContractMating { get; set; }
	}
}
