// Stand-in for the MINDA web API (not the real service): the users, herds and animals of
// data.json, the tokens it issued and the events it received, all kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DORVIREN.MINDAMating.Core.WebService.DTO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MindaApi
{
	public class MindaData
	{
		private readonly object _lock = new object();
		private readonly Dictionary<string, (User User, DateTime Expiry)> _accessTokens = new Dictionary<string, (User, DateTime)>();
		private readonly Dictionary<string, User> _refreshTokens = new Dictionary<string, User>();
		private readonly Dictionary<string, ReceivedEvent> _events = new Dictionary<string, ReceivedEvent>();

		public int TokenLifetimeSeconds { get; set; }

		public List<User> Users { get; set; }

		public List<HerdData> Herds { get; set; }

		public static MindaData Load(string path)
		{
			return JsonConvert.DeserializeObject<MindaData>(File.ReadAllText(path));
		}

		/// <summary>
		/// A new access token for the user; a refresh token is kept to renew it.
		/// </summary>
		public object IssueToken(User user, string refreshToken)
		{
			lock (_lock)
			{
				var accessToken = NewToken();
				_accessTokens[accessToken] = (user, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds));
				refreshToken = refreshToken ?? NewToken();
				_refreshTokens[refreshToken] = user;
				return new Dictionary<string, object> {
					{ "access_token", accessToken },
					{ "token_type", "bearer" },
					{ "expires_in", TokenLifetimeSeconds },
					{ "refresh_token", refreshToken },
					{ "user_id", user.UserId },
					{ "user_name", user.Username },
					{ "display_name", user.DisplayName }
				};
			}
		}

		public User UserOfRefreshToken(string refreshToken)
		{
			lock (_lock)
			{
				return _refreshTokens.TryGetValue(refreshToken, out var user) ? user : null;
			}
		}

		/// <summary>
		/// The user of an access token this stand-in issued and that has not expired, else null.
		/// </summary>
		public User UserOfAccessToken(string accessToken)
		{
			lock (_lock)
			{
				return _accessTokens.TryGetValue(accessToken, out var issued) && issued.Expiry > DateTime.UtcNow ? issued.User : null;
			}
		}

		/// <summary>
		/// The herd, if the user may see it.
		/// </summary>
		public HerdData HerdOf(User user, string animalGroupBPNumber)
		{
			return user.Herds.Contains(animalGroupBPNumber) ? Herds.FirstOrDefault(x => x.AnimalGroupBPNumber == animalGroupBPNumber) : null;
		}

		/// <summary>
		/// Keeps the event under its id; a second PUT of the same id replaces it.
		/// </summary>
		public void Receive(ReceivedEvent received)
		{
			lock (_lock)
			{
				_events[received.EventId] = received;
			}
		}

		public List<ReceivedEvent> Events
		{
			get { lock (_lock) { return _events.Values.ToList(); } }
		}

		private static string NewToken()
		{
			return Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
		}
	}

	public class User
	{
		public string Username { get; set; }

		public string Password { get; set; }

		public string UserId { get; set; }

		public string DisplayName { get; set; }

		/// <summary>
		/// The BP numbers of the herds the user may see.
		/// </summary>
		public List<string> Herds { get; set; }
	}

	public class HerdData
	{
		public string AnimalGroupBPNumber { get; set; }

		/// <summary>
		/// The participant code, the prefix of the herd's birth IDs.
		/// </summary>
		public string Name { get; set; }

		public string CustomerName { get; set; }

		/// <summary>
		/// None for a herd that the file gives no animal list; it is served without one.
		/// </summary>
		public List<AnimalData> Animals { get; set; }
	}

	/// <summary>
	/// An animal as the data file keeps it: the last heat and mating as days before today, so they
	/// stay recent.
	/// </summary>
	public class AnimalData
	{
		public int AnimalKey { get; set; }

		/// <summary>
		/// "CODE-YY-SEQ".
		/// </summary>
		public string BirthId { get; set; }

		public int? ManagementNumber { get; set; }

		public string Sex { get; set; }

		public int? LastHeatDaysAgo { get; set; }

		public int? LastMatingDaysAgo { get; set; }

		public bool HasContractMating { get; set; }

		public AnimalDTO ToDTO()
		{
			var parts = BirthId.Split('-');
			return new AnimalDTO {
				AnimalKey = AnimalKey,
				BirthId = new BirthIdDTO { Prefix = parts[0], Year = int.Parse(parts[1]), SequenceNumber = int.Parse(parts[2]) },
				ManagementNumber = ManagementNumber,
				Sex = Sex,
				LastHeatDate = DaysAgo(LastHeatDaysAgo),
				LastMatingDate = DaysAgo(LastMatingDaysAgo),
				HasContractMating = HasContractMating
			};
		}

		private static DateTime? DaysAgo(int? days)
		{
			return days.HasValue ? DateTime.Today.AddDays(-days.Value) : (DateTime?)null;
		}
	}

	/// <summary>
	/// An event PUT to the stand-in, with its ITOperations event type and its body.
	/// </summary>
	public class ReceivedEvent
	{
		public string EventId { get; set; }

		public string EventType { get; set; }

		public string AnimalGroupBPNumber { get; set; }

		public JObject Body { get; set; }
	}
}
