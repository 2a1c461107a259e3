/*
 * Keeps a dictionary of custom string values and stores it through the CryptoLicense's custom-info
 * storage. EnsureLoaded loads the stored bytes once per instance and splits them into alternating
 * key and value items. Save, Commit and Persist each write the whole dictionary back through
 * StringRecordWriter. The loaded flag is shared by LoadIfNeeded and LoadInfo, so the lazy load
 * runs only once unless LoadInfo is called directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LogicNP.CryptoLicensing;

namespace Licensing
{
        internal class CustomInfoStore
        {
            internal CryptoLicense License;
            private bool loaded;

            public CustomInfoStore(CryptoLicense license)
            {
                License = license;
            }

            private void LoadIfNeeded()
            {
                if (!loaded)
                {
                    LoadInfo();
                    loaded = true;
                }
            }

            /// <summary>
            /// Holds keys and values as last loaded or set; a null value is written as an empty
            /// span between separators and comes back as null.
            /// </summary>
            internal Dictionary<string, string> CustomInfo = new Dictionary<string,string>();

            public void Save()
            {
                SaveInfo();
            }

            internal virtual bool SaveInfo()
            {
                var data = Serialize();
                // An empty dictionary makes the writer return null, so an empty array is stored in
                // its place, and LoadInfo later skips it.
                if (data == null)
                    data = new byte[0];

                if (data != null)
                    License.SaveCustomInfo(data);

                return false;
            }

            internal virtual void LoadInfo()
            {
                // The flag is set before reading, so it stays set even if the read throws; null or
                // empty data leaves CustomInfo as it is.
                loaded = true;
                byte[] data = License.LoadCustomInfo();
                if (data != null && data.Length > 0)
                    Deserialize(data);
            }

            internal void Commit()
            {
                SaveInfo();
            }

            internal void EnsureLoaded()
            {
                LoadIfNeeded();
            }

            internal void Persist() // save custom info
            {
                SaveInfo();
            }
            
            private byte[] Serialize()
            {
                var writer = new StringRecordWriter();

                // Each pair is written as key then value, which is the order Deserialize relies on
                // when it reads items two at a time.
                foreach (var key in CustomInfo.Keys)
                {
                    writer.WriteString(key.ToString());
                    var value = CustomInfo[key];
                    writer.WriteString(value == null ? null : value.ToString());
                }

                return writer.GetBytes();
            }

            private void Deserialize(byte[] data)
            {
                // Clearing first means the stored entries replace, rather than merge with,
                // whatever the dictionary already holds.
                CustomInfo.Clear();
                if (data != null)
                {
                    var items = SplitEntries(Encoding.UTF8.GetString(data, 0, data.Length));
                    // Even positions are keys and the following odd positions are their values; if
                    // a key repeats, the later value wins.
                    for (var i = 0; i < items.Count; i += 2)
                        CustomInfo[items[i]] = items[i + 1];
                }
            }

            internal static List<string> SplitEntries(string data) // decoding
            {
                var items = new List<string>();

                if (data == null || data.Length == 0)
                    return items;

                var i = 0;
                var startIndex = i;

                while (i < data.Length)
                {
                    // Finds the next backtick separator from the scan position, while startIndex
                    // still marks where the current item began.
                    var j = data.IndexOf('`', i);
                    if (j == -1) // last item
                    {
                        // Text after the last separator is unescaped and added as the final item;
                        // text that ends with a separator adds nothing more.
                        var item = data.Substring(i, data.Length - i);
                        item = LicenseUtilities.UnescapeMarker(item);
                        items.Add(item);
                        break;
                    }

                    // check if it is an escape
                    if (j > 0)
                    {
                        // A backtick preceded by '~' is escaped: the scan moves past it but
                        // startIndex stays put, so the backtick remains inside the current item.
                        if (data[j - 1] == '~')
                        {
                            i = j + 1;
                            continue;
                        }
                    }

                    // Two separators in a row, or one at the very start, give a null item; for
                    // example "``" yields two nulls and nothing else.
                    if (j == startIndex) // empty item
                    {
                        items.Add(null);
                    }
                    else
                    {
                        var item = data.Substring(startIndex, j - startIndex);
                        item = LicenseUtilities.UnescapeMarker(item);
                        // '!' is how StringRecordWriter marks an empty string, and '~!' stands for
                        // a literal '!'.
                        if (item == "!")
                            item = string.Empty;
                        else if (item == "~!") // handle escape for '!'
                            item = "!";
                        items.Add(item);
                    }

                    i = j + 1;
                    startIndex = i;
                }

                return items;
            }
        }
}
