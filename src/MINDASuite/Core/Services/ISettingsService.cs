namespace DORVIREN.MINDASuite.Core.Services
{
	/// <summary>
	/// Key-value settings kept between runs (shared preferences on Android).
	/// </summary>
	public interface ISettingsService
	{
		bool GetBoolean(string key, bool defaultValue);

		void SetBoolean(string key, bool value);

		string GetString(string key, string defaultValue);

		void SetString(string key, string value);
	}
}
