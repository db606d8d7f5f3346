using System.Text.RegularExpressions;

namespace DORVIREN.MINDASuite.Core.Domain
{
	public static class DomainHelper
	{
		/// <summary>
		/// A participant code: 3 or 4 capital letters or spaces, none of them A, E, I, O, U, S or Z.
		/// </summary>
		private const string ParticipantCode = @"(?:(?=[^AEIOUSZ])[A-Z\s]){3,4}";

		/// <summary>
		/// A whole birth ID "CODE-YY-SEQ"; group 2 is the participant code, 3 the two-digit year and
		/// 4 the sequence number (1 to 9999).
		/// </summary>
		public static readonly Regex BirthIDRegex = new Regex("^((" + ParticipantCode + @")-(\d{2})-([1-9]\d{0,3}))$");

		public static readonly Regex BirthIDPrefixRegex = new Regex("^" + ParticipantCode + "$");

		/// <summary>
		/// "CODE-YY-SEQ", or an empty string unless all three parts are given.
		/// </summary>
		public static string BirthId(string participantCode, string year, string sequenceNumber)
		{
			if (string.IsNullOrWhiteSpace(participantCode) || string.IsNullOrWhiteSpace(year) || string.IsNullOrWhiteSpace(sequenceNumber))
			{
				return string.Empty;
			}
			return string.Format("{0}-{1}-{2}", participantCode, year, sequenceNumber);
		}

		/// <summary>
		/// As above, the year written with two digits.
		/// </summary>
		public static string BirthId(string participantCode, int? year, int? sequenceNumber)
		{
			if (year == null || sequenceNumber == null)
			{
				return string.Empty;
			}
			return BirthId(participantCode, year.Value.ToString("00"), sequenceNumber.Value.ToString());
		}
	}
}
