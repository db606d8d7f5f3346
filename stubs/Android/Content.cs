// Stand-in for the Android platform's Android.Content (contexts, intents, shared preferences) on
// this host: not Android itself. Only what the app calls; what the app keeps is in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Views.InputMethods;

namespace Android.Content
{
	/// <summary>
	/// The app's view of the device: its resources, files, preferences and system services.
	/// </summary>
	public class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string NotificationService = "notification";

		private static readonly InputMethodManager _inputMethodManager = new InputMethodManager();
		private static readonly NotificationManager _notificationManager = new NotificationManager();
		private static readonly ConnectivityManager _connectivityManager = new ConnectivityManager();

		public Context ApplicationContext
		{
			get { return DeviceHost.App; }
		}

		public Resources Resources
		{
			get { return Resources.Instance; }
		}

		public AssetManager Assets
		{
			get { return AssetManager.Instance; }
		}

		public PackageManager PackageManager
		{
			get { return PackageManager.Instance; }
		}

		public string PackageName
		{
			get { return Resources.Instance.Manifest.Attribute("package").Value; }
		}

		/// <summary>
		/// The app's private files: DATA/files.
		/// </summary>
		public Java.IO.File FilesDir
		{
			get { return new Java.IO.File(Path.Combine(DeviceHost.DataDir, "files")); }
		}

		/// <summary>
		/// Only these three names give a service; any other name gives null, while Android also
		/// serves its other system services, such as the alarm or vibrator service.
		/// </summary>
		public Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case ConnectivityService:
					return _connectivityManager;
				case InputMethodService:
					return _inputMethodManager;
				case NotificationService:
					return _notificationManager;
				default:
					return null;
			}
		}

		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
		{
			return SharedPreferences.Get(name);
		}

		public void StartActivity(Intent intent)
		{
			DeviceHost.Start(intent);
		}

		public void StartActivity(Type type)
		{
			StartActivity(new Intent(this, type));
		}
	}

	public enum FileCreationMode
	{
		Private = 0
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 0x4000000
	}

	/// <summary>
	/// What to start: an activity of the app (by its class), or an action with data for another
	/// app.
	/// </summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		private Bundle _extras;

		internal Type ComponentType;

		public Intent(Context packageContext, Type type)
		{
			ComponentType = type;
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public ActivityFlags Flags { get; set; }

		public Bundle Extras
		{
			get { return _extras; }
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		/// <summary>
		/// Only an intent from GetLaunchIntentForPackage gets a category, and no other app is
		/// installed here: nothing keeps it.
		/// </summary>
		public Intent AddCategory(string category)
		{
			return this;
		}

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			return this;
		}

		public Intent PutExtra(string name, bool value)
		{
			Put(name, value);
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			Put(name, value);
			return this;
		}

		public string GetStringExtra(string name)
		{
			return _extras == null ? null : _extras.GetString(name);
		}

		public bool GetBooleanExtra(string name, bool defaultValue)
		{
			return _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);
		}

		private void Put(string name, object value)
		{
			_extras = _extras ?? new Bundle();
			_extras.Values[name] = value;
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
	}

	public interface ISharedPreferences
	{
		bool GetBoolean(string key, bool defValue);

		string GetString(string key, string defValue);

		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean(string key, bool value);

		ISharedPreferencesEditor PutString(string key, string value);

		void Commit();
	}

	/// <summary>
	/// A preferences file, kept as Android keeps it: DATA/shared_prefs/NAME.xml.
	/// </summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		private static readonly Dictionary<string, SharedPreferences> _files = new Dictionary<string, SharedPreferences>();

		private readonly string _path;
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		private SharedPreferences(string name)
		{
			_path = Path.Combine(DeviceHost.DataDir, "shared_prefs", name + ".xml");
			if (!File.Exists(_path))
				return;
			foreach (var element in XDocument.Load(_path).Root.Elements())
			{
				var key = element.Attribute("name").Value;
				// Every element other than boolean is read as a string from its text, so an int,
				// long or float entry gives an empty string; Android keeps those values in a value
				// attribute and reads them as numbers.
				if (element.Name == "boolean")
					_values[key] = element.Attribute("value").Value == "true";
				else
					_values[key] = element.Value;
			}
		}

		internal static SharedPreferences Get(string name)
		{
			lock (_files)
			{
				SharedPreferences preferences;
				if (!_files.TryGetValue(name, out preferences))
					_files[name] = preferences = new SharedPreferences(name);
				return preferences;
			}
		}

		public bool GetBoolean(string key, bool defValue)
		{
			lock (_values)
			{
				object value;
				return _values.TryGetValue(key, out value) ? (bool)value : defValue;
			}
		}

		public string GetString(string key, string defValue)
		{
			lock (_values)
			{
				object value;
				return _values.TryGetValue(key, out value) ? (string)value : defValue;
			}
		}

		public ISharedPreferencesEditor Edit()
		{
			return new Editor(this);
		}

		private void Write(Dictionary<string, object> changes)
		{
			lock (_values)
			{
				foreach (var change in changes)
				{
					if (change.Value == null)
						_values.Remove(change.Key);
					else
						_values[change.Key] = change.Value;
				}
				var map = new XElement("map", _values.Select(v => v.Value is bool
					? new XElement("boolean", new XAttribute("name", v.Key), new XAttribute("value", (bool)v.Value ? "true" : "false"))
					: new XElement("string", new XAttribute("name", v.Key), v.Value)));
				Directory.CreateDirectory(Path.GetDirectoryName(_path));
				map.Save(_path);
			}
		}

		private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			private readonly SharedPreferences _preferences;
			private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

			public Editor(SharedPreferences preferences)
			{
				_preferences = preferences;
			}

			public ISharedPreferencesEditor PutBoolean(string key, bool value)
			{
				_changes[key] = value;
				return this;
			}

			/// <summary>
			/// A null value removes the key, as on Android.
			/// </summary>
			public ISharedPreferencesEditor PutString(string key, string value)
			{
				_changes[key] = value;
				return this;
			}

			/// <summary>
			/// This Commit returns nothing, unlike Android's, which returns whether the write
			/// succeeded.
			/// </summary>
			public void Commit()
			{
				_preferences.Write(_changes);
				_changes.Clear();
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode
	{
		SingleTask = 2
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}

	[Flags]
	public enum ConfigChanges
	{
		Orientation = 128
	}

	public class PackageInfo : Java.Lang.Object
	{
		public string VersionName { get; internal set; }
	}

	/// <summary>
	/// The installed packages: only the app itself, as its manifest describes it.
	/// </summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		private const string AndroidNs = "http://schemas.android.com/apk/res/android";

		/// <summary>
		/// The app's own package, from its manifest.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			// The package name and flags are ignored: any name gives the app's own version, while
			// Android throws NameNotFoundException for a package that is not installed.
			return new PackageInfo { VersionName = (string)Resources.Instance.Manifest.Attribute(XName.Get("versionName", AndroidNs)) };
		}

		/// <summary>
		/// No other app is installed on this device.
		/// </summary>
		public Intent GetLaunchIntentForPackage(string packageName)
		{
			return null;
		}
	}
}
