/*
 * Keeps a most-recent-first list of item strings with history and menu flags, saves them to and
 * loads them from an XML settings file under the user's application-data folder, and gathers
 * Base64 machine codes read from a text file. The names of the folder, file, elements and
 * attributes all come from StringLookup by number. AddRecent and TrackFile change the list in
 * memory only, so SaveSettings must run for changes to reach disk, and LoadSettings reads them
 * back into the fields. Both file methods swallow every exception, so a missing or unreadable file
 * leaves the fields as they were.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Collections.Generic;
using System.IO.IsolatedStorage;

namespace App
{
    internal class RecentItemStore
    {
        /// <summary>
        /// The lookup runs on every property read, and nothing is cached here.
        /// </summary>
        private static string AppName { get { return StringLookup.GetString(1241); } }
        private static string NameofSettingsFile { get { return StringLookup.GetString(120034); } }
        private static string FileNodeName { get { return StringLookup.GetString(211); } }
        private static string SettingsNodePath { get { return StringLookup.GetString(120083); } }
        private static string SettingsNodeName { get { return StringLookup.GetString(120235); } }
        private static string CollectionNodePath { get { return StringLookup.GetString(120187); } }
        private static string CollectionNodeName { get { return StringLookup.GetString(120260); } }
        private static string Attribute_TrackHistory { get { return StringLookup.GetString(69247); } }
        private static string Attribute_ShowInMenu { get { return StringLookup.GetString(120142); } }
        private static string Attribute_MaxEntries { get { return StringLookup.GetString(120228); } }
        private static string Attribute_EntryPrefix { get { return StringLookup.GetString(47674); } }

        /// <summary>
        /// These defaults stay in effect until LoadSettings finds values. MaxEntries bounds both
        /// the trimming in AddRecent and how many numbered attributes LoadSettings reads.
        /// </summary>
        internal bool TrackHistory = true;
        internal System.Collections.Generic.List<String> RecentEntries = new List<string>();
        internal int MaxEntries = 20;
        internal bool ShowInMenu = true;

        public RecentItemStore()
        {
        }

        internal bool AddRecent(string newValue)
        {
            //Returns true if newValue was already in RecentEntries

            if (string.IsNullOrEmpty(newValue)) { return false; }

            bool keyExisted = false;
            int keyExistedIndex = RecentIndexOf(newValue);
            if (keyExistedIndex >= 0)
            {
                keyExisted = true;
                // Removing before inserting keeps a single copy, and the kept spelling becomes the
                // new value's casing.
                RecentEntries.RemoveAt(keyExistedIndex);
            }

            // For example, with MaxEntries 3 and entries [b, a, c], adding "A" matches "a" at
            // index 1, giving [A, b, c] and returning true. Adding "d" instead gives [d, b, a, c],
            // which the trim below cuts to [d, b, a].
            RecentEntries.Insert(0, newValue);

            if (RecentEntries.Count > MaxEntries)
            {
                // Everything from index MaxEntries onward is dropped, so the oldest entries go
                // first.
                RecentEntries.RemoveRange(MaxEntries, RecentEntries.Count - MaxEntries);
            }

            return keyExisted;
        }

        int RecentIndexOf(string item)
        {
            for (int i = 0; i < RecentEntries.Count; i++)
            {
                // The ignoreCase overload makes the match case-insensitive.
                if (string.Compare(item, RecentEntries[i], true) == 0)
                { return i; }
            }
            return -1;
        }

        internal void LoadSettings()
        {
            try
            {
                string pathDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName);
                string pathFile = Path.Combine(pathDir, NameofSettingsFile);
                XmlDocument file = new XmlDocument();
                // With no resolver, Load does not fetch external resources such as DTDs.
                file.XmlResolver = null;
                file.Load(pathFile);

                XmlNode node = file.SelectSingleNode(SettingsNodePath);
                if (node != null)
                {
                    TrackHistory = Helpers.SettingsLoad(node, Attribute_TrackHistory, TrackHistory);
                    ShowInMenu = Helpers.SettingsLoad(node, Attribute_ShowInMenu, ShowInMenu);
                }
                node = file.SelectSingleNode(CollectionNodePath);
                if (node != null)
                {
                    MaxEntries = Helpers.SettingsLoad(node, Attribute_MaxEntries, MaxEntries);
                    // Entry attributes are numbered from 1 (prefix+"1", prefix+"2", …) up to the
                    // loaded MaxEntries. A missing number is skipped, so later entries move up and
                    // close the gap.
                    for (int i = 0; i < MaxEntries; i++)
                    {
                        // The cast types the null default as string, and a null result is not
                        // added.
                        string key = Helpers.SettingsLoad(node, Attribute_EntryPrefix + (i + 1).ToString(), (string)null);
                        if (key != null)
                        { RecentEntries.Add(key); }
                    }
                }
            }
            catch
            {
            }
        }

        internal void SaveSettings()
        {
            try
            {
                XmlDocument file = new XmlDocument();
                // The document is rebuilt on each save: one root that holds the settings element
                // and the collection element.
                XmlNode rootNode = file.CreateElement(FileNodeName);
                file.AppendChild(rootNode);

                XmlNode settingsNode = file.CreateElement(SettingsNodeName);
                Helpers.SettingsSave(settingsNode, Attribute_TrackHistory, TrackHistory);
                Helpers.SettingsSave(settingsNode, Attribute_ShowInMenu, ShowInMenu);
                rootNode.AppendChild(settingsNode);

                XmlNode settingsNodeCollection = file.CreateElement(CollectionNodeName);
                // FirstChild is rootNode here, since it is the only child of the document.
                file.FirstChild.AppendChild(settingsNodeCollection);
                Helpers.SettingsSave(settingsNodeCollection, Attribute_MaxEntries, MaxEntries);
                // The numbering matches LoadSettings: entry i is written under prefix + (i+1).
                for (int i = 0; i < RecentEntries.Count; i++)
                {
                    Helpers.SettingsSave(settingsNodeCollection, Attribute_EntryPrefix + (i + 1).ToString(), RecentEntries[i]);
                }

                string pathDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName);
                // The folder is created first so that the first save on a machine has somewhere to
                // write.
                if (!Directory.Exists(pathDir))
                {
                    Directory.CreateDirectory(pathDir);
                }

                string pathFile = Path.Combine(pathDir, NameofSettingsFile);
                file.Save(pathFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The machine codes of the registered machines, which ImportForm lists.
        /// </summary>
        internal List<string> MachineCodes = new List<string>();

        /// <summary>
        /// Shows each key's number after its name in the main window's list.
        /// </summary>
        internal bool ShowIndices;

        /// <summary>
        /// Adds the project file to the recent entries while history is tracked; true when it was
        /// there already.
        /// </summary>
        internal bool TrackFile(string path)
        {
            // When TrackHistory is false, AddRecent never runs, and false comes back with the list
            // untouched.
            return TrackHistory && AddRecent(path);
        }

        /// <summary>
        /// Adds each line of the file that is a machine code (Base64) and not listed yet to
        /// MachineCodes; blank lines are skipped. Returns the number of lines refused.
        /// </summary>
        internal int ImportMachineCodes(string file)
        {
            int refused = 0;
            // Errors from reading the file, such as a missing path, are not caught here and reach
            // the caller.
            foreach (string line in File.ReadAllLines(file))
            {
                string code = line.Trim();
                if (code.Length == 0)
                    continue;
                try
                {
                    // Invalid Base64, such as "abc" whose length is not a multiple of four, throws
                    // FormatException. A code that decodes to zero bytes is thrown as the same
                    // exception, so both cases count as refused. "QUJD" decodes to three bytes and
                    // is kept.
                    if (Convert.FromBase64String(code).Length == 0)
                        throw new FormatException();
                }
                catch (FormatException)
                {
                    refused++;
                    continue;
                }
                // Contains is case-sensitive, unlike RecentIndexOf, so two codes that differ only
                // in case are both kept. A repeat within the file is added once.
                if (!MachineCodes.Contains(code))
                    MachineCodes.Add(code);
            }
            return refused;
        }

        internal event ChangedHandler Changed;

        internal event RefreshedHandler Refreshed;
    }

    internal delegate void ChangedHandler(object sender, EventArgs e);

    internal delegate void RefreshedHandler(object sender, EventArgs e);
}
