using System;
using System.Text;
using System.Text.RegularExpressions;

namespace LogicNP.CryptoLicensing
{
    // Text and byte helpers of the license codes, serials and service requests.
    internal static class Base64Codec
    {
        private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

        internal static bool IsNullOrEmpty(string s)
        {
            return s == null || s.Length == 0;
        }

        internal static bool IsNullOrEmpty(byte[] b)
        {
            return b == null || b.Length == 0;
        }

        internal static bool BytesEqual(byte[] a, int aOffset, byte[] b, int bOffset, int count)
        {
            if (a == null || b == null || a.Length < aOffset + count || b.Length < bOffset + count)
                return false;
            for (int i = 0; i < count; i++)
                if (a[aOffset + i] != b[bOffset + i])
                    return false;
            return true;
        }

        // A license code as typed or stored: the whitespace and line breaks are not part of it.
        internal static string FromString(string code)
        {
            return code == null ? null : Regex.Replace(code, @"\s", string.Empty);
        }

        // A name made from a text, such as the storage file of a license code: its hash as a GUID.
        internal static string Encode(string text)
        {
            byte[] hash = HashProvider.ComputeHash(Encoding.UTF8.GetBytes(text), 0x8003u);
            return new Guid(hash).ToString("B");
        }

        // An allowed domain such as "*.example.com" as a pattern: '*' stands for any text.
        internal static string EscapeDomain(string domain)
        {
            return Regex.Escape(domain).Replace(@"\*", ".*");
        }

        internal static string AppendMethodToUrl(string url, string methodName)
        {
            return url.TrimEnd('/') + "/" + methodName;
        }

        internal static string BuildPostData(string[] names, string[] values)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < names.Length; i++)
            {
                if (i > 0)
                    sb.Append('&');
                sb.Append(Uri.EscapeDataString(names[i])).Append('=').Append(Uri.EscapeDataString(values[i] ?? string.Empty));
            }
            return sb.ToString();
        }

        // String.Replace refuses an empty text to remove: an empty one removes nothing.
        internal static string RemoveAll(string s, string part)
        {
            return part.Length == 0 ? s : s.Replace(part, string.Empty);
        }

        internal static string[] SplitString(string s, string[] separators)
        {
            return s.Split(separators, StringSplitOptions.None);
        }

        internal static byte[] ConcatByteArrays(byte[][] arrays)
        {
            int length = 0;
            foreach (byte[] a in arrays)
                length += a.Length;
            byte[] result = new byte[length];
            int pos = 0;
            foreach (byte[] a in arrays)
            {
                a.CopyTo(result, pos);
                pos += a.Length;
            }
            return result;
        }

        internal static void SplitByteArray(byte[] data, out byte[] first, out byte[] rest, int firstLength)
        {
            first = new byte[firstLength];
            rest = new byte[data.Length - firstLength];
            Array.Copy(data, 0, first, 0, firstLength);
            Array.Copy(data, firstLength, rest, 0, rest.Length);
        }

        // Its own inverse: scrambling twice gives the bytes back.
        internal static void ScrambleBytes(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] ^= (byte)(0xA5 ^ (i & 0xFF));
        }

        internal static string BytesToBase32(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            int buffer = 0, bits = 0;
            foreach (byte b in data)
            {
                buffer = (buffer << 8) | b;
                bits += 8;
                while (bits >= 5)
                {
                    sb.Append(Base32Alphabet[(buffer >> (bits - 5)) & 31]);
                    bits -= 5;
                }
            }
            if (bits > 0)
                sb.Append(Base32Alphabet[(buffer << (5 - bits)) & 31]);
            return sb.ToString();
        }

        // Null when the text holds a character outside the alphabet.
        internal static byte[] Base32ToBytes(string s)
        {
            byte[] result = new byte[s.Length * 5 / 8];
            int buffer = 0, bits = 0, pos = 0;
            foreach (char c in s.ToUpperInvariant())
            {
                int v = Base32Alphabet.IndexOf(c);
                if (v < 0)
                    return null;
                buffer = (buffer << 5) | v;
                bits += 5;
                if (bits >= 8)
                {
                    result[pos++] = (byte)(buffer >> (bits - 8));
                    bits -= 8;
                }
            }
            return result;
        }
    }
}
