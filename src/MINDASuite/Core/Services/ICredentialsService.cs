namespace DORVIREN.MINDASuite.Core.Services
{
	/// <summary>
	/// The account shared by the MINDA apps on the device.
	/// </summary>
	public interface ICredentialsService
	{
		string Username { get; }
	}
}
