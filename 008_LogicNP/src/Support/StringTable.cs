/*
 * Reads strings out of a byte table that is loaded once from an embedded resource of the executing
 * assembly. The static constructor finds the resource by a name stored Base64-encoded and reads
 * all of its bytes into StringData. GetString then takes a byte offset into that table, decodes
 * the length-prefixed UTF-16 text stored there and returns an interned string.
 */
using System;

namespace Support
{
    internal class StringTable
    {
        public StringTable()
        {
        }

        /// <summary>
        /// s is a byte offset, not an index: the top bits of the first byte select a 1, 2 or 4 byte
        /// big-endian length prefix, so 0x06 gives 6 bytes (three UTF-16 characters) and 0x81 0x00
        /// gives 256 bytes.
        /// </summary>
        internal static string GetString(int s)
        {
            int len = 0;

            if ((StringData[s] & 0x80) == 0)
            {
                len = (int)StringData[s];
                s++;
            }
            else if ((StringData[s] & 0x40) == 0)
            {
                len = (StringData[s] & 0x7f) << 8;
                len |= (int)StringData[s + 1];
                s += 2;
            }
            else
            {
                len = (StringData[s] & 0x3f) << 24;
                len |= (int)StringData[s + 1] << 16;
                len |= (int)StringData[s + 2] << 8;
                len |= (int)StringData[s + 3];
                s += 4;
            }

            // A zero length returns the empty string without decoding anything.
            if (len < 1)
            {
                return (string.Empty);
            }

            string res = System.Text.Encoding.Unicode.GetString(StringData, s, len);
            return (string.Intern(res));
        }

        internal static byte[] StringData;
        static StringTable()
        {
            if (StringData == null)
            {
                string resName = "TG9naWNOUC5DcnlwdG9MaWNlbnNpbmcuV1BMb2dpY05QLkNyeXB0b0xpY2Vuc2luZy5XUA==";
                byte[] resBytes = Convert.FromBase64String(resName);
                resName = System.Text.Encoding.UTF8.GetString(resBytes, 0, resBytes.Length);
                System.IO.Stream st = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);
                StringData = StreamUtil.ReadAllBytes(st);
            }
        }
    }
}
