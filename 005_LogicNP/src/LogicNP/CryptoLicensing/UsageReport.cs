using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Globalization;
using Microsoft.Win32;
using System.Collections.Generic;
using App.Support;

namespace LogicNP.CryptoLicensing
{
    /// <summary>
    /// Represents a feature usage information for the usage report.
    /// </summary>
    public class UsageReportFeature
    {
        #region Constructor

        internal UsageReportFeature(string name, DateTime start, DateTime end)
        {
            FeatureName = name;
            StartTimeValue = start;
            EndTimeValue = end;
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Time of recording the start of a specific feature usage.
        /// </summary>
        public DateTime StartTime
        {
            get { return StartTimeValue; }
        }

        /// <summary>
        /// Time of the recording of the end of a specific feature usage if it is successfully recorded.
        /// </summary>
        public DateTime EndTime
        {
            get { return EndTimeValue; }
        }

        /// <summary>
        /// Name of a specific feature in usage.
        /// </summary>
        public string Name
        {
            get { return FeatureName; }
        }

        /// <summary>
        /// Collection that contains custom data associated with a specific reported feature.
        /// </summary>
        public IDictionary CustomData
        {
            get
            {
                if (CustomDataTable == null)
                    CustomDataTable = new Hashtable();

                return CustomDataTable;
            }
        }

        #endregion // Properties

        #region Fields

        internal DateTime StartTimeValue;
        internal DateTime EndTimeValue;
        internal string FeatureName;
        internal Hashtable CustomDataTable;

        #endregion // Fields

        #region Methods

        internal bool HasCustomData()
        {
            if (CustomDataTable != null)
                return CustomDataTable.Count > 0;

            return false;
        }

        #endregion // Methods
    }

    /// <summary>
    /// Represents a usage report to be collected and submitted to the license service if enabled.
    /// </summary>
    public class UsageReport
    {
        #region Constructor

