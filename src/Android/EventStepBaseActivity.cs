namespace DORVIREN.MINDAMating.Android
{
	/// <summary>
	/// A step of recording an event, opened either in order or from the summary to change one
	/// detail.
	/// </summary>
	public class EventStepBaseActivity : MatingBaseActivity
	{
		/// <summary>
		/// Opened from the summary: the step returns there when done.
		/// </summary>
		protected bool IsEdit
		{
			get { return Intent.GetBooleanExtra("IsEdit", false); }
		}
	}
}
