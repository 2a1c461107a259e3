/*
 * Collects an anonymised usage report about the running application and sends it to the license's
 * web service. The constructor captures the environment: OS, the user name, memory, screen size,
 * and the CLR and entry-assembly versions. RecordFeature, RecordFeatureStart and RecordFeatureEnd
 * add timed feature entries and stretch the report's start/end window on every call. Save turns
 * the report into a compact XML document, and Load reads one back. Both go through the same
 * c6395746ee6e7f654b0f3efb32664f645 stream wrapper. The SendToService* methods all end in
 * UploadBuffer, which Base64-encodes the bytes and requires the service to echo back their length.
 */
namespace LogicNP.CryptoLicensing
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using A;

    /// <summary>
    /// Not thread-safe: the entry list, the custom data and the times are plain fields mutated
    /// without locking.
    /// </summary>
    public class UsageReport
    {
        /// <summary>
        /// Holds UsageReportFeature instances only; Save and RecordFeatureUsage cast each item to
        /// that type.
        /// </summary>
        internal ArrayList featureUsageEntries;
        /// <summary>
        /// Written by Save as "cd" elements, where each value is stored through ToString. After
        /// Load, every value is a string.
        /// </summary>
        internal Hashtable customData;
        /// <summary>
        /// Set only by Load, to a fresh GUID. It is never written by Save, so it differs on each
        /// load of the same data.
        /// </summary>
        internal string reportId;
        private int systemMemory;
        private float appVersion;
        private float clrVersion;
        /// <summary>
        /// Sentinel end time that marks a feature entry opened by RecordFeatureStart and not yet
        /// closed. RecordFeatureUsage matches it by exact equality.
        /// </summary>
        internal static DateTime OpenEndTime = new DateTime(2020, 1, 1);
        internal CryptoLicense associatedLicense;
        private string userId = string.Empty;
        private string os = string.Empty;
        /// <summary>
        /// DateTime.MinValue means no activity has been recorded yet; UpdateTimes replaces it on
        /// first use.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MinValue;
        /// <summary>
        /// Kept in sync by the AssociatedLicense setter and written as the "lid" attribute.
        /// </summary>
        internal string licenseId = string.Empty;
        private string screenResolution = string.Empty;
        private string appName = string.Empty;

        public UsageReport()
        {
            this.Initialize();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers' changes appear in the next Save.
        /// </summary>
        public ArrayList FeatureUsageEntries
        {
            get
            {
                return this.featureUsageEntries;
            }
        }

        public string ReportID
        {
            get
            {
                return this.reportId;
            }
        }

        public string UserID
        {
            get
            {
                return this.userId;
            }
            set
            {
                this.userId = value;
            }
        }

        public string OS
        {
            get
            {
                return this.os;
            }
            set
            {
                this.os = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }
            set
            {
                this.startTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }
            set
            {
                this.endTime = value;
            }
        }

        public int SystemMemory
        {
            get
            {
                return this.systemMemory;
            }
            set
            {
                this.systemMemory = value;
            }
        }

        public string ScreenResolution
        {
            get
            {
                return this.screenResolution;
            }
            set
            {
                this.screenResolution = value;
            }
        }

        public string AppName
        {
            get
            {
                return this.appName;
            }
            set
            {
                this.appName = value;
            }
        }

        public float AppVersion
        {
            get
            {
                return this.appVersion;
            }
            set
            {
                this.appVersion = value;
            }
        }

        public float CLRVersion
        {
            get
            {
                return this.clrVersion;
            }
            set
            {
                this.clrVersion = value;
            }
        }

        /// <summary>
        /// Environment probes that can fail sit in try blocks, so the constructor itself does not
        /// throw for them. A failed probe just leaves that field at its default: 0, an empty
        /// string, or 0f.
        /// </summary>
        private void Initialize()
        {
            this.featureUsageEntries = new ArrayList();
            this.customData = new Hashtable();
            this.os = Environment.OSVersion.ToString();
            this.userId = Environment.UserName;
            // The user name is replaced by the Base64 text of the bytes this call returns. If it
            // returns null or an empty array, the plain user name is kept.
            byte[] inArray = c33bc27a792bba5c5c7b968c8e42ed7bd.c3996fc75d53b86feec74fac39e0f8402(this.userId, 0x8003u);
            if ((inArray != null) && (inArray.Length > 0))
            {
                this.userId = Convert.ToBase64String(inArray);
            }

            try
            {
                // Screen.PrimaryScreen may be unavailable without an interactive session. In that
                // case both memory and resolution keep their defaults.
                this.systemMemory = (int) cd48e2414552437c6c1a87f1f0d948ed6.c127a86a5508935eace680d8f152f0a29();
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                this.screenResolution = bounds.Width.ToString() + "x" + bounds.Height.ToString();
            }
            catch
            {
            }
            this.clrVersion = this.ToFloatVersion(Environment.Version);
            try
            {
                // GetEntryAssembly can return null when the process was not started from a managed
                // executable. The resulting exception is swallowed, leaving AppName empty and
                // AppVersion 0.
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                AssemblyName name = entryAssembly.GetName();
                this.appName = name.Name;
                this.appVersion = this.ToFloatVersion(name.Version);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Packs major.minor into one float. A one-digit minor becomes tenths (4.5 → 4 + 5/10 =
        /// 4.5), and a two-digit minor becomes hundredths (4.72 → 4 + 72/100 = 4.72). Build and
        /// revision are dropped.
        /// </summary>
        private float ToFloatVersion(Version version)
        {
            float num = version.Major;
            if (version.Minor < 10)
            {
                return (num + (((float) version.Minor) / 10f));
            }
            return (num + (((float) version.Minor) / 100f));
        }

        public IDictionary CustomData
        {
            get
            {
                return this.customData;
            }
        }

        /// <summary>
        /// Writes a single "ur" root element: report fields as short attributes, then a "cd" child
        /// per custom-data entry, then an "fu" child per feature. Any exception makes it return
        /// false, and part of the output may already be in the stream. Numbers and ticks use the
        /// invariant culture so Load parses them the same on any locale.
        /// </summary>
        public bool Save(Stream st)
        {
            try
            {
                // Stamps the window first, so "et" reflects the moment of saving.
                this.UpdateTimes();
                new StringBuilder();
                c6395746ee6e7f654b0f3efb32664f645 stream = new c6395746ee6e7f654b0f3efb32664f645(st);
                // UTF8Encoding(false) suppresses the byte-order mark, so the output starts
                // directly with the root element.
                XmlWriter writer = new XmlTextWriter(stream, new UTF8Encoding(false));
                writer.WriteStartElement("ur");
                writer.WriteAttributeString("uid", this.userId);
                writer.WriteAttributeString("lid", this.licenseId);
                writer.WriteAttributeString("os", this.os);
                writer.WriteAttributeString("st", this.startTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                writer.WriteAttributeString("et", this.endTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                writer.WriteAttributeString("sm", this.systemMemory.ToString(CultureInfo.InvariantCulture.NumberFormat));
                writer.WriteAttributeString("sr", this.screenResolution);
                writer.WriteAttributeString("an", this.appName);
                writer.WriteAttributeString("av", this.appVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));
                writer.WriteAttributeString("cv", this.clrVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));
                foreach (DictionaryEntry entry in this.customData)
                {
                    writer.WriteStartElement("cd");
                    writer.WriteAttributeString("nm", entry.Key as string);
                    // A null report-level value is written as an empty string. For feature-level
                    // data, the "val" attribute is omitted instead.
                    writer.WriteAttributeString("val", (entry.Value != null) ? entry.Value.ToString() : "");
                    writer.WriteEndElement();
                }
                foreach (UsageReportFeature feature in this.featureUsageEntries)
                {
                    writer.WriteStartElement("fu");
                    writer.WriteAttributeString("nm", feature.ce328a7099293c16143fbbc5e217dbee0);
                    writer.WriteAttributeString("st", feature.StartTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    writer.WriteAttributeString("et", feature.ccbf000bd4e3398222344eac6601d09c5.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    // Feature custom data is written only when this flag on the feature is true.
                    // Otherwise the "fu" element has no children.
                    if (feature.c3b1bf008619dfabdc893fd0fb31bbbdd)
                    {
                        foreach (DictionaryEntry entry2 in feature.CustomData)
                        {
                            string str = (entry2.Value != null) ? entry2.Value.ToString() : null;
                            writer.WriteStartElement("cd");
                            writer.WriteAttributeString("nm", entry2.Key.ToString());
                            if (str != null)
                            {
                                writer.WriteAttributeString("val", str);
                            }
                            writer.WriteEndElement();
                        }
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.Flush();
                // Closing the writer also closes the stream passed in, as far as the wrapper
                // forwards Close. Callers such as SendToService read the MemoryStream through
                // ToArray, which still works after closing.
                writer.Close();
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Rebuilds a report from bytes written by Save, and returns null if anything in reading or
        /// parsing throws. Each attribute lookup passes a fallback for when it is absent. "et"
        /// falls back to DateTime.MaxValue and "cv" to 2, unlike the zero or empty defaults
        /// elsewhere.
        /// </summary>
        internal static UsageReport Load(Stream stream)
        {
            try
            {
                // The constructor still probes the current machine. Every probed field is then
                // overwritten from the document below.
                UsageReport report = new UsageReport();
                c6395746ee6e7f654b0f3efb32664f645 input = new c6395746ee6e7f654b0f3efb32664f645(stream);
                XmlTextReader reader = new XmlTextReader(input);
                // With DTDs prohibited, a document containing a DTD throws, so Load returns null.
                // A null resolver stops external resources from being fetched.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                ce813144f570714c28315f53d14bb63a0 document = ce813144f570714c28315f53d14bb63a0.c018420fa821b0a7752638f3e92b37720(reader);
                ce813144f570714c28315f53d14bb63a0 root = document.c277092a6f71098d493e9dd286d90ee34;
                report.reportId = Guid.NewGuid().ToString("D");
                report.userId = root.cfe394807f7e12e62ec7729bb43af94cd("uid", string.Empty);
                report.licenseId = root.cfe394807f7e12e62ec7729bb43af94cd("lid", string.Empty);
                report.os = root.cfe394807f7e12e62ec7729bb43af94cd("os", string.Empty);
                report.startTime = root.cfe394807f7e12e62ec7729bb43af94cd("st", DateTime.MinValue);
                report.endTime = root.cfe394807f7e12e62ec7729bb43af94cd("et", DateTime.MaxValue);
                report.systemMemory = root.cfe394807f7e12e62ec7729bb43af94cd("sm", 0);
                report.screenResolution = root.cfe394807f7e12e62ec7729bb43af94cd("sr", string.Empty);
                report.appName = root.cfe394807f7e12e62ec7729bb43af94cd("an", string.Empty);
                report.appVersion = root.cfe394807f7e12e62ec7729bb43af94cd("av", 0f);
                report.clrVersion = root.cfe394807f7e12e62ec7729bb43af94cd("cv", 2f);
                // Only "fu" and "cd" children are recognised; any other element is skipped.
                foreach (ce813144f570714c28315f53d14bb63a0 element in root.c700e007d86826e7bac3060396bbacd64)
                {
                    string str;
                    if (element.ce328a7099293c16143fbbc5e217dbee0 == "fu")
                    {
                        str = element.cfe394807f7e12e62ec7729bb43af94cd("nm", string.Empty);
                        // A feature with a missing time gets the current UTC time rather than a
                        // fixed default.
                        DateTime startTime = element.cfe394807f7e12e62ec7729bb43af94cd("st", DateTime.UtcNow);
                        DateTime endTime = element.cfe394807f7e12e62ec7729bb43af94cd("et", DateTime.UtcNow);
                        // Each loaded feature receives a new GUID here, so the value is not stable
                        // across loads.
                        UsageReportFeature feature = new UsageReportFeature(str, startTime, endTime) {
                            cb5a8fd62532d74590757ea863a801b8e = Guid.NewGuid().ToString("D")
                        };
                        if (element.c7eced65dff178a2541f6ec4c2074b32c)
                        {
                            foreach (ce813144f570714c28315f53d14bb63a0 dataElement in element.c700e007d86826e7bac3060396bbacd64)
                            {
                                // A nested custom-data element without "nm" is skipped. A missing
                                // "val" is stored as a null value under its name.
                                str = dataElement.cfe394807f7e12e62ec7729bb43af94cd("nm", null);
                                if (str != null)
                                {
                                    string str2 = dataElement.cfe394807f7e12e62ec7729bb43af94cd("val", null);
                                    feature.CustomData[str] = str2;
                                }
                            }
                        }
                        report.featureUsageEntries.Add(feature);
                        continue;
                    }
                    if (element.ce328a7099293c16143fbbc5e217dbee0 != "cd")
                    {
                        continue;
                    }
                    // Here the fallback for "nm" is string.Empty, so an unnamed report-level entry
                    // lands under the empty key.
                    str = element.cfe394807f7e12e62ec7729bb43af94cd("nm", string.Empty);
                    string str3 = element.cfe394807f7e12e62ec7729bb43af94cd("val", string.Empty);
                    if (str != null)
                    {
                        report.customData[str] = str3;
                    }
                }
                return report;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Widens the report window. The start is set only once, on the first call, and the end
        /// moves to now on every call.
        /// </summary>
        private void UpdateTimes()
        {
            if (this.startTime == DateTime.MinValue)
            {
                this.startTime = DateTime.UtcNow;
            }
            this.endTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Adds a zero-length entry whose start and end are both now.
        /// </summary>
        public UsageReportFeature RecordFeature(string featureName)
        {
            return this.RecordFeatureUsage(featureName, c96f93f1793c6daaa421747c66b7a3ac3.cc840ccd731b5841676181c47d7343e7a);
        }

        /// <summary>
        /// Adds an entry whose end is OpenEndTime. RecordFeatureEnd with the same name later closes
        /// it.
        /// </summary>
        public UsageReportFeature RecordFeatureStart(string featureName)
        {
            return this.RecordFeatureUsage(featureName, c96f93f1793c6daaa421747c66b7a3ac3.c495d3ca408a6e72d524fbf941309302c);
        }

        /// <summary>
        /// Closes the most recent open entry with this name and returns it. Returns null if there
        /// is none.
        /// </summary>
        public UsageReportFeature RecordFeatureEnd(string featureName)
        {
            return this.RecordFeatureUsage(featureName, c96f93f1793c6daaa421747c66b7a3ac3.c34e100c7804f0f9edb6584c4ca74f966);
        }

        /// <summary>
        /// Dispatches on mode. The first two modes append a new entry; any other mode closes an
        /// open one. Example: Start("Print"), Start("Print"), End("Print") scans backwards and
        /// closes the second entry, leaving the first open until another End.
        /// </summary>
        internal UsageReportFeature RecordFeatureUsage(string featureName, c96f93f1793c6daaa421747c66b7a3ac3 mode)
        {
            UsageReportFeature feature = null;
            this.UpdateTimes();
            DateTime utcNow = DateTime.UtcNow;
            if (mode == c96f93f1793c6daaa421747c66b7a3ac3.cc840ccd731b5841676181c47d7343e7a)
            {
                feature = new UsageReportFeature(featureName, utcNow, utcNow);
                this.featureUsageEntries.Add(feature);
                return feature;
            }
            if (mode == c96f93f1793c6daaa421747c66b7a3ac3.c495d3ca408a6e72d524fbf941309302c)
            {
                feature = new UsageReportFeature(featureName, utcNow, OpenEndTime);
                this.featureUsageEntries.Add(feature);
                return feature;
            }
            // Scanning from the end pairs each End with the latest matching Start, so nested or
            // repeated starts close in reverse order.
            int num = this.featureUsageEntries.Count - 1;
            while (num >= 0)
            {
                UsageReportFeature feature2 = this.featureUsageEntries[num] as UsageReportFeature;
                // The name comparison is ordinal and case-sensitive.
                if ((feature2.ccbf000bd4e3398222344eac6601d09c5 == OpenEndTime) && (feature2.ce328a7099293c16143fbbc5e217dbee0 == featureName))
                {
                    feature2.ccbf000bd4e3398222344eac6601d09c5 = utcNow;
                    feature = feature2;
                    break;
                }
                num--;
            }
            return feature;
        }

        public CryptoLicense AssociatedLicense
        {
            get
            {
                return this.associatedLicense;
            }
            // Setting null clears licenseId, so a later Save writes an empty "lid".
            set
            {
                this.associatedLicense = value;
                if (this.associatedLicense != null)
                {
                    this.licenseId = this.associatedLicense.ID.ToString();
                }
                else
                {
                    this.licenseId = string.Empty;
                }
            }
        }

        /// <summary>
        /// The using block closes the file before returning. SendToServiceFromFolder depends on
        /// that to delete the file right after a successful send.
        /// </summary>
        public bool SendToServiceFromFile(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                return this.SendToServiceFromStream(stream);
            }
        }

        /// <summary>
        /// Needs a seekable stream, because it reads Length and rewinds to position 0. Read may
        /// return fewer bytes than asked for, so the loop repeats until the buffer is full or Read
        /// returns 0. A stream that ends early yields false without uploading.
        /// </summary>
        public bool SendToServiceFromStream(Stream st)
        {
            byte[] buffer = new byte[st.Length];
            st.Position = 0;
            int total = 0, n;
            while (total < buffer.Length && (n = st.Read(buffer, total, buffer.Length - total)) > 0)
                total += n;
            if (total == buffer.Length)
            {
                return this.UploadBuffer(buffer);
            }
            return false;
        }

        /// <summary>
        /// Sends every file matching "*" plus the extension and deletes only the ones that
        /// uploaded. totalFound minus totalSent is the number left on disk. An exception from an
        /// upload propagates and stops the loop, and the counters still hold the counts reached so
        /// far.
        /// </summary>
        public void SendToServiceFromFolder(string folderPath, string reportFilesExtension, ref int totalSent, ref int totalFound)
        {
            // The ref counters are reset here, so values passed in are ignored.
            totalSent = 0;
            totalFound = 0;
            if (Directory.Exists(folderPath))
            {
                string[] files = Directory.GetFiles(folderPath, "*" + reportFilesExtension);
                foreach (string str in files)
                {
                    totalFound++;
                    if (this.SendToServiceFromFile(str))
                    {
                        totalSent++;
                        File.Delete(str);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other Send methods, this one checks the license and its service URL before
        /// uploading. If Save fails, it returns false without contacting the service.
        /// </summary>
        public bool SendToService()
        {
            if (this.associatedLicense == null)
            {
                throw new InvalidOperationException("AssociatedLicense must be first set with a valid license for this member to work.");
            }
            // Throws when this check on the license's service URL returns true.
            if (c00e7d17451c600c03420a31ca2c328e0.c76752fae51b705c2809bb4ea8818948f(this.associatedLicense.LicenseServiceURL))
            {
                throw new InvalidOperationException("AssociatedLicense must be first set with a valid license that has a valid Service URL for this member to work.");
            }
            MemoryStream stream = new MemoryStream();
            if (this.Save(stream))
            {
                byte[] buffer = stream.ToArray();
                return this.UploadBuffer(buffer);
            }
            return false;
        }

        public bool SendToServiceFromBuffer(byte[] buffer)
        {
            return this.UploadBuffer(buffer);
        }

        /// <summary>
        /// Posts the Base64 text as "buf" together with a value from the associated license as
        /// "lid". It assumes associatedLicense is set, so callers that skip SendToService's checks
        /// must set it first.
        /// </summary>
        internal bool UploadBuffer(byte[] buffer)
        {
            string str = Convert.ToBase64String(buffer);
            string[] sendParams = new string[] { "buf", "lid" };
            string[] sendValues = new string[] { str, this.associatedLicense.c7b07b1315f427afdd292c184cdd284b4 };
            string str2 = this.associatedLicense.QueryWebService("urd", sendParams, sendValues);
            // The service reply must be a decimal integer equal to the uploaded byte count. A
            // non-numeric reply makes int.Parse throw, and a different count throws below. Success
            // always returns true, so false never comes from this method.
            int num = int.Parse(str2);
            if (num != buffer.Length)
            {
                throw new Exception(string.Format("the usage report web service only stored {0} bytes when the uploaded buffer contained {1} bytes", buffer.Length, num));
            }
            return true;
        }
    }
}
