using System;
using System.IO;
using System.Threading.Tasks;
using LogicNP.CryptoLicensing;
using Microsoft.Deployment.WindowsInstaller;
using Synergy.TrialKit.AI.CA;
using Xunit;

public class CustomActionsTests
{
    [Fact]
    public void LicTrialKitAcceptsAndSavesAValidCode()
    {
        CryptoLicenseGenerator generator = new CryptoLicenseGenerator();
        generator.KeyList.Add(384, "TrialKit");
        string code = generator.Generate();

        // The custom action reads its validation key from its config, as under Windows Installer.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(dir);
        string config = dir + "CustomAction.config";
        File.WriteAllText(config, "<configuration><appSettings><add key=\"ValidationKey\" value=\""
            + generator.GetValidationKey() + "\" /></appSettings></configuration>");
        AppDomain domain = AppDomain.CreateDomain("CustomAction", null, new AppDomainSetup
            { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
        domain.SetData("APPDIR", dir);
        domain.SetData("LONG_LICENSE_KEY", code);

        // A failure would show a message box: fail instead of waiting on it.
        Assert.True(Task.Run(() => domain.DoCallBack(RunLicTrialKit)).Wait(60000), "LicTrialKit did not return");
        Assert.Equal("Success", domain.GetData("RESULT"));
        Assert.Equal("Yes", domain.GetData("VALID_LICENSE"));
        Assert.True(File.Exists(dir + "\\TrialKitLic"));
        Directory.Delete(dir, true);
    }

    static void RunLicTrialKit()
    {
        AppDomain domain = AppDomain.CurrentDomain;
        Session session = new Session();
        session["APPDIR"] = (string)domain.GetData("APPDIR");
        session["LICSERVER_PATH"] = "http://127.0.0.1:8731/LicenseServer";
        session["LONG_LICENSE_KEY"] = (string)domain.GetData("LONG_LICENSE_KEY");
        domain.SetData("RESULT", CustomActions.LicTrialKit(session).ToString());
        domain.SetData("VALID_LICENSE", session["VALID_LICENSE"]);
    }
}