        /// <summary>
        /// Instantiates an instance of the UsageReport class.
        /// </summary>
        public UsageReport()
        {
            Initialize();
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// User name, email, or some other way to identify the user.
        /// </summary>
        public string UserID
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// Version of the operating system on which the software was running.
        /// </summary>
        public string OS
        {
            get { return os; }
            set { os = value; }
        }

        /// <summary>
        /// Start of the reporting period.
        /// </summary>
        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        /// <summary>
        /// End of the reporting period.
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        /// <summary>
        /// Total physical memory of the system on which the software was running during the report period.
        /// </summary>
        public int SystemMemory
        {
            get { return systemMemory; }
            set { systemMemory = value; }
        }

        /// <summary>
        /// Screen resolution of the system on which the software was running during the report period.
        /// </summary>
        public string ScreenResolution
        {
            get { return screenResolution; }
            set { screenResolution = value; }
        }

        /// <summary>
        /// Name of the application for which the report is being generated.
        /// </summary>
        public string AppName
        {
            get { return appName; }
            set { appName = value; }
        }

        /// <summary>
        /// Version number of the application for which the report is being generated.
        /// </summary>
        public float AppVersion
        {
            get { return appVersion; }
            set { appVersion = value; }
        }

        /// <summary>
        /// The version of the .NET Framework.
        /// </summary>
        public float CLRVersion
        {
            get { return clrVersion; }
            set { clrVersion = value; }
        }

        #endregion // Properties

        #region Fields

        private string userId = string.Empty;
        private string os = string.Empty;
        private DateTime startTime = DateTime.MinValue;
        private DateTime endTime = DateTime.MinValue;
        private int systemMemory = 0;
        private string screenResolution = string.Empty;
        internal string LicenseIdText = string.Empty;
        private string appName = string.Empty;
        private float appVersion = 0;
        private float clrVersion = 0;
        internal ArrayList Features;
        internal Hashtable CustomDataTable;
        internal CryptoLicense AssociatedLicenseValue;
        internal static DateTime UnsetEndTime = new DateTime(2020, 1, 1);

        #endregion // Fields

        #region Methods
        private void Initialize()
        {
            Features = new ArrayList();
            CustomDataTable = new Hashtable();
            os = Environment.OSVersion.ToString();
            clrVersion = VersionToFloat(Environment.Version);
        }

        private float VersionToFloat(Version ver)
        {
            float version = ver.Major;
            if (ver.Minor < 10)
                version += ((float)ver.Minor) / 10.0f;
            else
                version += ((float)ver.Minor) / 100.0f;

            return version;
        }

        /// <summary>
        /// Collection that contains custom data associated with a specific usage report.
        /// </summary>
        public IDictionary CustomData
        {
            get { return CustomDataTable; }
        }

        /// <summary>
        /// Saves the usage report to a stream of bytes.
        /// </summary>
        /// <param name="st">The stream used to save the usage report.</param>
        public bool Save(Stream st)
        {
            try 
            {
                ReportStream sst = new ReportStream(st);

                XmlWriter xWriter = new XmlTextWriter(sst, new UTF8Encoding(false));
                
                xWriter.WriteStartElement(StringTable.GetString(1));
                xWriter.WriteAttributeString(StringTable.GetString(24), userId);
                xWriter.WriteAttributeString(StringTable.GetString(37), LicenseIdText);
                xWriter.WriteAttributeString(StringTable.GetString(76), os);
                xWriter.WriteAttributeString(StringTable.GetString(81), startTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                xWriter.WriteAttributeString(StringTable.GetString(100), endTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                xWriter.WriteAttributeString(StringTable.GetString(115), systemMemory.ToString(CultureInfo.InvariantCulture.NumberFormat));
                xWriter.WriteAttributeString(StringTable.GetString(140), screenResolution);
                xWriter.WriteAttributeString(StringTable.GetString(173), appName);
                xWriter.WriteAttributeString(StringTable.GetString(188), appVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));
                xWriter.WriteAttributeString(StringTable.GetString(209), clrVersion.ToString(CultureInfo.InvariantCulture.NumberFormat));

                foreach (DictionaryEntry de in CustomDataTable)
                {
                    xWriter.WriteStartElement(StringTable.GetString(230));
                    xWriter.WriteAttributeString(StringTable.GetString(239), de.Key as string);
                    xWriter.WriteAttributeString(StringTable.GetString(248), de.Value != null ? de.Value.ToString() : StringTable.GetString(259));
                    xWriter.WriteEndElement();
                }

                foreach (UsageReportFeature uf in Features)
                {
                    xWriter.WriteStartElement(StringTable.GetString(272));
                    xWriter.WriteAttributeString(StringTable.GetString(239), uf.FeatureName);
                    xWriter.WriteAttributeString(StringTable.GetString(81), uf.StartTime.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));
                    xWriter.WriteAttributeString(StringTable.GetString(100), uf.EndTimeValue.Ticks.ToString(CultureInfo.InvariantCulture.NumberFormat));

                    if (uf.HasCustomData())
                    {
                        foreach (DictionaryEntry de in uf.CustomData)
                        {
                            string val = de.Value != null ? de.Value.ToString() : null;

                            xWriter.WriteStartElement(StringTable.GetString(230));
                            xWriter.WriteAttributeString(StringTable.GetString(239), de.Key.ToString());
                            if (val != null) 
                                xWriter.WriteAttributeString(StringTable.GetString(248), val);
                            xWriter.WriteEndElement();
                        }
                    }

                    xWriter.WriteEndElement();
                }

                xWriter.WriteEndElement();
                xWriter.Flush();
                xWriter.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }

        internal static UsageReport Load(Stream st)
        {
            try 
            {
                UsageReport mr = new UsageReport();

                ReportStream sst = new ReportStream(st);

                XmlTextReader xr = new XmlTextReader(sst);
                xr.XmlResolver = null;

                ReportElement ce = ReportElement.FromReader(xr);

                ReportElement cr = ce.GetFirstChild();

                {
                    mr.userId = cr.GetAttribute(StringTable.GetString(24), string.Empty);
                    mr.LicenseIdText = cr.GetAttribute(StringTable.GetString(37), string.Empty);
                    mr.os = cr.GetAttribute(StringTable.GetString(76), string.Empty);
                    mr.startTime = cr.GetAttribute(StringTable.GetString(81), DateTime.MinValue);
                    mr.endTime = cr.GetAttribute(StringTable.GetString(100), DateTime.MaxValue);
                    mr.systemMemory = cr.GetAttribute(StringTable.GetString(115), 0);
                    mr.screenResolution = cr.GetAttribute(StringTable.GetString(140), string.Empty);
                    mr.appName = cr.GetAttribute(StringTable.GetString(173), string.Empty);
                    mr.appVersion = cr.GetAttribute(StringTable.GetString(188), 0.0f);
                    mr.clrVersion = cr.GetAttribute(StringTable.GetString(209), 2.0f);
                }

                foreach (ReportElement child in cr.GetChildren())
                {
                    if (child.ElementName == StringTable.GetString(272))
                    {
                        string name = child.GetAttribute(StringTable.GetString(239), string.Empty);
                        DateTime start = child.GetAttribute(StringTable.GetString(81), DateTime.UtcNow);
                        DateTime end = child.GetAttribute(StringTable.GetString(100), DateTime.UtcNow);

                        UsageReportFeature uf = new UsageReportFeature(name, start, end);

                        if (child.HasChildren())
                        {
                            foreach (ReportElement entry in child.GetChildren())
                            {
                                name = entry.GetAttribute(StringTable.GetString(239), (string)null);
                                if (name != null)
                                {
                                    string val = entry.GetAttribute(StringTable.GetString(248), (string)null);
                                    uf.CustomData[name] = val;
                                }
                            }
                        }

                        mr.Features.Add(uf);
                    }
                    else if (child.ElementName == StringTable.GetString(230))
                    {
                        string key = child.GetAttribute(StringTable.GetString(239), string.Empty);
                        string val = child.GetAttribute(StringTable.GetString(248), string.Empty);
                        if (key != null)
                        {
                            mr.CustomDataTable[key] = val;
                        }
                    }
                }

                return mr;
            }
            catch
            {
                return null;
            }
        }

        private void UpdateReportPeriod()
        {
            if (startTime == DateTime.MinValue)
                startTime = DateTime.UtcNow;

            endTime = DateTime.UtcNow;
        }

        /// <summary>
        /// This method records the usage of a feature, creating a new UsageReportFeature instance.
        /// </summary>
        /// <param name="featureName">Feature name to record</param>
        /// <returns>An instance of the UsageReportFeature with the feature start and end time set.</returns>
        public UsageReportFeature RecordFeature(string featureName)
        {
            return RecordFeatureWithKind(featureName, FeatureRecordKind.Normal);
        }

        /// <summary>
        /// This method records the start of a feature usage.
        /// </summary>
        /// <param name="featureName">Feature name to record</param>
        /// <returns>An instance of the UsageReportFeature with only the feature start time set.</returns>
        public UsageReportFeature RecordFeatureStart(string featureName)
        {
            return RecordFeatureWithKind(featureName, FeatureRecordKind.Begin);
        }

        /// <summary>
        /// This method records the end of a feature usage.
        /// </summary>
        /// <param name="featureName">Feature name to record</param>
        /// <returns>A UsageReportFeature instance associated with the feature usage.
        /// Returns null if the feature end cannot be recorded.</returns>
        public UsageReportFeature RecordFeatureEnd(string featureName)
        {
            return RecordFeatureWithKind(featureName, FeatureRecordKind.End);
        }

        internal UsageReportFeature RecordFeatureWithKind(string name, FeatureRecordKind type)
        {
            UsageReportFeature ur = null;

            UpdateReportPeriod();

            DateTime now = DateTime.UtcNow;

            if (type == FeatureRecordKind.Normal)
            {
                ur = new UsageReportFeature(name, now, now);

                int index = Features.Add(ur);
            }
            else if (type == FeatureRecordKind.Begin)
            {
                ur = new UsageReportFeature(name, now, UsageReport.UnsetEndTime);

                int index = Features.Add(ur);
            }
            else
            {
                for (int i = Features.Count - 1; i >= 0; i--)
                {
                    UsageReportFeature crp = Features[i] as UsageReportFeature;

                    if (crp.EndTimeValue == UsageReport.UnsetEndTime)
                    {
                        if (crp.FeatureName == name)
                        {
                            crp.EndTimeValue = now;

                            ur = crp;

                            break;
                        }
                    }
                }
            }

            return ur;
        }

        /// <summary>
        /// Associated license used in the SendToService method.
        /// </summary>
        public CryptoLicense AssociatedLicense
        {
            set
            {
                AssociatedLicenseValue = value;

                if (AssociatedLicenseValue != null)
                    LicenseIdText = AssociatedLicenseValue.ID.ToString();
                else
                    LicenseIdText = string.Empty;
            }
            get { return AssociatedLicenseValue; }
        }

        /// <summary>
        /// Submits a previously saved file containing the usage report.
        /// </summary>
        /// <param name="filePath">Full path to the file containing the usage report.</param>
        /// <returns>True on a successful submission, otherwise false.</returns>
        public bool SendToServiceFromFile(string filePath)
        {
            using (FileStream fst = File.OpenRead(filePath))
            {
                return SendToServiceFromStream(fst);
            }
        }

        /// <summary>
        /// Submits the usage report contained in a stream to the license service.
        /// </summary>
        /// <param name="st">The stream containing the usage report.</param>
        /// <returns>True on a successful submission, otherwise false.</returns>
        public bool SendToServiceFromStream(Stream st)
        {
            byte[] buffer = new byte[st.Length];
            st.Position = 0;

            int total = 0, n;
            while (total < buffer.Length && (n = st.Read(buffer, total, buffer.Length - total)) > 0)
                total += n;

            if (total == buffer.Length)
                return SendBufferToService(buffer);

            return false;
        }

        /// <summary>
        /// Checks for usage report files in a folder and submits them to the license service if found.
        /// </summary>
        /// <param name="folderPath">Path to the folder containing usage report files.</param>
        /// <param name="reportFilesExtension">Extension of usage report files</param>
        /// <param name="totalSent">This parameter receives the total number of successfully submitted
        /// usage report files</param>
        /// <param name="totalFound">This parameter receives the total number of usage report files found</param>
        public void SendToServiceFromFolder(string folderPath, string reportFilesExtension, ref int totalSent, ref int totalFound)
        {
            totalSent = 0;
            totalFound = 0;

            if (!Directory.Exists(folderPath))
                return;

            string[] reportFiles = Directory.GetFiles(folderPath, StringTable.GetString(287) + reportFilesExtension);

            foreach (string reportFile in reportFiles)
            {
                totalFound++;
                if (SendToServiceFromFile(reportFile))
                {
                    totalSent++;
                    File.Delete(reportFile);
                }
            }
        }

        /// <summary>
        /// Submits the current usage report to the license service.
        /// </summary>
        /// <returns>True on a successful submission, false if the report could not be saved.
        /// Otherwise, an exception is thrown.</returns>
        /// <exception cref="System.InvalidOperationException">The AssociatedLicense property of the
        /// UsageReport instance does not contain a valid value.</exception>
        public bool SendToService()
        {
            if (AssociatedLicenseValue == null)
                throw new System.InvalidOperationException(StringTable.GetString(290));

            if (StringUtil.IsNullOrEmpty(AssociatedLicenseValue.LicenseServiceURL))
                throw new System.InvalidOperationException(StringTable.GetString(361));

            MemoryStream ms = new MemoryStream();
            if (Save(ms))
            {
                byte[] buffer = ms.ToArray();
                return SendBufferToService(buffer);
            }

            return false;
        }

        /// <summary>
        /// Submits a buffer containing the usage report to the license service.
        /// </summary>
        /// <param name="buffer">The buffer containing the usage report.</param>
        /// <returns>True on a successful submission. Otherwise, an exception is thrown.</returns>
        public bool SendToServiceFromBuffer(byte[] buffer)
        {
            return SendBufferToService(buffer);
        }

        internal bool SendBufferToService(byte[] buffer)
        {
            string us = Convert.ToBase64String(buffer);

            string[] names, vals;
            names = new string[] { StringTable.GetString(460), StringTable.GetString(479) };
            vals = new string[] { us, AssociatedLicenseValue.LicenseCodeText };

            string result = AssociatedLicenseValue.QueryWebService(StringTable.GetString(512), names, vals);
            int cnt = int.Parse(result);
            if (cnt != buffer.Length)
                throw new Exception(string.Format(StringTable.GetString(543),
                    buffer.Length, cnt));

            return true;
        }

        #endregion // Methods
    }
}
