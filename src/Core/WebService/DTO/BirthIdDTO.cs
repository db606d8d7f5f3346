/*
 * Carries the three parts of an animal's birth ID; ToString passes them to DomainHelper.BirthId
 * for formatting, and the year and sequence may be null.
 */
using System.Runtime.Serialization;
using DORVIREN.MINDASuite.Core.Domain;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class BirthIdDTO
	{
		[DataMember]
		public string Prefix { get; set; }

		[DataMember]
		public int? Year { get; set; }

		[DataMember]
		public int? SequenceNumber { get; set; }

		public override string ToString()
		{
			return DomainHelper.BirthId(Prefix, Year, SequenceNumber);
		}
	}
}
