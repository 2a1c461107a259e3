using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LogicNP.CryptoLicensing;
using Microsoft.Win32;
using System.Windows.Forms;
using Xunit;

public class LibraryTests
{
    internal static string MakeCode(RSACryptoServiceProvider rsa, Action<CryptoLicense> fill)
    {
        CryptoLicense license = new CryptoLicense();
        license.IsConfigured = true;
        license.IssuedOn = DateTime.Now;
        if (fill != null)
            fill(license);
        byte[] data = license.SerializeLicense();
        byte[] signature = HashProvider.ComputeHash(rsa.ExportCspBlob(true), data);
        return HashProvider.RawEncode(data, signature);
    }

    [Fact]
    public void SignedCodeIsValidAndChangedCodeIsNot()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string key = Convert.ToBase64String(rsa.ExportCspBlob(false));
            string code = MakeCode(rsa, l => l.NumberOfUsers = 5);
            CryptoLicense license = new CryptoLicense(code, key);
            Assert.Equal(LicenseStatus.Valid, license.Status);
            Assert.Equal(5, license.NumberOfUsers);

            byte[] bytes = Convert.FromBase64String(code);
            bytes[5] ^= 1;
            Assert.Equal(LicenseStatus.SignatureInvalid, new CryptoLicense(Convert.ToBase64String(bytes), key).Status);
        }
    }

    [Fact]
    public void ClearedUserDataGivesACodeWithoutIt()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "k");
        generator.UserData = "Company=Example";
        generator.Generate();
        generator.UserData = "";
        CryptoLicense license = new CryptoLicense(generator.Generate(), generator.GetValidationKey());
        Assert.Equal(LicenseStatus.Valid, license.Status);
        Assert.Equal("", license.UserData);
    }

    [Fact]
    public void CodeLockedToThisMachinesNameIsValidAndOneLockedToANamelessMachineIsNot()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string key = Convert.ToBase64String(rsa.ExportCspBlob(false));
            Func<string, string> lockedTo = name => MakeCode(rsa, l => l.MachineCode = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(name)));
            Assert.Equal(LicenseStatus.Valid, new CryptoLicense(lockedTo(Environment.MachineName), key).Status);
            Assert.Equal(LicenseStatus.MachineCodeInvalid, new CryptoLicense(lockedTo(""), key).Status);
        }
    }

    [Fact]
    public void DeactivationRecordUnderClassesRootIsFoundAndDeleted()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string code = MakeCode(rsa, null);
            Registry.ClassesRoot.CreateSubKey("CLSID\\{" + Base64Codec.Encode(code).Trim('{', '}')).Close();
            CryptoLicense license = new CryptoLicense(code, Convert.ToBase64String(rsa.ExportCspBlob(false)));
            Assert.Equal(LicenseStatus.Deactivated, license.Status);
            Assert.True(license.DeleteDeactivationRecord());
            license.ResetStatus();
            Assert.Equal(LicenseStatus.Valid, license.Status);
        }
    }

    [Fact]
    public void ConsentFormShowsTheProductName()
    {
        using (UsageReportingConsentForm form = new UsageReportingConsentForm())
        {
            form.ProductName = "Example";
            form.Show();
            Assert.Contains(form.Controls.OfType<Label>(), label => label.Text.StartsWith("A new version of Example is"));
        }
    }
}
