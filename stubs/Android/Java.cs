// Stand-in for the Android platform (Java.Lang, Java.IO, Android.Runtime of Mono.Android) on this
// host: not Android itself. Only what the app calls.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Device")]

namespace Java.Lang
{
	/// <summary>
	/// Base of the platform's objects.
	/// </summary>
	public class Object
	{
	}
}

namespace Java.IO
{
	/// <summary>
	/// A path on the device's storage.
	/// </summary>
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = path;
		}

		public string AbsolutePath { get; private set; }
	}
}

namespace Android.Runtime
{
	/// <summary>
	/// The generated Resource class calls this from its static constructors; the ids here are
	/// already final.
	/// </summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}

	public enum JniHandleOwnership
	{
		DoNotTransfer = 0
	}
}
