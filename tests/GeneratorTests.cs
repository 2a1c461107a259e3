using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using App;
using LogicNP.CryptoLicensing;
using Xunit;

public class GeneratorTests
{
    [Fact]
    public void GeneratedCodeValidatesWithItsOwnKeyOnly()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "first");
        DateTime expires = new DateTime(2100, 1, 2);
        generator.DateExpires = expires;
        generator.FeatureBits = new byte[] { 0x05, 0x00 };
        generator.UserData = "Company=Example";
        string code = generator.Generate();

        CryptoLicense license = new CryptoLicense(code, generator.GetValidationKey());
        Assert.Equal(LicenseStatus.Valid, license.Status);
        Assert.Equal(expires, license.DateExpires);
        Assert.Equal(new byte[] { 0x05 }, license.FeatureBits);
        Assert.Equal("Company=Example", license.UserData);

        char[] changed = code.ToCharArray();
        changed[10] = changed[10] == 'A' ? 'B' : 'A';
        Assert.NotEqual(LicenseStatus.Valid, new CryptoLicense(new string(changed), generator.GetValidationKey()).Status);

        generator.KeyList.Add(384, "second");
        generator.ActiveKeyIndex = 1;
        Assert.NotEqual(LicenseStatus.Valid, new CryptoLicense(code, generator.GetValidationKey()).Status);
    }

    [Fact]
    public void KeyStrengthOutsideTheRuleOrTheEvaluationLimitIsRefused()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        Assert.Contains("multiple of 8", Assert.Throws<ArgumentException>(() => generator.KeyList.Add(376, "k")).Message);
        Assert.Contains("multiple of 8", Assert.Throws<ArgumentException>(() => generator.KeyList.Add(3080, "k")).Message);
        Assert.Contains("multiple of 8", Assert.Throws<ArgumentException>(() => generator.KeyList.Add(388, "k")).Message);
        // No license of the generator is installed: the evaluation edition stops at 384 bits.
        Assert.Contains("evaluation", Assert.Throws<ArgumentException>(() => generator.KeyList.Add(512, "k")).Message);
        Assert.Equal(0, generator.KeyList.Count);
    }

    [Fact]
    public void RemovingKeyPairsKeepsTheActiveOneAndTheLast()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        RSAKey a = generator.KeyList.Add(384, "a");
        RSAKey b = generator.KeyList.Add(384, "b");
        RSAKey c = generator.KeyList.Add(384, "c");
        generator.ActiveKeyIndex = 2;
        string keyOfC = generator.GetValidationKey();

        generator.KeyList.Remove(a);
        Assert.Equal(1, generator.ActiveKeyIndex);
        Assert.Equal(keyOfC, generator.GetValidationKey());

        generator.KeyList.Remove(c);
        Assert.Equal(0, generator.ActiveKeyIndex);
        Assert.Same(b, generator.KeyList[0]);
        Assert.Throws<InvalidOperationException>(() => generator.KeyList.Remove(b));
        Assert.Equal(1, generator.KeyList.Count);
    }

    [Fact]
    public void SavedProjectLoadsWithItsKeysNameFeaturesAndProfiles()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "main");
        generator.Name = "Saved project";
        generator.SetFeatureName(1, "Reports");
        generator.Profiles[0].ActivationKeyCount = 3;
        string code = generator.Generate();
        string path = Path.GetTempFileName();
        generator.Save(path);

        CryptoLicenseGenerator loaded = new CryptoLicenseGenerator();
        loaded.Load(path);
        File.Delete(path);
        Assert.Equal("Saved project", loaded.Name);
        Assert.Equal(new[] { "Reports" }, loaded.FeatureNames);
        Assert.Equal("main", loaded.KeyList[0].Name);
        Assert.Equal(3, Assert.Single(loaded.Profiles).ActivationKeyCount);
        Assert.Equal(LicenseStatus.Valid, new CryptoLicense(code, loaded.GetValidationKey()).Status);
    }

    [Fact]
    public void EachCodeOfOneGenerationHasItsOwnRunTimeCode()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "k");
        generator.HasSeparateRuntimeLicense = true;
        generator.CodesToGenerate = 2;
        foreach (string code in generator.Generate().Split(new[] { "\r\n" }, StringSplitOptions.None))
        {
            string runTimeCode = new CryptoLicense(code, generator.GetValidationKey()).GetRunTimeLicenseCode();
            Assert.Equal(LicenseStatus.Valid, new CryptoLicense(runTimeCode, generator.GetValidationKey()).Status);
        }
    }

    // Load refuses a saved project with one element more, under parent (the root where null).
    private static void AssertRefused(string saved, string parent, string name, string attribute, string value, string message)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(saved);
        XmlElement node = doc.CreateElement(name);
        node.SetAttribute(attribute, value);
        (parent == null ? doc.DocumentElement : doc.DocumentElement[parent]).AppendChild(node);
        string path = Path.GetTempFileName();
        doc.Save(path);
        Assert.Equal(message, Assert.ThrowsAny<Exception>(() => new CryptoLicenseGenerator().Load(path)).Message);
        File.Delete(path);
    }

    [Fact]
    public void ProjectFileIsRefusedWhereTheEvaluationRefuses()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "k");
        string path = Path.GetTempFileName();
        generator.Save(path);
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
            AssertRefused(path, "Keys", "Key", "Value", Convert.ToBase64String(rsa.ExportCspBlob(true)), ErrorMessages.EvaluationKeySizeLimit);
        AssertRefused(path, null, "Profile", "Name", "Second", ErrorMessages.NewProfileProfessionalOnly);
        File.Delete(path);
    }
}
