using System;
using System.IO;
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
        generator.AddNewProfile("Pro").ActivationKeyCount = 3;
        string code = generator.Generate();
        string path = Path.GetTempFileName();
        generator.Save(path);

        CryptoLicenseGenerator loaded = new CryptoLicenseGenerator();
        loaded.Load(path);
        File.Delete(path);
        Assert.Equal("Saved project", loaded.Name);
        Assert.Equal(new[] { "Reports" }, loaded.FeatureNames);
        Assert.Equal("main", loaded.KeyList[0].Name);
        Assert.Equal(3, loaded.Profiles[0].ActivationKeyCount);
        Assert.Equal(LicenseStatus.Valid, new CryptoLicense(code, loaded.GetValidationKey()).Status);
    }
}
