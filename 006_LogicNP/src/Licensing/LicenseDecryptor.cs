/*
 * Turns an embedded resource stream into plain bytes. The stream starts with a three-byte header
 * whose inverted first byte carries flags. The body after it is returned as is, or DES-decrypted
 * with an IV and key stored at its front.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Globalization;
using System.Runtime.Versioning;
using System.Security;
using System.IO;
using System.Security.Cryptography;
namespace Licensing
{
	internal class LicenseDecryptor
	{
		private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
		{
			byte[] result;
			try
			{
				string fullName = assembly.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0)
				{
					index = fullName.IndexOf("publickeytoken=");
				}
				if (index < 0)
				{
					result = null;
				}
				else
				{
					// 15 is the length of "PublicKeyToken=", so index now points at the token
					// value. A value starting with n is the literal "null" of an unsigned
					// assembly.
					index += 15;
					if (fullName[index] == 'n' || fullName[index] == 'N')
					{
						result = null;
					}
					else
					{
						// Sixteen hex digits give eight bytes. On a little-endian machine,
						// reversing BitConverter's output restores digit order, so
						// "0123456789abcdef" yields 01 23 45 67 89 ab cd ef.
						string s = fullName.Substring(index, 16);
						long value = long.Parse(s, System.Globalization.NumberStyles.HexNumber);
						byte[] bytes = BitConverter.GetBytes(value);
						Array.Reverse(bytes);
						result = bytes;
					}
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
		internal static byte[] DecryptResource(long resourceKey, System.IO.Stream stream)
		{
			byte flags = (byte)stream.ReadByte();
			// The flag byte is stored inverted: a first byte of 0xFD becomes 0x02, which sets the
			// bit tested below.
			flags = (byte)~flags;
			for (int i = 1; i < 3; i++)
			{
				stream.ReadByte();
			}
			byte[] data = new byte[stream.Length - stream.Position];
			int bytesRead = stream.Read(data, 0, data.Length);
			if ((flags & 2) != 0)
			{
				System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
				byte[] iv = new byte[8];
				System.Buffer.BlockCopy(data, 0, iv, 0, 8);
				des.IV = iv;
				byte[] key = new byte[8];
				System.Buffer.BlockCopy(data, 8, key, 0, 8);
				bool isKeyEmpty = true;
				for (int j = 0; j < key.Length; j++)
				{
					if (key[j] != 0)
					{
						isKeyEmpty = false;
						break;
					}
				}
				// When the eight stored key bytes are all zero, the key comes from the executing
				// assembly's public key token.
				if (isKeyEmpty)
				{
					key = LicenseDecryptor.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
				}
				des.Key = key;
				// Ciphertext starts at offset 16, after the eight IV bytes and eight key bytes.
				data = des.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16);
			}
			return data;
		}
	}
}
