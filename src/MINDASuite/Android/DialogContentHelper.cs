using System;
using Android.App;
using Android.Content;

namespace DORVIREN.MINDASuite.Core.Android
{
	/// <summary>
	/// Turns a view model's DialogContent into an Android dialog.
	/// </summary>
	public static class DialogContentHelper
	{
		/// <summary>
		/// A builder with the content's title, message and buttons. The negative button is shown
		/// when the content names one, even with no handler: it then only closes the dialog.
		/// </summary>
		public static AlertDialog.Builder GetBuilder(DialogContent content, Context context, EventHandler<DialogClickEventArgs> positive, EventHandler<DialogClickEventArgs> negative = null)
		{
			var builder = new AlertDialog.Builder(context);
			builder.SetTitle(content.Title);
			builder.SetMessage(content.Message);
			builder.SetPositiveButton(content.PositiveButtonText, positive);
			if (content.NegativeButtonText != null)
			{
				builder.SetNegativeButton(content.NegativeButtonText, negative);
			}
			return builder;
		}
	}
}
