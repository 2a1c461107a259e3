/*
 * Defines an exception type that carries only a caller-supplied message string.
 */
using System;

namespace LogicNP.CryptoLicensing
{
    public class LicenseServiceException:Exception
    {
        public LicenseServiceException(string message)
            : base(message) { }
    }
}
