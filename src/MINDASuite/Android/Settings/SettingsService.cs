/*
 * Keeps booleans and strings in one private shared-preferences file named "settings". Each setter
 * opens an editor, puts a single value and commits it.
 */
using Android.Content;
using DORVIREN.MINDASuite.Core.Services;

namespace DORVIREN.MINDASuite.Android.Settings
{
	/// <summary>
	/// The settings store over the app's shared preferences. Setting a string to null removes it.
	/// </summary>
	public class SettingsService : ISettingsService
	{
		private readonly ISharedPreferences _preferences;

		public SettingsService(Context context)
		{
			// The file name is fixed, so every SettingsService instance reads and writes the same
			// values.
			_preferences = context.GetSharedPreferences("settings", FileCreationMode.Private);
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			return _preferences.GetBoolean(key, defaultValue);
		}

		public void SetBoolean(string key, bool value)
		{
			var editor = _preferences.Edit();
			editor.PutBoolean(key, value);
			// Commit writes before it returns, so a value set here is seen by the next get.
			editor.Commit();
		}

		public string GetString(string key, string defaultValue)
		{
			return _preferences.GetString(key, defaultValue);
		}

		public void SetString(string key, string value)
		{
			var editor = _preferences.Edit();
			editor.PutString(key, value);
			editor.Commit();
		}
	}
}
