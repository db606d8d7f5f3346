/*
 * Maps five settings to fixed keys in the settings store: the selected herd, acceptance of the
 * terms, and the signed-in user's name, display name and ID. Each property reads or writes the
 * store directly, with no cached copy, so a value written through another instance over the same
 * store is seen at once.
 */
namespace DORVIREN.MINDASuite.Core.Services
{
	/// <summary>
	/// The settings every MINDA app keeps, over the device's settings store.
	/// </summary>
	public class MindaApplicationSettings
	{
		private const string SELECTED_HERD = "SelectedHerdBPNumber";
		private const string ACCEPTED_TERMS = "AcceptedTermsAndConditions";
		private const string USERNAME = "Username";
		private const string USER_DISPLAY_NAME = "UserDisplayName";
		private const string USER_ID = "UserID";

		/// <summary>
		/// Protected, so a subclass can use the same store for further keys.
		/// </summary>
		protected ISettingsService _settingsService;

		public MindaApplicationSettings(ISettingsService settingsService)
		{
			_settingsService = settingsService;
		}

		/// <summary>
		/// Null when no herd is selected.
		/// </summary>
		public string SelectedHerdBPNumber
		{
			get { return _settingsService.GetString(SELECTED_HERD, null); }
			set { _settingsService.SetString(SELECTED_HERD, value); }
		}

		public bool AcceptedTermsAndConditions
		{
			// False until it is set, so the terms count as not accepted on a fresh install.
			get { return _settingsService.GetBoolean(ACCEPTED_TERMS, false); }
			set { _settingsService.SetBoolean(ACCEPTED_TERMS, value); }
		}

		public string Username
		{
			// Null until a sign-in stores the name from the token; AccountManagerHelper names the
			// new account with this value.
			get { return _settingsService.GetString(USERNAME, null); }
			set { _settingsService.SetString(USERNAME, value); }
		}

		public string UserDisplayName
		{
			get { return _settingsService.GetString(USER_DISPLAY_NAME, null); }
			set { _settingsService.SetString(USER_DISPLAY_NAME, value); }
		}

		public string UserID
		{
			get { return _settingsService.GetString(USER_ID, null); }
			set { _settingsService.SetString(USER_ID, value); }
		}
	}
}
