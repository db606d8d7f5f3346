/*
 * Wraps a birth ID that identifies an animal in web service data.
 */
using System.Runtime.Serialization;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class AnimalIdDTO
	{
		[DataMember]
		public BirthIdDTO BirthId { get; set; }
	}
}
