namespace DORVIREN.MINDASuite.Core
{
	/// <summary>
	/// The texts of a dialog; a null button text means the dialog has no such button.
	/// </summary>
	public class DialogContent
	{
		public string Title { get; set; }

		public string Message { get; set; }

		public string PositiveButtonText { get; set; }

		public string NegativeButtonText { get; set; }
	}
}
