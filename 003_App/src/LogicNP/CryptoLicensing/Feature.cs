namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// Features of the generator's own editions, asked for by its edition checks.
	/// </summary>
	public enum Feature
	{
		Standard,
		Profiles,
		ManageLicenses,
	}

	public enum LoadMode
	{
		Standard,
	}
}
