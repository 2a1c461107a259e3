using System.Collections.Generic;
using LogicNP.CryptoLicensing;
using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using App.Support;
using System.Windows.Forms;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        public string GetRunTimeLicenseCode()
        {
            bool f = PrepareLicense();
            try
            {
                if ((features & LicenseFlags.HasCachedRunTimeCode) != 0) { return cachedRunTimeCode; }

                LicenseFlags tStatus = features;
                try
                {
                    if (licenseBlob != null)
                    {
                        features &= (
                        LicenseFlags.HasExpirationDate |
                        LicenseFlags.IsRunTimeLicense |
                        LicenseFlags.HasMaxUsageDays |
                        LicenseFlags.HasMaxUniqueUsageDays |
                        LicenseFlags.HasMaxExecutions |
                        LicenseFlags.HasMaxInstances |
                        LicenseFlags.HasMachineCode |
                        LicenseFlags.HasUserData |
                        LicenseFlags.HasFeatures |
                        LicenseFlags.HasDateRestriction |
                        LicenseFlags.HasDayRestriction |
                        LicenseFlags.HasTimeRestriction |
                        LicenseFlags.HasProductId |
                        LicenseFlags.HasKeyId |
                        LicenseFlags.HasVersion |
                        LicenseFlags.HasFloatingLicense |
                        LicenseFlags.HasEvaluationInfo |
                        LicenseFlags.HasDomainRestriction |
                        LicenseFlags.HasActivations |
                        LicenseFlags.HasLicenseServiceUrl |
                        LicenseFlags.HasPlatformRestriction |
                        LicenseFlags.HasOSRestriction |
                        LicenseFlags.HasMaxActivations |
                        LicenseFlags.HasGracePeriod |
                        LicenseFlags.HasCustomData |
                        LicenseFlags.HasCachedRunTimeCode |
                        LicenseFlags.HasMaxMachineCount |
                        LicenseFlags.HasNetworkCheck |
                        LicenseFlags.HasRenewal |
                        LicenseFlags.HasSubscription);
                        features |= LicenseFlags.IsRunTimeLicense;
                        byte[] cMemberBuf = BuildLicenseData();
                        byte[] sBytesOfStatus = System.BitConverter.GetBytes((int)(UInt32)features);
                        sBytesOfStatus.CopyTo(cMemberBuf, 0);

                        return LicenseCrypto.GetKeyLength(publicKeyData) ==
                            64 ? LicenseCrypto.EncodeShort(cMemberBuf, licenseBlob) :
                            LicenseCrypto.EncodeLong(cMemberBuf, licenseBlob);
                    }
                }
                finally
                {
                    features = tStatus;
                }
            }
            catch { }
            return string.Empty;
        }
    }
}
