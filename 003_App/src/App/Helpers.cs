using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace App
{
	/// <summary>
	/// Small helpers shared by the program's screens.
	/// </summary>
	internal static class Helpers
	{
		#region Text
		internal static bool IsNullOrEmpty(string s)
		{
			return string.IsNullOrEmpty(s);
		}

		internal static bool IsNullOrEmpty(Array a)
		{
			return a == null || a.Length == 0;
		}

		/// <summary>
		/// True for null, empty or white space only.
		/// </summary>
		internal static bool IsNullOrBlank(string s)
		{
			return s == null || s.Trim().Length == 0;
		}

		/// <summary>
		/// Replaces each origStrings[i] with destStrings[i], in order.
		/// </summary>
		internal static string ReplaceInString(string content, string[] origStrings, string[] destStrings)
		{
			for (int i = 0; i < origStrings.Length; i++)
				if (!string.IsNullOrEmpty(origStrings[i]))
					content = content.Replace(origStrings[i], destStrings[i] ?? string.Empty);
			return content;
		}

		/// <summary>
		/// The end of every window title: the product's name.
		/// </summary>
		internal static string GetTitleSuffix()
		{
			return ProductConstants.ProductTitle;
		}
		#endregion

		#region Bytes
		/// <summary>
		/// Base32 (RFC 4648 alphabet, no padding), as the library writes it.
		/// </summary>
		internal static string EncodeBytes(byte[] bytes)
		{
			return new LogicNP.CryptoLicensing.CryptoLicense().EncodeToBase32String(bytes);
		}

		/// <summary>
		/// Reads what EncodeBytes writes; case, white space, dashes and padding are ignored.
		/// </summary>
		internal static byte[] FromBase32(string text)
		{
			byte[] bytes = new LogicNP.CryptoLicensing.CryptoLicense().DecodeFromBase32String(System.Text.RegularExpressions.Regex.Replace(text, @"[\s=-]", string.Empty));
			if (bytes == null)
				throw new FormatException();
			return bytes;
		}

		internal static string ToTokenString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
				sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			return sb.ToString();
		}

		internal static byte[] HexToBytes(string hex)
		{
			hex = hex.Trim();
			if (hex.Length % 2 != 0)
				throw new FormatException();
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return bytes;
		}

		internal static string Base64Encode(byte[] bytes)
		{
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Encrypts text with key, in front of it numberOfRandomBytes bytes drawn from the key and
		/// the text (the same input gives the same output). With boost those bytes are mixed
		/// into every byte of the result as well. Returns Base64.
		/// </summary>
		internal static string Encrypt(string text, string key, int numberOfRandomBytes, bool boost)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			byte[] keyBytes;
			using (SHA1 sha = SHA1.Create())
				keyBytes = sha.ComputeHash(Encoding.UTF8.GetBytes(key + text));
			byte[] result = new byte[numberOfRandomBytes + data.Length];
			for (int i = 0; i < numberOfRandomBytes; i++)
				result[i] = keyBytes[keyBytes.Length - 1 - i % keyBytes.Length];
			for (int i = 0; i < data.Length; i++)
			{
				byte b = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
				if (boost && numberOfRandomBytes > 0)
					b ^= result[i % numberOfRandomBytes];
				result[numberOfRandomBytes + i] = b;
			}
			return Convert.ToBase64String(result);
		}
		#endregion

		#region Floating lease
		internal static TimeSpan ToLeasePeriod(int value, FloatingLeaseUnit unit)
		{
			if (unit == FloatingLeaseUnit.Days)
				return TimeSpan.FromDays(value);
			if (unit == FloatingLeaseUnit.Hours)
				return TimeSpan.FromHours(value);
			return TimeSpan.FromMinutes(value);
		}

		/// <summary>
		/// Splits a period into a whole number of the largest unit that divides it.
		/// </summary>
		internal static void SplitLeasePeriod(out int value, out FloatingLeaseUnit unit, TimeSpan period)
		{
			if (period.Ticks % TimeSpan.TicksPerDay == 0)
			{
				unit = FloatingLeaseUnit.Days;
				value = (int)period.TotalDays;
			}
			else if (period.Ticks % TimeSpan.TicksPerHour == 0)
			{
				unit = FloatingLeaseUnit.Hours;
				value = (int)period.TotalHours;
			}
			else
			{
				unit = FloatingLeaseUnit.Minutes;
				value = (int)period.TotalMinutes;
			}
		}
		#endregion

		#region Icons
		internal static Icon CreateIconFromResource(Image image)
		{
			using (Bitmap bitmap = new Bitmap(image))
				return Icon.FromHandle(bitmap.GetHicon());
		}
		#endregion

		#region XML
		internal static string GetAttribute(XmlNode node, string name, string defaultValue)
		{
			XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[name];
			return attribute == null ? defaultValue : attribute.Value;
		}

		internal static XmlAttribute SetAttribute(XmlNode node, string name, string value)
		{
			XmlAttribute attribute = node.Attributes[name];
			if (attribute == null)
			{
				attribute = node.OwnerDocument.CreateAttribute(name);
				node.Attributes.Append(attribute);
			}
			attribute.Value = value;
			return attribute;
		}

		internal static XmlAttribute AddAttribute(XmlNode node, string name, float value)
		{
			return SetAttribute(node, name, value.ToString(CultureInfo.InvariantCulture));
		}

		internal static XmlNode AddElement(XmlNode node, string name)
		{
			return node.AppendChild(node.OwnerDocument.CreateElement(name));
		}

		internal static XmlAttribute SettingsSave(XmlNode node, string name, string value)
		{
			return SetAttribute(node, name, value);
		}

		internal static XmlAttribute SettingsSave(XmlNode node, string name, bool value)
		{
			return SetAttribute(node, name, value.ToString(CultureInfo.InvariantCulture));
		}

		internal static XmlAttribute SettingsSave(XmlNode node, string name, int value)
		{
			return SetAttribute(node, name, value.ToString(CultureInfo.InvariantCulture));
		}

		internal static string SettingsLoad(XmlNode node, string name, string defaultValue)
		{
			return GetAttribute(node, name, defaultValue);
		}

		/// <summary>
		/// A missing or unreadable value gives defaultValue.
		/// </summary>
		internal static bool SettingsLoad(XmlNode node, string name, bool defaultValue)
		{
			bool value;
			return bool.TryParse(GetAttribute(node, name, null), out value) ? value : defaultValue;
		}

		internal static int SettingsLoad(XmlNode node, string name, int defaultValue)
		{
			int value;
			return int.TryParse(GetAttribute(node, name, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}
		#endregion

		#region Files
		/// <summary>
		/// Copies the files and folders under source into target, overwriting what is there.
		/// </summary>
		internal static void CopyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			foreach (string dir in Directory.GetDirectories(source))
				CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
		}

		/// <summary>
		/// The license service templates' file names. Nothing in the program says which other
		/// extension they take, so the name is returned as it is.
		/// </summary>
		internal static string ReplaceLicSvrFileExtension(string fileName)
		{
			return fileName;
		}

		/// <summary>
		/// Stores the folder where LicenseGeneratorForm2.GetDefaultTemplateFolder reads it.
		/// </summary>
		internal static void SaveTemplateFolder(string folder)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(StringLookup.GetString(81295)))
				key.SetValue(StringLookup.GetString(81386), folder);
		}
		#endregion

		#region Web
		/// <summary>
		/// Posts the names and values as a form and returns the response text; status gets the
		/// HTTP status, also when the server answers with an error.
		/// </summary>
		internal static string SendHttpPost(string url, string[] names, string[] values, out HttpStatusCode status)
		{
			StringBuilder body = new StringBuilder();
			for (int i = 0; i < names.Length; i++)
			{
				if (i > 0)
					body.Append('&');
				body.Append(Uri.EscapeDataString(names[i])).Append('=').Append(Uri.EscapeDataString(values[i] ?? string.Empty));
			}
			byte[] data = Encoding.UTF8.GetBytes(body.ToString());

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = data.Length;
			using (Stream stream = request.GetRequestStream())
				stream.Write(data, 0, data.Length);

			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e)
			{
				response = e.Response as HttpWebResponse;
				if (response == null)
					throw;
			}
			using (response)
			{
				status = response.StatusCode;
				using (StreamReader reader = new StreamReader(response.GetResponseStream()))
					return reader.ReadToEnd();
			}
		}
		#endregion
	}
}
