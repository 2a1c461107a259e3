/*
 * The static constructor loads one manifest resource of the executing assembly, named by a Base64
 * string, and decrypts it once through LicenseDecryptor.DecryptResource. ReadString then serves
 * length-prefixed UTF-16 strings from the result by byte offset.
 */
using System;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Versioning;
using System.Security;
using System.IO;
namespace Licensing
{
	internal class StringTable
	{
		internal static readonly byte[] StringData;
		static StringTable()
		{
			if (StringTable.StringData == null)
			{
				string name = "TG9naWNOUC5DcnlwdG9MaWNlbnNpbmcuTW9ubyQ=";
				byte[] bytes = System.Convert.FromBase64String(name);
				name = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
				StringTable.StringData = LicenseDecryptor.DecryptResource(97L, manifestResourceStream);
			}
		}
		internal static string ReadString(int index)
		{
			int length = 0;
			// The length prefix takes one, two or four bytes. A clear top bit gives a 7-bit
			// length, bits 10 give 14 bits, and bits 11 give 30 bits. For example, 0x81 0x04 means
			// 260 bytes, which is 130 characters.
			if ((StringTable.StringData[index] & 128) == 0)
			{
				length = (int)StringTable.StringData[index];
				index++;
			}
			else
			{
				if ((StringTable.StringData[index] & 64) == 0)
				{
					length = ((int)(StringTable.StringData[index] & 127) << 8);
					length |= (int)StringTable.StringData[index + 1];
					index += 2;
				}
				else
				{
					length = ((int)(StringTable.StringData[index] & 63) << 24);
					length |= (int)StringTable.StringData[index + 1] << 16;
					length |= (int)StringTable.StringData[index + 2] << 8;
					length |= (int)StringTable.StringData[index + 3];
					index += 4;
				}
			}
			if (length < 1)
			{
				return string.Empty;
			}
			// The length counts bytes, not characters.
			string str = System.Text.Encoding.Unicode.GetString(StringTable.StringData, index, length);
			// Interned, so repeated reads of one offset return the same string instance.
			return string.Intern(str);
		}
	}
}
