using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using LogicNP.CryptoLicensing;
using Stubs;
using Xunit;

// The library's service, floating, usage-report, component and evaluation jobs. The license
// service is the stand-in of stubs/LicenseService.cs. With the blank string table no call reaches
// it: QueryWebService sets the request's method to a hidden string, which is empty, and
// HttpWebRequest refuses an empty method (ArgumentException) before anything is sent.
public class LibraryServiceTests
{
    private static string Key(RSACryptoServiceProvider rsa)
    {
        return Convert.ToBase64String(rsa.ExportCspBlob(false));
    }

    [Fact]
    public void ServiceCallIsRefusedWithItsStatus()
    {
        using (LicenseServiceStandIn service = new LicenseServiceStandIn(0))
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            CryptoLicense license = new CryptoLicense(LibraryTests.MakeCode(rsa, l => l.MaxActivations = 1), Key(rsa));
            Assert.IsType<InvalidOperationException>(license.PingLicenseService()); // no URL set

            license.LicenseServiceURL = service.Url;
            Uri asked = null;
            license.OnInitWebRequest += (s, e) => asked = e.Request.RequestUri;
            Assert.IsType<ArgumentException>(license.PingLicenseService());
            Assert.Equal(service.Url + "Ping", asked.ToString());

            // A license with activations activates at validation; the refusal is kept under its status.
            Assert.Equal(LicenseStatus.ActivationFailed, license.Status);
            Assert.IsType<ArgumentException>(license.GetStatusException(LicenseStatus.ActivationFailed));
            Assert.Equal(0, service.Requests);
        }
    }

    [Fact]
    public void FloatingHeartBeatReportsTheRefusalAndALeaseExpires()
    {
        using (LicenseServiceStandIn service = new LicenseServiceStandIn(0))
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string key = Key(rsa);
            CryptoLicense leased = new CryptoLicense(LibraryTests.MakeCode(rsa, l =>
                { l.MaxActivations = 1; l.LeaseExpires = DateTime.Now.AddSeconds(2); }), key);
            ManualResetEvent expired = new ManualResetEvent(false);
            leased.LeaseExpired += (s, e) => expired.Set();
            Assert.Equal(LicenseStatus.Valid, leased.Status); // a running lease is not activated again

            // The heart beat asks the service every FloatingHeartBeatInterval minutes (less up to 10%).
            CryptoLicense floating = new CryptoLicense(LibraryTests.MakeCode(rsa, l =>
                { l.MaxActivations = 1; l.ActivationsAreFloating = true; l.FloatingHeartBeatInterval = 1; }), key);
            floating.LicenseServiceURL = service.Url;
            FloatingHeartBeatEventArgs beat = null;
            ManualResetEvent beaten = new ManualResetEvent(false);
            floating.FloatingHeartBeat += (s, e) => { beat = e; beaten.Set(); };
            Assert.Equal(LicenseStatus.ActivationFailed, floating.Status);

            Assert.True(expired.WaitOne(10000));
            Assert.True(beaten.WaitOne(70000));
            Assert.Equal(FloatingHeartBeatResult.Failed, beat.Result);
            Assert.IsType<ArgumentException>(beat.Exception);
            floating.Dispose();
        }
    }

    [Fact]
    public void UsageReportRecordsItsFeaturesButTheBlankTableStopsItsXmlAndItsPost()
    {
        using (LicenseServiceStandIn service = new LicenseServiceStandIn(0))
        {
            UsageReport report = new UsageReport();
            UsageReportFeature print = report.RecordFeatureStart("Print");
            report.RecordFeature("Open");
            Assert.Equal(UsageReport.OpenEndTime, print.EndTime);
            Assert.Same(print, report.RecordFeatureEnd("Print"));
            Assert.NotEqual(UsageReport.OpenEndTime, print.EndTime);
            Assert.Null(report.RecordFeatureEnd("Save"));
            Assert.Equal(new[] { "Print", "Open" }, report.features.Select(f => f.Name));

            // The report's element names are hidden strings, and XmlWriter refuses an empty name.
            Assert.False(report.Save(new MemoryStream()));
            CryptoLicense license = new CryptoLicense();
            license.LicenseServiceURL = service.Url;
            report.AssociatedLicense = license;
            Assert.False(report.SendToService());
            Assert.Throws<ArgumentException>(() => report.SendToServiceFromBuffer(new byte[] { 1 }));
            // A stream left at its end, as after writing it, is sent whole: it gets as far as the post.
            Assert.Throws<ArgumentException>(() => report.SendToServiceFromStream(new MemoryStream(new byte[] { 1 }) { Position = 1 }));
            Assert.Equal(0, service.Requests);
        }
    }

    [LicenseProvider(typeof(CryptoLicenseProvider))]
    public class LicensedPart { }

    [LicenseProvider(typeof(CryptoLicenseProvider))]
    public class UnlicensedPart { }

    private class Context : LicenseContext
    {
        internal LicenseUsageMode Mode = LicenseUsageMode.Designtime;
        internal Hashtable Keys = new Hashtable();
        public override LicenseUsageMode UsageMode { get { return Mode; } }
        public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) { return Keys[type] as string; }
        public override void SetSavedLicenseKey(Type type, string key) { Keys[type] = key; }
    }

    [Fact]
    public void ProviderSavesTheRunTimeCodeAtDesignTimeAndRefusesAComponentWithoutALicense()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
        {
            // The run-time code is the license record marked valid at run time, signed apart.
            // (1024 bits: for a 512-bit key GetRunTimeLicenseCode writes base 32, which LicenseCode does not read.)
            byte[] runTime = null;
            string code = LibraryTests.MakeCode(rsa, l =>
            {
                l.Features |= LicenseFlags.ValidAtRunTime;
                runTime = l.SerializeLicense();
                l.ActivationData = HashProvider.ComputeHash(rsa.ExportCspBlob(true), runTime);
                l.Features |= LicenseFlags.ActivationData;
            });
            string key = Key(rsa);
            CryptoLicenseProvider.SetLicense(typeof(LicensedPart), new CryptoLicense(code, key));

            LicenseContext previous = LicenseManager.CurrentContext;
            Context context = new Context();
            LicenseManager.CurrentContext = context;
            try
            {
                Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(UnlicensedPart), new UnlicensedPart()));
                LicenseManager.Validate(typeof(LicensedPart), new LicensedPart());
                string saved = (string)context.Keys[typeof(LicensedPart)];
                Assert.NotEqual(code, saved);

                context.Mode = LicenseUsageMode.Runtime;
                CryptoLicenseProvider.SetLicense(typeof(LicensedPart), new CryptoLicense(key));
                CryptoLicense atRunTime = ((CryptoLicenseWrapper)LicenseManager.Validate(typeof(LicensedPart), new LicensedPart())).CryptoLicense;
                Assert.Equal(saved, atRunTime.LicenseCode);
                Assert.Equal(LicenseStatus.Valid, atRunTime.Status);
            }
            finally
            {
                LicenseManager.CurrentContext = previous;
            }
        }
    }

    [Fact]
    public void EvaluationExecutionsCountAcrossLoadsAndCustomInfoIsKeptUntilRemoved()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string key = Key(rsa);
            string evaluation = LibraryTests.MakeCode(rsa, l => l.MaxExecutions = 1);
            Assert.Equal(LicenseStatus.Valid, new CryptoLicense(evaluation, key).Status);
            CryptoLicense second = new CryptoLicense(evaluation, key);
            Assert.Equal(LicenseStatus.ExecutionsExceeded, second.Status);
            Assert.Equal(2, second.CurrentExecutions);

            // Issued more than four hours after this machine's time: the date was set back.
            string ahead = LibraryTests.MakeCode(rsa, l => { l.DetectDateRollback = true; l.IssuedOn = DateTime.Now.AddDays(1); });
            Assert.Equal(LicenseStatus.DateRollbackDetected, new CryptoLicense(ahead, key).Status);

            // Custom info goes to its own store (for a license without evaluation data: with the
            // blank table it has the evaluation data's file name).
            new CryptoLicense(ahead, key).SetCustomInfo("Seat", "7");
            CryptoLicense again = new CryptoLicense(ahead, key);
            string value;
            Assert.True(again.TryGetCustomInfo("Seat", out value));
            Assert.Equal("7", value);
            again.RemoveCustomInfo("Seat");
            Assert.False(new CryptoLicense(ahead, key).TryGetCustomInfo("Seat", out value));
        }
    }

    [Fact]
    public void RunTimeTimerFiresAtItsLimitAndACumulativeTotalStoredAtItsLimitIsExceeded()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            // The run-time timer is due after MaxRuntime minutes; a record holding 0 (which the
            // setter would take as no limit) makes it due at once.
            CryptoLicense run = new CryptoLicense(LibraryTests.MakeCode(rsa, l =>
                { l.DeviceLimit = 0; l.Features |= LicenseFlags.DeviceLimit; }), Key(rsa));
            ManualResetEvent exceeded = new ManualResetEvent(false);
            run.RunTimeExceeded += (s, e) => exceeded.Set();
            Assert.NotEqual(LicenseStatus.NotValidated, run.Status); // validation starts the timer
            Assert.True(exceeded.WaitOne(10000));
            Assert.Equal(LicenseStatus.RunTimeExceeded, run.Status);

            // Evaluation data (UsageTracker's record) whose cumulative run time is 1 minute.
            CryptoLicense cumulative = new CryptoLicense(LibraryTests.MakeCode(rsa, l => l.MaxCumulativeRuntime = 1), Key(rsa));
            cumulative.OnLoadEvaluationInfo += (s, e) => { e.Data = new byte[28]; e.Data[24] = 1; e.Handled = true; };
            Assert.Equal(LicenseStatus.CumulativeRunTimeExceeded, cumulative.Status);
        }
    }

    [Fact]
    public void CustomInfoKeptThroughTheSaveEventLoadsThroughTheLoadEvent()
    {
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(512))
        {
            string code = LibraryTests.MakeCode(rsa, null);
            byte[] kept = null;
            CryptoLicense license = new CryptoLicense(code, Key(rsa));
            license.OnSaveCustomInfo += (s, e) => { kept = e.Data; e.Handled = true; };
            license.SetCustomInfo("Seat", "7");
            CryptoLicense again = new CryptoLicense(code, Key(rsa));
            again.OnLoadCustomInfo += (s, e) => { e.Data = kept; e.Handled = true; };
            string value;
            Assert.True(again.TryGetCustomInfo("Seat", out value));
            Assert.Equal("7", value);
        }
    }
}
