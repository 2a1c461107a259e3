using LogicNP.CryptoLicensing;

namespace ConfigStore
{
    // The run time of a license summed over its runs, kept with its evaluation data.
    internal class RunTimeCounter
    {
        private readonly CryptoLicense license;

        internal RunTimeCounter(CryptoLicense license)
        {
            this.license = license;
        }

        internal int CumulativeRunTime
        {
            get { return license.UsageInfo.CumulativeUsage; }
            set { license.UsageInfo.CumulativeUsage = value; }
        }
    }

    internal class CumulativeCounter
    {
        internal CumulativeCounter(CryptoLicense license)
        {
        }
    }

    // When a license was last validated in this process.
    internal static class ValidationHistory
    {
        internal static System.DateTime LastValidated = System.DateTime.MinValue;

        internal static void Update()
        {
            LastValidated = System.DateTime.Now;
        }
    }
}
