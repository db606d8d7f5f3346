// Stand-in for the Android platform's Android.Text, Android.Text.Method and Android.Graphics on this
// host: not Android itself. Only what the app calls.
using System;
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Text
{
	public interface ISpanned : ICharSequence
	{
	}

	/// <summary>
	/// Plain text as a char sequence; styles are not kept.
	/// </summary>
	internal sealed class CharSequence : Java.Lang.Object, ISpanned
	{
		private readonly string _text;

		internal CharSequence(string text)
		{
			_text = text;
		}

		public int Length()
		{
			return _text.Length;
		}

		public override string ToString()
		{
			return _text;
		}
	}

	public static class Html
	{
		/// <summary>
		/// The text of an HTML fragment: tags dropped, blocks and line breaks as new lines, entities
		/// decoded, white space collapsed.
		/// </summary>
		public static ISpanned FromHtml(string source)
		{
			var text = Regex.Replace(source, @"<(head|style|script)\b.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, @"</?(p|div|h[1-6]|ul|ol|li)\b[^>]*>", "\n\n", RegexOptions.IgnoreCase);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			text = Regex.Replace(text, @" *\n *", "\n");
			text = Regex.Replace(text, @"\n{3,}", "\n\n");
			return new CharSequence(text.Trim());
		}
	}

	public interface IInputFilter
	{
		ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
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

		public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			int keep = _max - (dest.Length() - (dend - dstart));
			if (keep <= 0)
				return new CharSequence("");
			if (keep >= end - start)
				return null;
			return new CharSequence(source.ToString().Substring(start, keep));
		}
	}

	[Flags]
	public enum InputTypes
	{
		ClassText = 1,
		ClassNumber = 2,
		TextVariationPassword = 0x80,
		TextFlagCapCharacters = 0x1000
	}

	public class TextChangedEventArgs : EventArgs
	{
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod
	{
	}

	/// <summary>
	/// Makes links in a text view tappable; there is nothing to tap on this device.
	/// </summary>
	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		private static readonly LinkMovementMethod _instance = new LinkMovementMethod();

		public static IMovementMethod Instance
		{
			get { return _instance; }
		}
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		private readonly int _argb;

		public Color(int argb)
		{
			_argb = argb;
		}

		public static Color Black
		{
			get { return new Color(unchecked((int)0xFF000000)); }
		}

		public static Color Red
		{
			get { return new Color(unchecked((int)0xFFFF0000)); }
		}

		/// <summary>
		/// #RGB, #ARGB, #RRGGBB or #AARRGGBB, as resource colours are written.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			var hex = colorString.TrimStart('#');
			if (!colorString.StartsWith("#") || (hex.Length != 3 && hex.Length != 4 && hex.Length != 6 && hex.Length != 8))
				throw new ArgumentException("Unknown color " + colorString);
			if (hex.Length <= 4)
				hex = string.Concat(Array.ConvertAll(hex.ToCharArray(), c => new string(c, 2)));
			if (hex.Length == 6)
				hex = "FF" + hex;
			return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber)));
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal int Alpha = 255;

		public void SetAlpha(int alpha)
		{
			Alpha = alpha;
		}
	}
}
