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
	/// The app's resources. A name the app uses that has no file or value fails loudly, naming it,
	/// as the Android build would.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		private static Resources _instance;
		private static readonly Dictionary<string, string> _typeNames = new Dictionary<string, string>
		{
			{ "Animation", "anim" }, { "Array", "array" }, { "Attribute", "attr" }, { "Boolean", "bool" },
			{ "Color", "color" }, { "Dimension", "dimen" }, { "Drawable", "drawable" }, { "Id", "id" },
			{ "Integer", "integer" }, { "Layout", "layout" }, { "Menu", "menu" }, { "Mipmap", "mipmap" },
			{ "Raw", "raw" }, { "String", "string" }, { "Style", "style" }, { "Xml", "xml" }
		};

		private readonly string _root = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		private readonly Dictionary<int, Tuple<string, string>> _byId = new Dictionary<int, Tuple<string, string>>();
		private readonly Dictionary<Tuple<string, string>, int> _byName = new Dictionary<Tuple<string, string>, int>();
		private readonly Dictionary<Tuple<string, string>, string> _values = new Dictionary<Tuple<string, string>, string>();
		private readonly Dictionary<Tuple<string, string>, string> _files = new Dictionary<Tuple<string, string>, string>();
		private readonly Dictionary<string, XElement> _xml = new Dictionary<string, XElement>();
		private XElement _manifest;
		private int _nextId = 0x7f0f0000;

		private Resources()
		{
			var resource = DeviceHost.AppAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			if (resource == null)
				throw new InvalidOperationException("The app has no Resource class");
			foreach (var nested in resource.GetNestedTypes())
			{
				string type;
				if (!_typeNames.TryGetValue(nested.Name, out type))
					continue;
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					Register(type, field.Name, (int)field.GetValue(null));
			}
			if (!Directory.Exists(_root))
				return;
			foreach (var directory in Directory.GetDirectories(_root))
			{
				var type = System.IO.Path.GetFileName(directory).Split('-')[0];
				foreach (var file in Directory.GetFiles(directory))
				{
					var name = System.IO.Path.GetFileName(file).Split('.')[0];
					if (type != "values")
						_files[Key(type, name.ToLowerInvariant())] = file;
				}
			}
			var values = System.IO.Path.Combine(_root, "values");
			if (Directory.Exists(values))
			{
				foreach (var file in Directory.GetFiles(values, "*.xml"))
				{
					foreach (var element in XDocument.Load(file).Root.Elements())
					{
						var name = (string)element.Attribute("name");
						var type = element.Name.LocalName == "item" ? (string)element.Attribute("type") : element.Name.LocalName;
						if (name != null && type != null)
							_values[Key(type, name.Replace('.', '_'))] = element.Value.Trim();
					}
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
			get
			{
				if (_manifest == null)
				{
					var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
					if (!File.Exists(path))
						throw new FileNotFoundException("The app has no manifest: " + path);
					_manifest = XDocument.Load(path).Root;
				}
				return _manifest;
			}
		}

		public int GetIdentifier(string name, string defType, string defPackage)
		{
			name = name.Substring(name.IndexOf(':') + 1);
			int slash = name.IndexOf('/');
			if (slash >= 0)
			{
				defType = name.Substring(0, slash);
				name = name.Substring(slash + 1);
			}
			int id;
			return _byName.TryGetValue(Key(defType, name), out id) ? id : 0;
		}

		public Color GetColor(int id)
		{
			return Color.ParseColor(Value("color", Name(id).Item2));
		}

		/// <summary>
		/// The type and name of a resource id of the app.
		/// </summary>
		internal Tuple<string, string> Name(int id)
		{
			Tuple<string, string> name;
			if (!_byId.TryGetValue(id, out name))
				throw new NotFoundException(string.Format("Resource ID #0x{0:x} is not in the app's Resource class", id));
			return name;
		}

		/// <summary>
		/// The name of a view id, or null.
		/// </summary>
		internal string IdName(int id)
		{
			Tuple<string, string> name;
			return _byId.TryGetValue(id, out name) && name.Item1 == "id" ? name.Item2 : null;
		}

		/// <summary>
		/// The id of "@+id/name" or "@id/name"; an id no Resource field names gets a new value.
		/// </summary>
		internal int Id(string reference)
		{
			var name = reference.Substring(reference.IndexOf('/') + 1);
			int id;
			if (!_byName.TryGetValue(Key("id", name), out id))
				Register("id", name, id = _nextId++);
			return id;
		}

		/// <summary>
		/// An XML resource file's root element: a layout, or an animation.
		/// </summary>
		internal XElement Xml(string type, string name)
		{
			string path;
			if (!_files.TryGetValue(Key(type, name.ToLowerInvariant()), out path) || !path.EndsWith("xml", StringComparison.OrdinalIgnoreCase))
				throw new NotFoundException(string.Format("Resource {0}/{1} has no file Resources/{0}/{1}.xml", type, name));
			lock (_xml)
			{
				XElement root;
				if (!_xml.TryGetValue(path, out root))
					_xml[path] = root = XDocument.Load(path).Root;
				return root;
			}
		}

		/// <summary>
		/// A value resource (string, color, ...), following references to other values.
		/// </summary>
		internal string Value(string type, string name)
		{
			string value;
			if (!_values.TryGetValue(Key(type, name.Replace('.', '_')), out value))
				throw new NotFoundException(string.Format("Resource {0}/{1} is not in Resources/values", type, name));
			return value.StartsWith("@") && !value.StartsWith("@android:") ? Value(value.Substring(1, value.IndexOf('/') - 1), value.Substring(value.IndexOf('/') + 1)) : value;
		}

		/// <summary>
		/// Fails when "@type/name" names no resource of the app.
		/// </summary>
		internal void CheckReference(string reference, string where)
		{
			if (reference == null || !reference.StartsWith("@") || reference.StartsWith("@android:") || reference.StartsWith("@+") || reference.StartsWith("@id/") || reference == "@null")
				return;
			int slash = reference.IndexOf('/');
			var type = reference.Substring(1, slash - 1);
			var name = reference.Substring(slash + 1);
			if (!_values.ContainsKey(Key(type, name.Replace('.', '_'))) && !_files.ContainsKey(Key(type, name.ToLowerInvariant())))
				throw new NotFoundException(where + ": " + reference + " names no resource in Resources/");
		}

		private void Register(string type, string name, int id)
		{
			_byId[id] = Tuple.Create(type, name);
			_byName[Key(type, name)] = id;
		}

		private static Tuple<string, string> Key(string type, string name)
		{
			return Tuple.Create(type, name);
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message) : base(message)
			{
			}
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
