namespace DORVIREN.MINDASuite.Core.Android.Utilities
{
	/// <summary>
	/// The kind of token an app keeps with the MINDA account in the account store.
	/// </summary>
	public class AuthTokenType
	{
		public AuthTokenType(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
