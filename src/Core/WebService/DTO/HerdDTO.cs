/*
 * Web service payload for a herd, made up of its location and the animals it contains.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DORVIREN.MINDAMating.Core.WebService.DTO
{
	[DataContract]
	public class HerdDTO
	{
		[DataMember]
		public IEnumerable<AnimalDTO> Animals { get; set; }

		[DataMember]
		public string Location { get; set; }
	}
}
