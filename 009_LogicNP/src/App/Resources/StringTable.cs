/*
 * Loads one embedded resource into a shared byte array and reads length-prefixed UTF-16 strings
 * from it by offset. The static constructor fetches and decodes the resource through
 * ResourceDecoder before ReadString can index Data.
 */
namespace App.Resources {
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Text;
    
    
    internal class StringTable {
        
        internal static byte[] Data;
        
        static StringTable() {
            if ((StringTable.Data == null)) {
                // Decoding this Base64 literal as UTF-8 gives the manifest resource name.
                string val = "TG9naWNOUC5DcnlwdG9MaWNlbnNpbmcuWEJMb2dpY05QLkNyeXB0b0xpY2Vuc2luZy5YQg==";
                byte[] refres;
                refres = Convert.FromBase64String(val);
                val = Encoding.UTF8.GetString(refres, 0, refres.Length);
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(val);
                StringTable.Data = ResourceDecoder.DecodeResource(stream);
            }
        }
        
        internal static string ReadString(int a) {
            int b = 0;
            // Top bit clear: a one-byte length up to 127.
            if (((StringTable.Data[a] & 128) 
                        == 0)) {
                b = StringTable.Data[a];
                a = (a + 1);
            }
            else {
                if (((StringTable.Data[a] & 64) 
                            == 0)) {
                    // Top bits 10: drop the top bit and join two bytes, so 0x81 0x04 gives 260.
                    b = (((StringTable.Data[a] & -129) << 8) 
                                | StringTable.Data[(a + 1)]);
                    a = (a + 2);
                }
                else {
                    // Top bits 11: clear both top bits and join four bytes.
                    b = ((((StringTable.Data[a] & -193) << 24) 
                                | ((StringTable.Data[(a + 1)] << 16) 
                                | (StringTable.Data[(a + 2)] << 8))) 
                                | StringTable.Data[(a + 3)]);
                    a = (a + 4);
                }
            }
            if ((b < 1)) {
                return string.Empty;
            }
            string val;
            // The length b counts bytes, so b bytes hold b/2 UTF-16 characters; interning shares
            // equal strings.
            val = Encoding.Unicode.GetString(StringTable.Data, a, b);
            val = string.Intern(val);
            return val;
        }
    }
}
