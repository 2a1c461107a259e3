using System;
using System.IO;
using System.Text;

namespace Licensing {
internal class InfoWriter
{
	// Instance fields.
	internal MemoryStream buffer;
	internal byte[] cachedBytes;
	internal byte[] scratch = new byte[200];

	internal InfoWriter() {
		buffer = new System.IO.MemoryStream();
	}

	// Class fields.
	private static byte[] separatorBytes = Encoding.UTF8.GetBytes(CryptoUtil.Separator);
	private static byte[] emptyMarkerBytes = Encoding.UTF8.GetBytes(StringTable.ReadString(7265));

	internal void WriteString(string value) {
		if (value == null) {
			buffer.Write(separatorBytes, 0, separatorBytes.Length);
			return;
		}

		if (value.Length == 0) {
			buffer.Write(emptyMarkerBytes, 0, emptyMarkerBytes.Length);
			buffer.Write(separatorBytes, 0, separatorBytes.Length);
			return;
		}

		if (value.Length == 1) if (value == StringTable.ReadString(7265)) value = StringTable.ReadString(7268);
		value = CryptoUtil.Escape(value);
		int byteCount = System.Text.Encoding.UTF8.GetByteCount(value);
		if (byteCount > scratch.Length) scratch = new byte[Math.Max(byteCount, scratch.Length * 2)];
		int written = System.Text.Encoding.UTF8.GetBytes(value, 0, value.Length, scratch, 0);
		buffer.Write(scratch, 0, written);
		buffer.Write(separatorBytes, 0, separatorBytes.Length);
	}

	internal byte[] ToBytes() {
		if (cachedBytes != null) return cachedBytes;
		if (buffer.Position == 0) return null;
		cachedBytes = buffer.ToArray();
		return cachedBytes;
	}

	internal void SetRawData(byte[] data) {
		cachedBytes = data;
	}
}
}
