// Stand-in for the Android platform's system services and libraries the app links (Android.OS,
// Android.Net, Android.Accounts, the support library's NotificationCompat, Google Analytics) on
// this host: not Android itself. Plain, in memory or in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;

namespace Android.OS
{
	public interface IBinder
	{
	}

	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public object Get(string key)
		{
			object value;
			return Values.TryGetValue(key, out value) ? value : null;
		}

		public bool GetBoolean(string key)
		{
			return GetBoolean(key, false);
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			var value = Get(key);
			return value is bool ? (bool)value : defaultValue;
		}

		public string GetString(string key)
		{
			return Get(key) as string;
		}

		public ICollection<string> KeySet()
		{
			return Values.Keys;
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		private readonly string _uri;

		private Uri(string uri)
		{
			_uri = uri;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public override string ToString()
		{
			return _uri;
		}
	}

	/// <summary>
	/// The network, switched by the runner's offline and online commands.
	/// </summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo
		{
			// A device without a network gives a NetworkInfo with IsConnected false here, where
			// Android gives null when there is no active network.
			get { return new NetworkInfo(DeviceHost.Connected); }
		}
	}

	public class NetworkInfo : Java.Lang.Object
	{
		internal NetworkInfo(bool connected)
		{
			IsConnected = connected;
		}

		public bool IsConnected { get; private set; }
	}
}

namespace Android.Accounts
{
	public class Account : Java.Lang.Object
	{
		public Account(string name, string type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; private set; }

		public string Type { get; private set; }
	}

	/// <summary>
	/// The device's account store, kept in DATA/accounts.xml: accounts with their auth tokens by
	/// type.
	/// </summary>
	public class AccountManager : Java.Lang.Object
	{
		private static AccountManager _instance;

		private readonly string _path = Path.Combine(DeviceHost.DataDir, "accounts.xml");
		private readonly XElement _store;

		private AccountManager()
		{
			_store = File.Exists(_path) ? XDocument.Load(_path).Root : new XElement("accounts");
		}

		public static AccountManager Get(Context context)
		{
			lock (typeof(AccountManager))
			{
				return _instance ?? (_instance = new AccountManager());
			}
		}

		public Account[] GetAccountsByType(string type)
		{
			lock (_store)
			{
				// A null type matches no stored account here, while Android returns every account
				// for null.
				return _store.Elements().Where(e => (string)e.Attribute("type") == type).Select(e => new Account((string)e.Attribute("name"), type)).ToArray();
			}
		}

		/// <summary>
		/// The app adds its account with no password or user data; nothing when it is there
		/// already.
		/// </summary>
		public void AddAccountExplicitly(Account account, string password, Bundle userdata)
		{
			lock (_store)
			{
				if (Find(account) != null)
					return;
				_store.Add(new XElement("account", new XAttribute("name", account.Name), new XAttribute("type", account.Type)));
				_store.Save(_path);
			}
		}

		public void RemoveAccountExplicitly(Account account)
		{
			lock (_store)
			{
				// An account not in the store makes Find give null and this line throw, where
				// Android returns false.
				Find(account).Remove();
				_store.Save(_path);
			}
		}

		/// <summary>
		/// Keeps the token with a stored account; nothing for one removed meanwhile.
		/// </summary>
		public void SetAuthToken(Account account, string authTokenType, string authToken)
		{
			lock (_store)
			{
				var element = Find(account);
				if (element == null)
					return;
				element.Elements("token").Where(e => (string)e.Attribute("type") == authTokenType).Remove();
				element.Add(new XElement("token", new XAttribute("type", authTokenType), authToken));
				_store.Save(_path);
			}
		}

		private XElement Find(Account account)
		{
			return _store.Elements().FirstOrDefault(e => (string)e.Attribute("name") == account.Name && (string)e.Attribute("type") == account.Type);
		}
	}
}

namespace Android.Support.V4.App
{
	public class NotificationCompat : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			private readonly Notification _notification = new Notification();

			public Builder(Context context)
			{
			}

			public Builder SetContentTitle(string title)
			{
				_notification.Title = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				_notification.Text = text;
				return this;
			}

			/// <summary>
			/// The icon must be one of the app's drawables.
			/// </summary>
			public Builder SetSmallIcon(int icon)
			{
				var name = Resources.Instance.Name(icon);
				Resources.Instance.CheckReference("@" + name.Item1 + "/" + name.Item2, "notification icon");
				return this;
			}

			/// <summary>
			/// The flag is dropped here, as is the intent below; the real builder keeps both on the
			/// notification.
			/// </summary>
			public Builder SetAutoCancel(bool autoCancel)
			{
				return this;
			}

			public Builder SetContentIntent(PendingIntent intent)
			{
				return this;
			}

			public Notification Build()
			{
				// Each call returns the same Notification, which later setter calls keep changing,
				// whereas the real builder makes a new one on each build.
				return _notification;
			}
		}
	}
}

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		private static readonly GoogleAnalytics _instance = new GoogleAnalytics();

		public static GoogleAnalytics GetInstance(Context context)
		{
			return _instance;
		}

		public Tracker NewTracker(string trackingId)
		{
			return new Tracker(trackingId);
		}
	}

	/// <summary>
	/// Sends hits; here each is told on standard error.
	/// </summary>
	public class Tracker : Java.Lang.Object
	{
		private readonly string _trackingId;

		internal Tracker(string trackingId)
		{
			_trackingId = trackingId;
		}

		public void Send(IDictionary<string, string> hit)
		{
			Console.Error.WriteLine("analytics: " + _trackingId + " " + string.Join(" ", hit.Select(h => h.Key.TrimStart('&') + "=\"" + h.Value + "\"")));
		}
	}

	public class HitBuilders : Java.Lang.Object
	{
		public class EventBuilder : Java.Lang.Object
		{
			private readonly Dictionary<string, string> _hit = new Dictionary<string, string> { { "&t", "event" } };

			public EventBuilder SetCategory(string category)
			{
				_hit["&ec"] = category;
				return this;
			}

			public EventBuilder SetAction(string action)
			{
				_hit["&ea"] = action;
				return this;
			}

			public EventBuilder SetLabel(string label)
			{
				_hit["&el"] = label;
				return this;
			}

			public EventBuilder SetCustomDimension(int index, string dimension)
			{
				_hit["&cd" + index] = dimension;
				return this;
			}

			public IDictionary<string, string> Build()
			{
				return _hit;
			}
		}
	}
}
