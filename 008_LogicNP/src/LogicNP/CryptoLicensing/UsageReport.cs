/*
 * Collects application usage data into a report, stores the report as XML and sends it to a
 * license web service. UsageReport fills in the OS and CLR version when it is constructed. It then
 * records features through RecordFeature, RecordFeatureStart and RecordFeatureEnd, and each of
 * these calls also advances the report's start and end times. Save writes the report, each
 * UsageReportFeature and their custom data as one XML element tree, and Load reads that layout
 * back. The SendToService methods turn a saved report into bytes and pass them to PostReport,
 * which queries the service through the associated license and checks the byte count the service
 * confirms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Text;
using System.Globalization;
using Support;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// One recorded use of a feature; an end time equal to UsageReport.OpenEndTime marks a use that
    /// was started but not yet ended.
    /// </summary>
    public class UsageReportFeature
    {
        internal UsageReportFeature(string featureName, DateTime start, DateTime end)
        {
            name = featureName;
            startTime = start;
            endTime = end;
        }

        internal DateTime startTime;
        internal DateTime endTime;
        internal string name;
        /// <summary>
        /// Stays null until CustomData is first read, so a feature without custom data never
        /// allocates a dictionary.
        /// </summary>
        internal Dictionary<string, object> customData;

        public DateTime StartTime
        {
            get
            {
                return (this.startTime);
            }
        }

        public DateTime EndTime
        {
            get
            {
                return (this.endTime);
            }
        }

        public string Name
        {
            get
            {
                return (this.name);
            }
        }

        /// <summary>
        /// Creates the dictionary on first access; Save calls HasCustomData instead, so saving
        /// never creates empty dictionaries.
        /// </summary>
        public IDictionary CustomData
        {
            get
            {
                if (this.customData == null)
                {
                    this.customData = new Dictionary<string, object>();
                }
                return (this.customData);
            }
        }

        /// <summary>
        /// False both when the dictionary was never created and when it exists but is empty.
        /// </summary>
        internal bool HasCustomData()
        {
            if (this.customData != null)
            {
                return (this.customData.Count > 0);
            }
            return (false);
        }
    }

    public class UsageReport
    {
        // Constructor
        public UsageReport()
        {
            Initialize();
        }

        /// <summary>
        /// Kept in recording order; RecordFeatureCore appends to it and searches it from the end
        /// when closing a started feature.
        /// </summary>
        internal List<UsageReportFeature> features;
        internal Dictionary<string, object> customData;
        private string userId = String.Empty;
        private string os = String.Empty;
        /// <summary>
        /// MinValue means nothing has been recorded yet; UpdateTimes replaces it with the time of
        /// the first recording.
        /// </summary>
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MinValue;
        private int systemMemory;
        private string screenResolution = String.Empty;
        private string appName = String.Empty;
        private float appVersion;
        private float clrVersion;
        internal CryptoLicense associatedLicense;
        /// <summary>
        /// Written by Save and restored by Load, so a loaded report carries the license ID even
        /// though its associatedLicense stays null.
        /// </summary>
        internal string licenseId = String.Empty;
        /// <summary>
        /// Sentinel end time given to features opened by RecordFeatureStart; RecordFeatureCore
        /// compares against it by equality to find features that are still open.
        /// </summary>
        internal static DateTime OpenEndTime = new DateTime(2020, 1, 1);

        public string UserID
        {
            get
            {
                return (this.userId);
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
                return (this.os);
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
                return (this.startTime);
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
                return (this.endTime);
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
                return (this.systemMemory);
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
                return (this.screenResolution);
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
                return (this.appName);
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
                return (this.appVersion);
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
                return (this.clrVersion);
            }
            set
            {
                this.clrVersion = value;
            }
        }

        /// <summary>
        /// Runs from the constructor, so custom data is never null, and the OS and CLR version
        /// describe the running process unless a caller overwrites them.
        /// </summary>
        private void Initialize()
        {
            this.features = new List<UsageReportFeature>();
            this.customData = new Dictionary<string, object>();
            this.os = Environment.OSVersion.ToString();
            this.clrVersion = ToVersionNumber(Environment.Version);
        }

        /// <summary>
        /// Packs major and minor into one float by moving the minor part into the fraction: 4.5
        /// gives 4 + 5/10 = 4.5, while 4.12 gives 4 + 12/100 = 4.12; build and revision are
        /// dropped.
        /// </summary>
        private float ToVersionNumber(Version version)
        {
            float result = version.Major;
            if (version.Minor < 10)
            {
                result += (version.Minor / 10f);
            }
            else
            {
                result += (version.Minor / 100f);
            }
            return (result);
        }

        public IDictionary CustomData
        {
            get
            {
                return (this.customData);
            }
        }

        /// <summary>
        /// Writes the whole report as one XML element whose attributes hold the scalar fields,
        /// followed by one child element per custom data entry and then one per feature; any
        /// exception is swallowed and reported as false.
        /// </summary>
        public bool Save(Stream st)
        {
            try 
            {
                new StreamChecker(st);

                XmlWriterSettings ws = new XmlWriterSettings();
                ws.Encoding = Encoding.UTF8;
                XmlWriter w = XmlWriter.Create(st, ws);

                w.WriteStartElement(StringTable.GetString(1));
                w.WriteAttributeString("UserID", userId);
                w.WriteAttributeString(StringTable.GetString(37), licenseId);
                w.WriteAttributeString("OS", os);
				// Times are stored as raw tick counts, and numbers are formatted with the
				// invariant culture, so the text does not depend on the machine's locale.
				w.WriteAttributeString("StartTime", startTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
				w.WriteAttributeString("EndTime", endTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
				w.WriteAttributeString("SystemMemory", systemMemory.ToString(CultureInfo.InvariantCulture.NumberFormat));
                w.WriteAttributeString("ScreenResolution", screenResolution);
                w.WriteAttributeString("AppName", appName);
				w.WriteAttributeString("AppVersion", appVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));
				w.WriteAttributeString("CLRVersion", clrVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));

                // Report custom data is written before the features; Load does not depend on this
                // order because it dispatches each child by element name.
                foreach (KeyValuePair<string, object> kvp in customData)
                {
                    w.WriteStartElement(StringTable.GetString(230));
                    w.WriteAttributeString(StringTable.GetString(239), kvp.Key);
                    // A null value is written as a fixed placeholder string from the string table,
                    // so Load reads it back as that string rather than as null.
                    w.WriteAttributeString("Value", kvp.Value == null ? StringTable.GetString(259) : kvp.Value.ToString());
                    w.WriteEndElement();
                }

                foreach (UsageReportFeature f in features)
                {
                    w.WriteStartElement("Feature");
                    w.WriteAttributeString(StringTable.GetString(239), f.name);
					w.WriteAttributeString("StartTime", f.StartTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
					w.WriteAttributeString("EndTime", f.endTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    // Unlike report custom data, a feature entry whose value is null gets no Value
                    // attribute, and Load turns the missing attribute back into null.
                    if (f.HasCustomData())
                    {
                        foreach (DictionaryEntry de in f.CustomData)
                        {
                            string val = de.Value == null ? null : de.Value.ToString();
                            w.WriteStartElement(StringTable.GetString(230));
                            w.WriteAttributeString(StringTable.GetString(239), de.Key.ToString());
                            if (val != null)
                            {
                                w.WriteAttributeString("Value", val);
                            }
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                }

                w.WriteEndElement();
                w.Flush();
                // With default XmlWriterSettings, closing the writer does not close the stream, so
                // the caller still owns st and can read a MemoryStream afterwards.
                w.Close();

                return (true);
            }
            catch { }

            return (false);
        }

        /// <summary>
        /// Rebuilds a report from the layout Save writes, treating the first child of the parsed
        /// document as the report element; returns null on any exception instead of throwing.
        /// </summary>
        internal static UsageReport Load(Stream stream)
        {
            try 
            {
                // Created through the public constructor, so OS and CLR version first hold the
                // current process's values and are then overwritten by the stored values or the
                // defaults below.
                UsageReport report = new UsageReport();
                new StreamChecker(stream);
                XmlReader reader = XmlReader.Create(stream);

                MyXmlNode document = MyXmlNode.FromReader(reader);
                MyXmlNode reportElement = document.FirstChild;

                    report.userId = reportElement.GetAttribute("UserID", String.Empty);
                    report.licenseId = reportElement.GetAttribute(StringTable.GetString(37), String.Empty);
                    report.os = reportElement.GetAttribute("OS", String.Empty);
                    // Missing attributes fall back to defaults: start MinValue, end MaxValue,
                    // memory 0, app version 0 and CLR version 2.0.
                    report.startTime = reportElement.GetAttribute("StartTime", DateTime.MinValue);
                    report.endTime = reportElement.GetAttribute("EndTime", DateTime.MaxValue);
                    report.systemMemory = reportElement.GetAttribute("SystemMemory", 0);
                    report.screenResolution = reportElement.GetAttribute("ScreenResolution", String.Empty);
                    report.appName = reportElement.GetAttribute("AppName", String.Empty);
                    report.appVersion = reportElement.GetAttribute("AppVersion", 0f);
                    report.clrVersion = reportElement.GetAttribute("CLRVersion", 2.0f);

                    // Children are matched by element name; elements with any other name are
                    // ignored.
                    foreach (MyXmlNode child in reportElement.Children)
                    {
                        if (child.name == "Feature")
                        {
                            string name = child.GetAttribute(StringTable.GetString(239), String.Empty);
                            // A feature that lacks its times gets the current UTC time instead.
                            DateTime start = child.GetAttribute("StartTime", DateTime.UtcNow);
                            DateTime end = child.GetAttribute("EndTime", DateTime.UtcNow);

                            UsageReportFeature f = new UsageReportFeature(name, start, end);
                            if (child.HasChildren)
                            {
                                foreach (MyXmlNode dataElement in child.Children)
                                {
                                    // Entries without a name attribute are skipped, and a
                                    // duplicate name overwrites the earlier value.
                                    name = dataElement.GetAttribute(StringTable.GetString(239), (string)null);
                                    if (name != null)
                                    {
                                        string val = dataElement.GetAttribute("Value", (string)null);
                                        f.CustomData[name] = val;
                                    }
                                }
                            }
                            report.features.Add(f);
                        }
                        else if (child.name == StringTable.GetString(230))
                        {
                            string name = child.GetAttribute(StringTable.GetString(239), String.Empty);
                            string val = child.GetAttribute("Value", String.Empty);
                            if (name != null)
                            {
                                report.customData[name] = val;
                            }
                        }
                    }
                

                return (report);
            }
            catch { }

            return (null);
        }

        /// <summary>
        /// Called on every recording: the report start is set once, on the first call, while the
        /// end moves to the time of the latest call.
        /// </summary>
        private void UpdateTimes()
        {
            if (startTime == DateTime.MinValue)
            {
                startTime = DateTime.UtcNow;
            }

            endTime = DateTime.UtcNow;
        }

        public UsageReportFeature RecordFeature(string featureName)
        {
            return (RecordFeatureCore(featureName, FeatureTiming.Instant));
        }

        public UsageReportFeature RecordFeatureStart(string featureName)
        {
            return (RecordFeatureCore(featureName, FeatureTiming.Start));
        }

        public UsageReportFeature RecordFeatureEnd(string featureName)
        {
            return (RecordFeatureCore(featureName, FeatureTiming.End));
        }

        /// <summary>
        /// Instant and Start append a new feature, with Start using OpenEndTime as its end; End
        /// instead closes an existing feature and appends nothing.
        /// </summary>
        internal UsageReportFeature RecordFeatureCore(string featureName, FeatureTiming timing)
        {
            UsageReportFeature feature = null;

            UpdateTimes();
            DateTime now = DateTime.UtcNow;

            if (timing == FeatureTiming.Instant)
            {
                feature = new UsageReportFeature(featureName, now, now);
                features.Add(feature);
            }
            else if (timing == FeatureTiming.Start)
            {
                feature = new UsageReportFeature(featureName, now, OpenEndTime);
                features.Add(feature);
            }
            else
            {
                // Walks backward so the most recently started open feature with this name is
                // closed; with two open starts under one name, the first End closes the later one.
                for (int i = features.Count - 1; i >= 0; i--)
                {
                    UsageReportFeature f = features[i];
                    if (f.endTime == OpenEndTime)
                    {
                        if (f.name == featureName)
                        {
                            f.endTime = now;
                            feature = f;
                            break;
                        }
                    }
                }
            }

            // Null when End finds no open feature of that name; the report end time has still been
            // advanced by UpdateTimes.
            return (feature);
        }

        public CryptoLicense AssociatedLicense
        {
            get
            {
                return (this.associatedLicense);
            }
            // Keeps licenseId in step with the license, so Save writes the ID of whichever license
            // was set last, or an empty string after null is set.
            set
            {
                this.associatedLicense = value;
                if (this.associatedLicense != null)
                {
                    this.licenseId = this.associatedLicense.ID.ToString();
                }
                else
                {
                    this.licenseId = String.Empty;
                }
            }
        }

        public bool SendToServiceFromFile(string filePath)
        {
            // The file is closed whether sending finishes or throws.
            using (FileStream fs = File.OpenRead (filePath))
            {
                return (SendToServiceFromStream (fs));
            }
        }

        /// <summary>
        /// Sends the stream's entire content starting from position 0, so it needs a seekable
        /// stream whose Length is known.
        /// </summary>
        public bool SendToServiceFromStream(Stream st)
        {
            byte[] buf = new byte[st.Length];
            st.Position = 0;
            int total = 0, n;
            // Read may return fewer bytes than requested, so the loop keeps reading until the
            // buffer is full or the stream ends.
            while (total < buf.Length && (n = st.Read(buf, total, buf.Length - total)) > 0)
                total += n;
            // Posts only if the stream delivered as many bytes as Length promised; a shorter read
            // returns false without sending anything.
            if (total == buf.Length)
            {
                return (PostReport(buf));
            }

            return (false);
        }

        /// <summary>
        /// Both counters are reset first; found then counts every matching file, and sent counts
        /// the files that were posted.
        /// </summary>
        public void SendToServiceFromFolder(string folderPath, string reportFilesExtension, ref int totalSent, ref int totalFound)
        {
            totalSent = 0;
            totalFound = 0;

            // A missing folder is not an error: the method returns with both counters at zero.
            if (Directory.Exists(folderPath) == false)
            {
                return;
            }

            foreach (string s in Directory.EnumerateFiles(folderPath, "*" + reportFilesExtension))
            {
                totalFound++;
                if (SendToServiceFromFile(s))
                {
                    totalSent++;
                    // Only files the service confirmed are deleted, so failed files stay for a
                    // later run; an exception from PostReport ends the loop and leaves the
                    // counters at their values so far.
                    File.Delete(s);
                }
            }
        }

        /// <summary>
        /// Checks the license and its service URL up front, because PostReport relies on both; a
        /// failed Save returns false without contacting the service.
        /// </summary>
        public bool SendToService()
        {
            if (associatedLicense == null)
            {
                throw new InvalidOperationException(StringTable.GetString(290));
            }

            if (Base64Codec.IsNullOrEmpty(associatedLicense.LicenseServiceURL))
            {
                throw new InvalidOperationException(StringTable.GetString(361));
            }

            MemoryStream ms = new MemoryStream();
            if (Save (ms))
            {
                return (PostReport(ms.ToArray()));
            }

            return (false);
        }

        public bool SendToServiceFromBuffer(byte[] buffer)
        {
            return (PostReport(buffer));
        }

        /// <summary>
        /// Base64-encodes the bytes and sends them, together with the license's service settings
        /// file path, as the two parameters of the SendUsageReport query; needs AssociatedLicense
        /// set, which only SendToService checks.
        /// </summary>
        internal bool PostReport(byte[] data)
        {
            string encoded = Convert.ToBase64String(data);

            string[] names = new string[2] { "component", StringTable.GetString(479) };
            string[] values = new string[2] { encoded, associatedLicense.LicenseServiceSettingsFilePath };

            string response = associatedLicense.QueryWebService("SendUsageReport", names, values);
            // The service answers with the byte count it received; a non-numeric answer makes
            // int.Parse throw, and a count that differs from data.Length also throws, so this
            // method never returns false.
            int received = int.Parse(response);
            if (received != data.Length)
            {
                throw (new Exception(String.Format("Sent {0} bytes of usage data, but got confirmation of {1} bytes received.", data.Length, received)));
            }

            return (true);
        }
    }
}
