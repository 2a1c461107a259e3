using System;
using System.Text;
using System.Collections;

namespace Licensing {
internal class CustomInfoStore
{
	// Instance fields.
	internal LogicNP.CryptoLicensing.CryptoLicense license;
	internal Hashtable entries = new Hashtable();
	private bool loaded = false;

	public CustomInfoStore(LogicNP.CryptoLicensing.CryptoLicense _cryptoLicense) {
		license = _cryptoLicense;
	}

	private void EnsureLoaded() {
	    if (loaded == false) {
			LoadEntries();
			loaded = true;
	    }
	}

	public void Save() {
		bool c = PersistEntries();
	}

	internal virtual bool PersistEntries() {
		byte[] data = ToBytes();
		if (data == null) data = new byte[0];
		if (data != null) license.SaveCustomInfo(data);
		
		return false;
	}

	internal virtual void LoadEntries() {
		loaded = true;
		byte[] data = license.LoadCustomInfo();
		if (data != null) if (data.Length > 0) FromBytes(data);
    }

	internal void Revert() {
		bool c = PersistEntries();
	}

	internal void Initialize() {
		EnsureLoaded();
	}

	internal void Flush() {
		bool c = PersistEntries();
	}

	private byte[] ToBytes() {
		InfoWriter writer = new InfoWriter();

		foreach (String key in entries.Keys) {
			writer.WriteString(key.ToString());
			object value = entries[key];
			writer.WriteString(value == null ? null : value.ToString());
		}

		return writer.ToBytes();
	}

	private void FromBytes(byte[] data) {
		entries.Clear();
		if (data != null) {
			String text = Encoding.UTF8.GetString(data, 0, data.Length);
			ArrayList parts = SplitEntries(text);
			for (int i = 0; i < parts.Count; i += 2) entries[parts[i]] = parts[i + 1];
		}
	}

	////////////////////////////////////////
	//                                    //
	//           STATIC METHODS           //
	//                                    //
	////////////////////////////////////////

	internal static ArrayList SplitEntries(String text) {
		ArrayList result = new ArrayList();
		if (text == null || text.Length == 0) return result;
		int i = 0;
		int start = i;
		while (i < text.Length) {
			int separator = text.IndexOf('`', i);
			if (separator == -1) {
				String part = text.Substring(i, text.Length - i);
				part = CryptoUtil.Unescape(part);
				result.Add(part);
				break;
			}

			if (separator > 0) if (text[separator - 1] == '~') {
				i = separator + 1;
				continue;
			}

			if (separator == start) {
				result.Add(null);
			} else {
				String part = text.Substring(start, separator - start);
				part = CryptoUtil.Unescape(part);
				if (part == StringTable.ReadString(7265)) part = String.Empty; else if (part == StringTable.ReadString(7268)) part = StringTable.ReadString(7265);
				result.Add(part);
			}

			i = separator + 1;
			start = i;
		}

		return result;
	}
}
}
