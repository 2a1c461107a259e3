/*
 * Rebuilds a license object from a flag-driven binary layout and can turn it back into a compact
 * run-time license code. LoadFromBytes reads a 32-bit flags word first. Each later field is read
 * only when its bit is set; otherwise it gets a default. Because of this, fields sit in a fixed
 * order and are read with one running offset. A second flags byte, read near the end, gates a last
 * group of fields. ExplicitRunTimeLicenseCode and GetRunTimeLicenseCode share the flags field
 * ca11cfb5d29306c411d62f8c6e629f8ae with the loader: the setter sets or clears one bit, and the
 * generator narrows the flags for one serialization and then restores them.
 */
namespace LogicNP.CryptoLicensing {
    using System;
    using System.Text;
    using System.Net.Mail;
    using System.Xml.Serialization;
    using System.IO;
    using System.Windows.Forms;
    using System.Runtime;
    using System.Reflection;
    using System.Security.Cryptography;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public partial class CryptoLicense {
        /// <summary>
        /// Walks data once, moving index forward. The order of the blocks below is the wire order
        /// and must match the bytes' producer: a skipped, extra or reordered read shifts every
        /// later field. Numbers are read with BitConverter, so they use the machine's byte order.
        /// If a flagged field runs past the end of data, BitConverter, Buffer.BlockCopy or Encoding
        /// throws, and the fields assigned before that point keep their new values.
        /// </summary>
        internal void LoadFromBytes(byte[] data) {
            int index = 0;
            // Every flag test below reads this word, so it must be assigned first. For example, if
            // only the bit tested next is set, bytes 4 to 7 hold the features value and index
            // becomes 8.
            ca11cfb5d29306c411d62f8c6e629f8ae = (A.cde654b2afc649710d8014310de703b03)BitConverter.ToUInt32(data, index);
            index += 4;
            // This default applies when the features bit is clear. It can still be replaced
            // further down by a value derived from the byte block read near the end.
            cf01ac383fd4b8f53e4d3add8d02c4d8b = LicenseFeatures.DoesNotMatter;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cfed8e25ec6612fe86f7ef260c8d337de) != 0) {
                cf01ac383fd4b8f53e4d3add8d02c4d8b = (LicenseFeatures)BitConverter.ToUInt32(data, index);
                index += 4;
            }
            // Dates are stored as 8-byte Windows file times and converted with
            // DateTime.FromFileTime, which returns local time. An absent value here defaults to
            // MinValue, and the next date defaults to MaxValue.
            c717f67df2fe30e8a6a7fe3d18ab11261 = DateTime.MinValue;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c9809e9a35f968fe7ad875bcef69e2b37) != 0) {
                long fileTime = BitConverter.ToInt64(data, index);
                c717f67df2fe30e8a6a7fe3d18ab11261 = DateTime.FromFileTime(fileTime);
                index += 8;
            }
            cf420cf517279f4fb0501287b60ba07c0 = DateTime.MaxValue;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.ce0c6d89937fdbb9a935940204b318583) != 0) {
                long fileTime = BitConverter.ToInt64(data, index);
                cf420cf517279f4fb0501287b60ba07c0 = DateTime.FromFileTime(fileTime);
                index += 8;
            }
            c10c77d9dd46371545bb85db4dd249489 = null;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c6e4a6a89b63abbb281498d7bbe3b808e) != 0) {
                // This is a length-prefixed block: a signed 16-bit count followed by that many raw
                // bytes. For example, a count of 16 read at offset 20 copies bytes 22 to 37 and
                // leaves index at 38.
                short dataSize = BitConverter.ToInt16(data, index);
                index += 2;
                c10c77d9dd46371545bb85db4dd249489 = new byte[dataSize];
                Buffer.BlockCopy(data, index, c10c77d9dd46371545bb85db4dd249489, 0, dataSize);
                index += (int)dataSize;
            }
            // 32767 is short.MaxValue. It is the default for each of the following 16-bit values
            // when its bit is clear.
            c2363c5c88d29da4d6657a7751ba15fa3 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c61e4a03f95aa12aa1e51ce4740371957) != 0) {
                c2363c5c88d29da4d6657a7751ba15fa3 = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            cc481686b81d156e6a52a86e46f0a7e45 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c7f08f7a1f7e4dc87c4a7511c511b0d4a) != 0) {
                cc481686b81d156e6a52a86e46f0a7e45 = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            c8918717dc3553575a6863fbc7b88435a = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c766951a47a12b9f3e2f8476c98d0150d) != 0) {
                c8918717dc3553575a6863fbc7b88435a = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            ce12f37fc0960ed064484097b9d6e63f3 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.caac8c40f827bbc5804e49da3be8a310a) != 0) {
                ce12f37fc0960ed064484097b9d6e63f3 = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            c9239c17aa611df5351be7224a34076b0 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c232f0a1335dc175fd053814f38066c49) != 0) {
                // Unlike its neighbours, this value is stored as one byte. It advances index by 1
                // and can only hold 0 to 255, even though the field is a short.
                c9239c17aa611df5351be7224a34076b0 = (short)data[index];
                index++;
            }
            ce5339d9f9ddd668d6296764b7704d54c = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cd6d626e05e9a507a345937d826b5e1db) != 0) {
                ce5339d9f9ddd668d6296764b7704d54c = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            c3252afdf2d8742fdda317cbb2eee5614 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.ca8a003a68e8bf702695e9b5fe8fc1394) != 0) {
                c3252afdf2d8742fdda317cbb2eee5614 = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            cfdb46a4c99bb6441319914adb1a13f16 = 32767;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cf6486bda538da6dd60a2cfeebe6376bd) != 0) {
                cfdb46a4c99bb6441319914adb1a13f16 = (short)BitConverter.ToInt16(data, index);
                index += 2;
            }
            c23cce0108df0a635a85fb8bd053d0f52 = String.Empty;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c3c227e734031509fc492089bd98b81aa) != 0) {
                // This string has an unsigned 16-bit length prefix. A zero length consumes only
                // the two prefix bytes and leaves the field at String.Empty.
                ushort length = BitConverter.ToUInt16(data, index);
                index += 2;
                if (length > 0) {
                    c23cce0108df0a635a85fb8bd053d0f52 = Encoding.UTF8.GetString(data, index, length);
                    index += length;
                }
            }
            caa170f62b3a7e711fa97a87755f91df8 = null;
            // This block is read only when its own bit is set and the run-time-code bit is clear.
            // Its length is not stored in data: the result of c5607c8c3ad6e70f1cbf86d5045aae50c
            // for cbe088cd73cc627302403734e5ed36d09, divided by 8, gives the byte count. For
            // example, a result of 64 reads 8 bytes.
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c23288e37acc4ee8150d779517b1fa6d2) != 0 && (ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c4e2d45f7826774dedebe8415322aba1d) == 0) {
                int dataLength = A.c33bc27a792bba5c5c7b968c8e42ed7bd.c5607c8c3ad6e70f1cbf86d5045aae50c(cbe088cd73cc627302403734e5ed36d09);
                caa170f62b3a7e711fa97a87755f91df8 = new byte[dataLength / 8];
                Buffer.BlockCopy(data, index, caa170f62b3a7e711fa97a87755f91df8, 0, dataLength / 8);
                index += dataLength / 8;
            }
            c86401ae4deab02bda4a80dd2f56233c5 = null;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c95cd7583aeb8a839293c74503887eb40) != 0) {
                c86401ae4deab02bda4a80dd2f56233c5 = new AssemblyName();
                // This block is read through a BinaryReader over the rest of data. Its name string
                // therefore uses BinaryReader's 7-bit-encoded length prefix instead of the 16-bit
                // prefixes used elsewhere in the method.
                MemoryStream memoryStream = new MemoryStream(data, index, data.Length - index, false);
                BinaryReader rdr = new BinaryReader(memoryStream, Encoding.UTF8);
                // A nested flags byte, kept in ccdb18df380d1cafaafb8657981b717e2, decides which of
                // the name, the four version parts and the 8-byte public key token follow, in that
                // order.
                ccdb18df380d1cafaafb8657981b717e2 = (A.c8f76ce70c83fdf5c5a1bf8e235580f8a)rdr.ReadByte();
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.c38792a1c2ef5e8bb66f2dda517b93d7a) != 0) {
                    c86401ae4deab02bda4a80dd2f56233c5.Name = rdr.ReadString();
                }
                // A missing version part stays at Int32.MaxValue rather than -1, which the
                // four-argument Version constructor would reject. For example, if only major 2 is
                // stored, the version becomes 2.2147483647.2147483647.2147483647.
                int major = Int32.MaxValue;
                int minor = Int32.MaxValue;
                int build = Int32.MaxValue;
                int revision = Int32.MaxValue;
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.c9837a3b71e0f14d0c29b05970fad0710) != 0) {
                    major = rdr.ReadInt32();
                }
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.ce5af034a7066a0f3fa162a3e660a1ae6) != 0) {
                    minor = rdr.ReadInt32();
                }
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.c9a3760cd70fe8745780417cf6793c7b7) != 0) {
                    build = rdr.ReadInt32();
                }
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.c63dfc776b85f35387b6fb629c127c9d7) != 0) {
                    revision = rdr.ReadInt32();
                }
                // Version is assigned even when the nested flags hold no version bits, so the
                // result is then Int32.MaxValue in all four parts.
                c86401ae4deab02bda4a80dd2f56233c5.Version = new Version(major, minor, build, revision);
                if ((ccdb18df380d1cafaafb8657981b717e2 & A.c8f76ce70c83fdf5c5a1bf8e235580f8a.c8c12e3c3a3bc42d90ec7f705969234a1) != 0) {
                    byte[] objKeyToken = rdr.ReadBytes(8);
                    if (objKeyToken != null) {
                        c86401ae4deab02bda4a80dd2f56233c5.SetPublicKeyToken(objKeyToken);
                    }
                }
                // Adds the bytes the reader consumed, so the following fields start after the
                // assembly-name block instead of re-reading it.
                index += (int)memoryStream.Position;
            }
            c74c0c6be1ccbd76fa83ed6d59f63e1f2 = null;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c72db63149f89ac05903980cac02735a5) != 0) {
                ushort length = BitConverter.ToUInt16(data, index);
                index += 2;
                if (length > 0) {
                    c74c0c6be1ccbd76fa83ed6d59f63e1f2 = Encoding.UTF8.GetString(data, index, length);
                    index += length;
                }
            }
            c6231ee09915bffd16f029f5fdc3027d3 = null;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cb10e953e2c84db3ec99486de7f437bad) != 0) {
                // This block's length prefix is a single byte, so it holds at most 255 bytes.
                int dataLength = data[index];
                index++;
                c6231ee09915bffd16f029f5fdc3027d3 = new byte[dataLength];
                Array.Copy(data, index, c6231ee09915bffd16f029f5fdc3027d3, 0, dataLength);
                index += dataLength;
                // When no features word was stored, features are derived from these bytes through
                // c9c9ecbd77c4db3797ae9cab30d2b1318. When a word was stored, that word is kept.
                if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cfed8e25ec6612fe86f7ef260c8d337de) == 0) {
                    cf01ac383fd4b8f53e4d3add8d02c4d8b = A.c00e7d17451c600c03420a31ca2c328e0.c9c9ecbd77c4db3797ae9cab30d2b1318(c6231ee09915bffd16f029f5fdc3027d3);
                }
            }
            else if (cf01ac383fd4b8f53e4d3add8d02c4d8b != LicenseFeatures.DoesNotMatter) {
                // With no byte block but a features value other than DoesNotMatter, the block is
                // rebuilt from that value. For example, features 5 becomes 05 00 00 00 on a
                // little-endian machine.
                c6231ee09915bffd16f029f5fdc3027d3 = BitConverter.GetBytes((uint)cf01ac383fd4b8f53e4d3add8d02c4d8b);
            }
            // Stored as a raw tick count of 100-nanosecond units. An absent value means
            // TimeSpan.Zero.
            c6bfcb4d40e864bbbeac3878c17b63bd5 = new TimeSpan();
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cbb78dab9dc84114204acf4ff4c8a32fb) != 0) {
                c6bfcb4d40e864bbbeac3878c17b63bd5 = new TimeSpan(BitConverter.ToInt64(data, index));
                index += 8;
            }
            c9f04e4ee212f47c44d03c1dc8a71decf = null;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c4e2d45f7826774dedebe8415322aba1d) != 0) {
                ushort length = BitConverter.ToUInt16(data, index);
                index += 2;
                if (length > 0) {
                    c9f04e4ee212f47c44d03c1dc8a71decf = Encoding.UTF8.GetString(data, index, length);
                    index += length;
                }
            }
            // A plain 32-bit integer, zero when absent.
            cd78694f7a644d9b96cd7ecd3b9b99d27 = 0;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.cfb4fadf8369c96d585012be24c2566d2) != 0) {
                cd78694f7a644d9b96cd7ecd3b9b99d27 = BitConverter.ToInt32(data, index);
                index += 4;
            }
            // A single byte cast straight to the enum type. The cast accepts any byte value,
            // including ones that name no defined member.
            c74828909e7bbe9f2620a24668623b0e2 = A.c8005111ccfa62dc47d8c58f7431774d3.cfdd0c71125c75fea3f35bbc020647e15;
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c0f05a2f2f906d9bc6a81b368dcf7b8b0) != 0) {
                c74828909e7bbe9f2620a24668623b0e2 = (A.c8005111ccfa62dc47d8c58f7431774d3)data[index];
                index++;
            }
            c7c03ba328bd7b3fe643fa1a55de741d9 = A.c8b1329593358d905f6ab5adc8dc6c448.cfdd0c71125c75fea3f35bbc020647e15;
            // This byte is a second set of flags. The date, byte block and two strings after it
            // are gated by this byte rather than by the main flags word, so it must be read before
            // them.
            if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c6923e3bbb5bc02dbecb451a1823f706d) != 0) {
                c7c03ba328bd7b3fe643fa1a55de741d9 = (A.c8b1329593358d905f6ab5adc8dc6c448)data[index];
                index++;
            }
            // A date from the second group, in the same file-time form as the earlier dates,
            // defaulting to MaxValue when absent.
            cb8431e16aeb21804c7c43104be66170d = DateTime.MaxValue;
            if ((c7c03ba328bd7b3fe643fa1a55de741d9 & A.c8b1329593358d905f6ab5adc8dc6c448.c1a93bcba8952a71b82f525970b6cb383) != 0) {
                long fileTime = BitConverter.ToInt64(data, index);
                cb8431e16aeb21804c7c43104be66170d = DateTime.FromFileTime(fileTime);
                index += 8;
            }
            c8984d766b2546e7590b427d270365ebf = null;
            if ((c7c03ba328bd7b3fe643fa1a55de741d9 & A.c8b1329593358d905f6ab5adc8dc6c448.cc5a58e1a1efd6bcf877ba6b853b86e06) != 0) {
                // Uses the same signed 16-bit length-prefixed layout as the first raw byte block.
                short dataSize = BitConverter.ToInt16(data, index);
                index += 2;
                c8984d766b2546e7590b427d270365ebf = new byte[dataSize];
                Buffer.BlockCopy(data, index, c8984d766b2546e7590b427d270365ebf, 0, dataSize);
                index += (int)dataSize;
            }
            c04810a51d30b7089f24b1e853d3a9f1b = null;
            if ((c7c03ba328bd7b3fe643fa1a55de741d9 & A.c8b1329593358d905f6ab5adc8dc6c448.c2e93f82b52367b045cd714993d46292f) != 0) {
                ushort length = BitConverter.ToUInt16(data, index);
                index += 2;
                if (length > 0) {
                    c04810a51d30b7089f24b1e853d3a9f1b = Encoding.UTF8.GetString(data, index, length);
                    index += length;
                }
            }
            // This writes again to c23cce0108df0a635a85fb8bd053d0f52, the string read earlier with
            // a 16-bit prefix. Here the prefix is 32 bits wide, and when both bits are set and
            // this length is positive, the later value replaces the earlier one.
            if ((c7c03ba328bd7b3fe643fa1a55de741d9 & A.c8b1329593358d905f6ab5adc8dc6c448.cfea7e1bc34346434dbc4bff09c4201ee) != 0) {
                int length = (int)BitConverter.ToUInt32(data, index);
                index += 4;
                if (length > 0) {
                    c23cce0108df0a635a85fb8bd053d0f52 = Encoding.UTF8.GetString(data, index, length);
                    index += length;
                }
            }
            // Keeps a reference to the caller's array itself, not a copy, so later changes to that
            // array show through this field.
            ce904ebc34c5f28793f3eefe0d1747215 = data;
        }

        public string ExplicitRunTimeLicenseCode {
            get {
                // A read first calls c26d954e4e70cb63f1fa06c14ba955532, then returns
                // c9f04e4ee212f47c44d03c1dc8a71decf. That field is null when no code was loaded or
                // set, because LoadFromBytes resets it to null.
                bool result = c26d954e4e70cb63f1fa06c14ba955532();
                return c9f04e4ee212f47c44d03c1dc8a71decf;
            }

            set {
                // Setting is refused with InvalidOperationException unless
                // cb673b8d4aaf005e3116797e40a7d460b is true. The message text comes from
                // ce2b18fde0ecaedf6714840f475925156 called with 2762.
                if (!cb673b8d4aaf005e3116797e40a7d460b)
                {
                    throw new InvalidOperationException(A.c6f9872e6a5ac2a26f2386891187c2f2c.ce2b18fde0ecaedf6714840f475925156(2762));
                }

                c9f04e4ee212f47c44d03c1dc8a71decf = value;
                // A non-empty value sets the run-time-code bit. That bit makes LoadFromBytes read
                // this string and makes GetRunTimeLicenseCode return it unchanged.
                if (c9f04e4ee212f47c44d03c1dc8a71decf != null && c9f04e4ee212f47c44d03c1dc8a71decf.Length > 0) {
                        ca11cfb5d29306c411d62f8c6e629f8ae |= A.cde654b2afc649710d8014310de703b03.c4e2d45f7826774dedebe8415322aba1d;
                }
                else {
                    // For null or empty input, the bit is cleared by ANDing the flags with a mask
                    // of other named bits. The run-time-code bit is not in the mask, and any bit
                    // missing from the mask is cleared too.
                    ca11cfb5d29306c411d62f8c6e629f8ae &= A.cde654b2afc649710d8014310de703b03.cfed8e25ec6612fe86f7ef260c8d337de | A.cde654b2afc649710d8014310de703b03.c131e6b94cc0fbc04a81b5b39e750b390 | A.cde654b2afc649710d8014310de703b03.ca9a7ad78733ce85c58534c6253e55b91 | A.cde654b2afc649710d8014310de703b03.c23288e37acc4ee8150d779517b1fa6d2 | A.cde654b2afc649710d8014310de703b03.c9809e9a35f968fe7ad875bcef69e2b37 | A.cde654b2afc649710d8014310de703b03.ce0c6d89937fdbb9a935940204b318583 | A.cde654b2afc649710d8014310de703b03.c6e4a6a89b63abbb281498d7bbe3b808e | A.cde654b2afc649710d8014310de703b03.c3c227e734031509fc492089bd98b81aa | A.cde654b2afc649710d8014310de703b03.c61e4a03f95aa12aa1e51ce4740371957 | A.cde654b2afc649710d8014310de703b03.c7f08f7a1f7e4dc87c4a7511c511b0d4a | A.cde654b2afc649710d8014310de703b03.c766951a47a12b9f3e2f8476c98d0150d | A.cde654b2afc649710d8014310de703b03.caac8c40f827bbc5804e49da3be8a310a | A.cde654b2afc649710d8014310de703b03.c78caf4cc427890ae6e25faedc2f339f7 | A.cde654b2afc649710d8014310de703b03.c232f0a1335dc175fd053814f38066c49 | A.cde654b2afc649710d8014310de703b03.cd6d626e05e9a507a345937d826b5e1db | A.cde654b2afc649710d8014310de703b03.ca8a003a68e8bf702695e9b5fe8fc1394 | A.cde654b2afc649710d8014310de703b03.cf6486bda538da6dd60a2cfeebe6376bd | A.cde654b2afc649710d8014310de703b03.cfc6e7fc7e81df3bf8c35c4096ff5cc6b | A.cde654b2afc649710d8014310de703b03.c038c0f260d85303d4e1b109e365f2d5c | A.cde654b2afc649710d8014310de703b03.c95cd7583aeb8a839293c74503887eb40 | A.cde654b2afc649710d8014310de703b03.cebabfff7646dd01bd4389bab150db554 | A.cde654b2afc649710d8014310de703b03.c9b1a154bc266e1b64a66e360f8deaea4 | A.cde654b2afc649710d8014310de703b03.c72db63149f89ac05903980cac02735a5 | A.cde654b2afc649710d8014310de703b03.cb10e953e2c84db3ec99486de7f437bad | A.cde654b2afc649710d8014310de703b03.c406c4d01ff7c8c9ea8d667bb0ebd6b25 | A.cde654b2afc649710d8014310de703b03.cd7b6785398061dcd084cac93590acda0 | A.cde654b2afc649710d8014310de703b03.cbb78dab9dc84114204acf4ff4c8a32fb | A.cde654b2afc649710d8014310de703b03.c9e3a6316491d21c1e119421fc5ecd8a1 | A.cde654b2afc649710d8014310de703b03.cfb4fadf8369c96d585012be24c2566d2 | A.cde654b2afc649710d8014310de703b03.c0f05a2f2f906d9bc6a81b368dcf7b8b0 | A.cde654b2afc649710d8014310de703b03.c6923e3bbb5bc02dbecb451a1823f706d;
                }
            }
        }

        // Call this method in your app to get the run-time license code.
        public string GetRunTimeLicenseCode() {
            // There are two paths. If the run-time-code bit is set, the stored string is returned
            // as is. Otherwise, when caa170f62b3a7e711fa97a87755f91df8 holds bytes, a reduced
            // license is serialized and encoded with them.
            bool q = c26d954e4e70cb63f1fa06c14ba955532();
            try {
                if ((ca11cfb5d29306c411d62f8c6e629f8ae & A.cde654b2afc649710d8014310de703b03.c4e2d45f7826774dedebe8415322aba1d) != 0) {
                    return c9f04e4ee212f47c44d03c1dc8a71decf;
                }
                else {
                    // Saves the flags because the serialization below reads the narrowed word. The
                    // finally block restores them, so the object's flags are the same after the
                    // call even if serialization throws.
                    A.cde654b2afc649710d8014310de703b03 currentProperties = ca11cfb5d29306c411d62f8c6e629f8ae;
                    try {
                        if (caa170f62b3a7e711fa97a87755f91df8 != null) {
                            // The mask keeps the listed bits but leaves out
                            // c131e6b94cc0fbc04a81b5b39e750b390 and
                            // c23288e37acc4ee8150d779517b1fa6d2. Those two bits are therefore
                            // clear while c3708dd66c1372185d069e82f7cbe289f runs.
                            ca11cfb5d29306c411d62f8c6e629f8ae &= A.cde654b2afc649710d8014310de703b03.cfed8e25ec6612fe86f7ef260c8d337de | A.cde654b2afc649710d8014310de703b03.ca9a7ad78733ce85c58534c6253e55b91 | A.cde654b2afc649710d8014310de703b03.c9809e9a35f968fe7ad875bcef69e2b37 | A.cde654b2afc649710d8014310de703b03.ce0c6d89937fdbb9a935940204b318583 | A.cde654b2afc649710d8014310de703b03.c6e4a6a89b63abbb281498d7bbe3b808e | A.cde654b2afc649710d8014310de703b03.c3c227e734031509fc492089bd98b81aa | A.cde654b2afc649710d8014310de703b03.c61e4a03f95aa12aa1e51ce4740371957 | A.cde654b2afc649710d8014310de703b03.c7f08f7a1f7e4dc87c4a7511c511b0d4a | A.cde654b2afc649710d8014310de703b03.c766951a47a12b9f3e2f8476c98d0150d | A.cde654b2afc649710d8014310de703b03.caac8c40f827bbc5804e49da3be8a310a | A.cde654b2afc649710d8014310de703b03.c78caf4cc427890ae6e25faedc2f339f7 | A.cde654b2afc649710d8014310de703b03.c232f0a1335dc175fd053814f38066c49 | A.cde654b2afc649710d8014310de703b03.cd6d626e05e9a507a345937d826b5e1db | A.cde654b2afc649710d8014310de703b03.ca8a003a68e8bf702695e9b5fe8fc1394 | A.cde654b2afc649710d8014310de703b03.cf6486bda538da6dd60a2cfeebe6376bd | A.cde654b2afc649710d8014310de703b03.cfc6e7fc7e81df3bf8c35c4096ff5cc6b | A.cde654b2afc649710d8014310de703b03.c038c0f260d85303d4e1b109e365f2d5c | A.cde654b2afc649710d8014310de703b03.c95cd7583aeb8a839293c74503887eb40 | A.cde654b2afc649710d8014310de703b03.cebabfff7646dd01bd4389bab150db554 | A.cde654b2afc649710d8014310de703b03.c9b1a154bc266e1b64a66e360f8deaea4 | A.cde654b2afc649710d8014310de703b03.c72db63149f89ac05903980cac02735a5 | A.cde654b2afc649710d8014310de703b03.cb10e953e2c84db3ec99486de7f437bad | A.cde654b2afc649710d8014310de703b03.c406c4d01ff7c8c9ea8d667bb0ebd6b25 | A.cde654b2afc649710d8014310de703b03.cd7b6785398061dcd084cac93590acda0 | A.cde654b2afc649710d8014310de703b03.cbb78dab9dc84114204acf4ff4c8a32fb | A.cde654b2afc649710d8014310de703b03.c4e2d45f7826774dedebe8415322aba1d | A.cde654b2afc649710d8014310de703b03.c9e3a6316491d21c1e119421fc5ecd8a1 | A.cde654b2afc649710d8014310de703b03.cfb4fadf8369c96d585012be24c2566d2 | A.cde654b2afc649710d8014310de703b03.c0f05a2f2f906d9bc6a81b368dcf7b8b0 | A.cde654b2afc649710d8014310de703b03.c6923e3bbb5bc02dbecb451a1823f706d;
                            // ca9a7ad78733ce85c58534c6253e55b91 is forced on for this
                            // serialization, whatever its earlier state.
                            ca11cfb5d29306c411d62f8c6e629f8ae |= A.cde654b2afc649710d8014310de703b03.ca9a7ad78733ce85c58534c6253e55b91;

                            byte[] wholeRunTimeLicenseBytes = c3708dd66c1372185d069e82f7cbe289f();
                            // Re-encodes the narrowed flags so that the copy below makes the
                            // buffer start with exactly the word LoadFromBytes reads first.
                            byte[] propertiesBytes = BitConverter.GetBytes((int)ca11cfb5d29306c411d62f8c6e629f8ae);

                            // The first 4 bytes hold the license properties value
                            propertiesBytes.CopyTo(wholeRunTimeLicenseBytes, 0);

                            // This helper value is the same one that sized
                            // caa170f62b3a7e711fa97a87755f91df8 in LoadFromBytes. Exactly 64 (an
                            // 8-byte array) selects cf38f638941fc75bb14de98d7e1c2646d with extra
                            // arguments 4 and false. Any other value selects
                            // cf1855d770a6de0f33ccfcc44dd187f48. Both helpers get the buffer and
                            // that array.
                            if (A.c33bc27a792bba5c5c7b968c8e42ed7bd.c5607c8c3ad6e70f1cbf86d5045aae50c(cbe088cd73cc627302403734e5ed36d09) == 64) {
                                return A.c33bc27a792bba5c5c7b968c8e42ed7bd.cf38f638941fc75bb14de98d7e1c2646d(wholeRunTimeLicenseBytes, caa170f62b3a7e711fa97a87755f91df8, 4, false);
                            }
                            else {
                                return A.c33bc27a792bba5c5c7b968c8e42ed7bd.cf1855d770a6de0f33ccfcc44dd187f48(wholeRunTimeLicenseBytes, caa170f62b3a7e711fa97a87755f91df8);
                            }
                        }
                    }
                    finally {
                        // Runs on every exit from the inner try, including the returns above and
                        // any exception, before the outer catch sees it.
                        ca11cfb5d29306c411d62f8c6e629f8ae = currentProperties;
                    }
                }
            }
            catch {
            }

            // Reached when the run-time-code bit is clear and caa170f62b3a7e711fa97a87755f91df8 is
            // null. It is also reached when anything above throws, because the empty catch
            // swallows every exception, so callers cannot tell those cases apart.
            return string.Empty;
        }
    }
}
