/*
 * Skips three header bytes, takes the fourth as a flag byte, reads the rest of the stream into an
 * array, and inverts every data byte when one flag bit calls for it.
 */
namespace ConfigStore
{
    internal class StreamDecoder
    {
        internal static byte[] DecodeStream(long key, object source)
        {
            System.IO.Stream stream = source as System.IO.Stream;

            for (int i = 1; i < 4; i++)
            {
                stream.ReadByte();
            }

            // The flag byte is complemented, so the 0x20 test below passes when that bit is clear
            // in the stream.
            ushort flags = (ushort)stream.ReadByte();
            flags = (ushort)~flags;

            // Sizing from Length and Position requires a stream that supports seeking.
            byte[] data = new byte[stream.Length - stream.Position];
            int read = stream.Read(data, 0, data.Length);

            if ((flags & 0x20) != 0)
            {
                for (int j = 0; j < data.Length; j++)
                {
                    data[j] = (byte)~data[j];
                }
            }

            return data;
        }
    }
}
