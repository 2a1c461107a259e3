using System.Collections;
using Microsoft.Win32;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// Represents the data of a license activation, which includes the number of activation used
    /// and a list of all the computers and virtual machines associated with the license.
    /// </summary>
    public class ActivationData
    {
        /// <summary>
        /// Gets the CryptoLicense instance.
        /// </summary>
        public CryptoLicense license;
        /// <summary>
        /// Gets the number of total activations used.
        /// </summary>
        public int numActivations;
        /// <summary>
        /// Gets the list of CryptoLicensing.ActivationInfo instances.
        /// </summary>
        public ArrayList activations = new ArrayList();
    }
}
