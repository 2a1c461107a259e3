/*
 * Returns the bytes of a stream that follow its first byte, which is a flag byte, and inverts each
 * returned byte when bit 0x20 of the flag is set.
 */
namespace App.Resources {
    using System.IO;
    using System.IO.Compression;
    
    
    internal class ResourceDecoder {
        
        internal static byte[] DecodeResource(Stream a) {
            byte j = ((byte)(a.ReadByte()));
            byte[] val = new byte[(a.Length - 1)];
            int ret = a.Read(val, 0, val.Length);
            // Example: with the flag set, a stored 0x0F becomes 0xF0.
            if (((j & 32) 
                        != 0)) {
                for (int i = 0; (i < val.Length); i = (i + 1)) {
                    val[i] = ((byte)(~(val[i])));
                }
            }
            return val;
        }
    }
}
