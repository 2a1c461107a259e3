/*
 * Builds the byte form of a list of strings in a MemoryStream, writing each string as UTF-8 text
 * followed by LicenseUtilities.PlainMarker. CustomInfoStore writes keys and values through
 * WriteString and takes the result from GetBytes, which returns null when nothing was written.
 */
using System;
using System.Text;
using System.IO;

namespace Licensing
{
        internal class StringRecordWriter
        {
            internal MemoryStream Stream; // where data is put
            internal byte[] CachedBytes; // byte array matching data in Stream
            internal byte[] ScratchBuffer = new byte[200]; // temp buffer

            internal StringRecordWriter()
            {
                Stream = new MemoryStream();
            }

            private static byte[] SeparatorBytes = Encoding.UTF8.GetBytes(LicenseUtilities.PlainMarker);
            private static byte[] EmptyMarkerBytes = Encoding.UTF8.GetBytes("!");

            internal void WriteString(string data)
            {
                // A null is written as a bare separator, so the reader sees an empty span and
                // restores null.
                if (data == null)
                    Stream.Write(SeparatorBytes, 0, SeparatorBytes.Length);
                else if (data.Length == 0)
                {
                    // An empty string becomes '!' followed by the separator, and SplitEntries
                    // turns that back into string.Empty.
                    Stream.Write(EmptyMarkerBytes, 0, EmptyMarkerBytes.Length);
                    Stream.Write(SeparatorBytes, 0, SeparatorBytes.Length);
                }
                else
                {
                    // special case for an empty item string coded as "!"
                    if (data.Length == 1)
                    {
                        // A real '!' is written as '~!' so that it is not read back as an empty
                        // string.
                        if (data == "!") // single '!' means real '!'
                            data = "~!";
                    }

                    data = LicenseUtilities.EscapeMarker(data);
                    var len = Encoding.UTF8.GetByteCount(data);
                    // The buffer grows to the larger of the needed length and double its current
                    // size: from 200, a 300-byte string gives 400 and a 500-byte string gives 500.
                    if (len > ScratchBuffer.Length)
                        ScratchBuffer = new byte[Math.Max(len, ScratchBuffer.Length * 2)];

                    var totalBytes = Encoding.UTF8.GetBytes(data, 0, data.Length, ScratchBuffer, 0);
                    // write data string
                    Stream.Write(ScratchBuffer, 0, totalBytes);
                    // write separator
                    Stream.Write(SeparatorBytes, 0, SeparatorBytes.Length);
                }
            }

            internal byte[] GetBytes()
            {
                // Once cached, the same array is returned without reading Stream again; SetBytes
                // can replace it.
                if (CachedBytes != null)
                    return CachedBytes;

                // A position of 0 means nothing was written, and CustomInfoStore saves an empty
                // array in that case.
                if (Stream.Position == 0)
                    return null; // empty

                CachedBytes = Stream.ToArray();
                return CachedBytes;
            }

            internal void SetBytes(byte[] data)
            {
                CachedBytes = data;
            }
        }
}
