using System;
using System.Text.RegularExpressions;

namespace DORVIREN.MINDASuite.Core.Utilities
{
	/// <summary>
	/// Writes log lines to standard error, one line each.
	/// </summary>
	public static class LogHelper
	{
		public static void Info(string tag, string format, params object[] args)
		{
			Write("I", tag, format, args);
		}

		public static void Verbose(string tag, string format, params object[] args)
		{
			Write("V", tag, format, args);
		}

		public static void Error(string tag, string format, params object[] args)
		{
			Write("E", tag, format, args);
		}

		/// <summary>
		/// The message is formatted only when arguments are given, so a message holding braces is
		/// written as it is.
		/// </summary>
		private static void Write(string level, string tag, string format, object[] args)
		{
			string message = args != null && args.Length > 0 ? string.Format(format, args) : format;
			Console.Error.WriteLine("{0}/{1}: {2}", level, tag, Regex.Replace(message ?? string.Empty, @"\r?\n", " "));
		}
	}
}
