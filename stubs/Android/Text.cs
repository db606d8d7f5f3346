// Stand-in for the Android platform's Android.Text, Android.Text.Method and Android.Graphics on this
// host: not Android itself. Only what the app calls.
using System;
using System.Text.RegularExpressions;

namespace Android.Text
{
	public static class Html
	{
		/// <summary>
		/// The text of an HTML fragment: tags dropped, paragraphs and headings as new lines, white
		/// space collapsed; styles are not kept.
		/// </summary>
		public static string FromHtml(string source)
		{
			var text = Regex.Replace(source, @"\s+", " ");
			text = Regex.Replace(text, @"</?(p|h\d)\b[^>]*>", "\n\n");
			text = Regex.Replace(text, "<[^>]*>", "");
			text = Regex.Replace(text, @" *\n *", "\n");
			return Regex.Replace(text, @"\n{3,}", "\n\n").Trim();
		}
	}

	public interface IInputFilter
	{
		/// <summary>
		/// What of source may go in at the caret of dest; null keeps it all.
		/// </summary>
		string FilterFormatted(string source, string dest);
	}

	/// <summary>
	/// Keeps the text within a number of characters.
	/// </summary>
	public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
	{
		private readonly int _max;

		public InputFilterLengthFilter(int max)
		{
			_max = max;
		}

		public string FilterFormatted(string source, string dest)
		{
			int keep = _max - dest.Length;
			if (keep <= 0)
				return "";
			return keep >= source.Length ? null : source.Substring(0, keep);
		}
	}

	[Flags]
	public enum InputTypes
	{
		ClassText = 1,
		ClassNumber = 2,
		TextVariationPassword = 0x80
	}

	public class TextChangedEventArgs : EventArgs
	{
	}
}

namespace Android.Text.Method
{
	/// <summary>
	/// Makes links in a text view tappable; there is nothing to tap on this device.
	/// </summary>
	public class LinkMovementMethod : Java.Lang.Object
	{
		public static readonly LinkMovementMethod Instance = new LinkMovementMethod();
	}
}

namespace Android.Graphics
{
	/// <summary>
	/// Nothing is drawn on this device, so a colour keeps no value.
	/// </summary>
	public struct Color
	{
		public static Color Black
		{
			get { return new Color(); }
		}

		public static Color Red
		{
			get { return new Color(); }
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		/// <summary>
		/// Nothing is drawn on this device.
		/// </summary>
		public void SetAlpha(int alpha)
		{
		}
	}
}
