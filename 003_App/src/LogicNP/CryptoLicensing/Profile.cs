using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
	/// <summary>
	/// A named set of license settings, with the activation and run-time options of the licenses
	/// made from it.
	/// </summary>
	[ComVisible(false)]
	public class Profile
	{
		public Profile(string name)
		{
			Name = name;
			License = new CryptoLicense();
			// The profile's license holds settings to be written, so its properties may be set.
			License.IsConfigured = true;
		}

		public string Name { get; set; }

		/// <summary>
		/// The license settings of the profile.
		/// </summary>
		public CryptoLicense License { get; private set; }

		public bool RequireActivation { get; set; }
		public bool OfflineActivation { get; set; }
		public bool GetLicenseFromProfileReturnsSameLicensePerMachine { get; set; }
		public int ActivationKeyCount { get; set; } = 1;
		public DisplayMode FeatureOption { get; set; }
		public SerialValidationMode SerialValidationMode { get; set; }
		public bool MinimumRunTimeEnabled { get; set; }
		public short MinimumRunTimeDays { get; set; } = 1;
		public bool Perpetual { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// How features are given in the activation keys of a profile.
	/// </summary>
	public enum DisplayMode
	{
		Disabled,
		Alphanumeric,
		Numeric,
	}

	public enum SerialValidationMode
	{
		Alphanumeric,
		Numeric,
		Alphabetic,
	}
}
