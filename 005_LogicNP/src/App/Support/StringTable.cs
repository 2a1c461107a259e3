/*
 * Loads a compressed string table from an embedded resource once, in the static constructor, and
 * serves strings from it by byte offset. GetString reads a length prefix through GetLen, which
 * moves the offset past the prefix, then decodes that many bytes as UTF-16 and interns the result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace App.Support
{
    internal class StringTable
    {

        internal static readonly byte[] StringData;

        static StringTable()
        {
            if (StringData == null)
            {
                string resourceName = "TG9naWNOUC5DcnlwdG9MaWNlbnNpbmcuQ0ZMb2dpY05QLkNyeXB0b0xpY2Vuc2luZy5DRg==";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                StringData = Decompressor.Decompress(st);
            }
        }

        internal static string GetString(int position)
        {
            int length = GetLen(ref position);
            // The length counts bytes, not characters; a zero length returns the empty string
            // without decoding.
            if (length < 1) return string.Empty;
            string ret = Encoding.Unicode.GetString(StringData, position, length);
            return string.Intern(ret);
        }

        private static int GetLen(ref int position)
        {
            int first = StringData[position];

            // A clear top bit gives a one-byte length of 0 to 127; top bits 10 give a 14-bit
            // length over two bytes, as 0x81 0x02 giving 258; top bits 11 give a 30-bit big-endian
            // length over four bytes.
            if ((first & 0x80) == 0)
            {
                position += 1;
                return first;
            }

            if ((first & 0x40) == 0)
            {
                int shortLength = ((first & 0x7F) << 8) | StringData[position + 1];
                position += 2;
                return shortLength;
            }

            int longLength = ((first & 0x3F) << 24)
                | (StringData[position + 1] << 16)
                | (StringData[position + 2] << 8)
                | StringData[position + 3];
            position += 4;
            return longLength;
        }
    }
}
