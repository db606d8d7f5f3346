// Stand-in for the Android platform's Android.Content.Res (resources, assets) on this host: not
// Android itself. It reads the app's own files, copied beside it as an APK carries them
// (Resources/, Assets/, Properties/AndroidManifest.xml), and the ids of the app's Resource class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;

namespace Android.Content.Res
{
	/// <summary>
	/// The app's resources: the ids of its Resource class, the files under Resources/ and the
	/// values of Resources/values.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		private static Resources _instance;
		private static readonly string[] _types = { "Color", "Drawable", "Id", "Layout" };

		private readonly Dictionary<int, Tuple<string, string>> _byId = new Dictionary<int, Tuple<string, string>>();
		private readonly Dictionary<Tuple<string, string>, int> _byName = new Dictionary<Tuple<string, string>, int>();
		private readonly HashSet<Tuple<string, string>> _values = new HashSet<Tuple<string, string>>();
		private readonly Dictionary<Tuple<string, string>, string> _files = new Dictionary<Tuple<string, string>, string>();

		private Resources()
		{
			var resource = DeviceHost.AppAssembly.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			foreach (var nested in resource.GetNestedTypes().Where(t => _types.Contains(t.Name)))
			{
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					var key = Key(nested.Name.ToLowerInvariant(), field.Name);
					_byId[(int)field.GetValue(null)] = key;
					_byName[key] = (int)field.GetValue(null);
				}
			}
			foreach (var directory in Directory.GetDirectories(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources")))
			{
				var type = System.IO.Path.GetFileName(directory);
				foreach (var file in Directory.GetFiles(directory))
				{
					if (type != "values")
						_files[Key(type, System.IO.Path.GetFileNameWithoutExtension(file).ToLowerInvariant())] = file;
					else
						foreach (var element in XDocument.Load(file).Root.Elements())
							_values.Add(Key(element.Name.LocalName, (string)element.Attribute("name")));
				}
			}
		}

		internal static Resources Instance
		{
			get { return _instance ?? (_instance = new Resources()); }
		}

		/// <summary>
		/// Properties/AndroidManifest.xml's root element.
		/// </summary>
		internal XElement Manifest
		{
			get { return XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root; }
		}

		/// <summary>
		/// The id of a resource of the app by its type and name, or 0.
		/// </summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			int id;
			return _byName.TryGetValue(Key(defType, name), out id) ? id : 0;
		}

		/// <summary>
		/// The colour must be one of the app's colours.
		/// </summary>
		public Color GetColor(int id)
		{
			CheckReference("@color/" + Name(id).Item2, "GetColor");
			return new Color();
		}

		/// <summary>
		/// The type and name of a resource id of the app.
		/// </summary>
		internal Tuple<string, string> Name(int id)
		{
			return _byId[id];
		}

		/// <summary>
		/// The name of a view id, or null.
		/// </summary>
		internal string IdName(int id)
		{
			Tuple<string, string> name;
			return _byId.TryGetValue(id, out name) ? name.Item2 : null;
		}

		/// <summary>
		/// The id of "@+id/name".
		/// </summary>
		internal int Id(string reference)
		{
			return _byName[Key("id", reference.Substring(reference.IndexOf('/') + 1))];
		}

		/// <summary>
		/// An XML resource file's root element: a layout, or an animation.
		/// </summary>
		internal XElement Xml(string type, string name)
		{
			return XDocument.Load(_files[Key(type, name.ToLowerInvariant())]).Root;
		}

		/// <summary>
		/// Fails when "@type/name" names no resource of the app, as the Android build would.
		/// </summary>
		internal void CheckReference(string reference, string where)
		{
			if (reference == null)
				return;
			int slash = reference.IndexOf('/');
			var key = Key(reference.Substring(1, slash - 1), reference.Substring(slash + 1));
			if (!_values.Contains(key) && !_files.ContainsKey(Key(key.Item1, key.Item2.ToLowerInvariant())))
				throw new FileNotFoundException(where + ": " + reference + " names no resource in Resources/");
		}

		private static Tuple<string, string> Key(string type, string name)
		{
			return Tuple.Create(type, name);
		}
	}

	/// <summary>
	/// The app's Assets/ folder.
	/// </summary>
	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		public Stream Open(string fileName)
		{
			return File.OpenRead(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
		}
	}
}
