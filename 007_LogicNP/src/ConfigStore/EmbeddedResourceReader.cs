/*
 * Loads a manifest resource from the executing assembly once, in the static constructor, passes it
 * through StreamDecoder.DecodeStream, and keeps the bytes in payload. ReadString then extracts
 * length-prefixed UTF-16 strings from that buffer by offset.
 */
namespace ConfigStore
{
    internal class EmbeddedResourceReader
    {
        internal static byte[] payload;
        static EmbeddedResourceReader()
        {
            if (payload == null)
            {
                // The resource name is stored as Base64 and turned into UTF-8 text before the
                // lookup.
                string resourceName = "TG9naWNOUC5DcnlwdG9MaWNlbnNpbmcuU0wk";
                byte[] nameBytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                payload = StreamDecoder.DecodeStream(97, stream);
            }
        }
        /// <summary>
        /// The prefix is 1, 2 or 4 big-endian bytes, chosen by the top bits of the first byte, and
        /// counts bytes rather than characters. For example, 0x81 0x02 takes the two-byte branch,
        /// giving (0x01 &lt;&lt; 8) | 0x02 = 258 bytes, which decode as 129 UTF-16 little-endian
        /// characters.
        /// </summary>
        internal static string ReadString(int offset)
        {
            int length = 0;
            if ((payload[offset] & 0x80) == 0)
            {
                length = payload[offset];
                offset++;
            }
            else if ((payload[offset] & 0x40) == 0)
            {
                length = (payload[offset] & ~0x80) << 8;
                length |= payload[offset + 1];
                offset += 2;
            }
            else
            {
                length = (payload[offset] & ~0xC0) << 24;
                length |= payload[offset + 1] << 16;
                length |= payload[offset + 2] << 8;
                length |= payload[offset + 3];
                offset += 4;
            }
            // A zero-length entry returns an empty string without touching the bytes after the
            // prefix.
            if (length < 1)
            {
                return string.Empty;
            }
            string text = System.Text.Encoding.Unicode.GetString(
                        payload,
                        offset,
                        length);
            return text;
        }
    }
}
