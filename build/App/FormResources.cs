// Makes the .resources of a form whose resources are not in the project: every string blank and
// each image list of blank 16x16 images, the image list in the serialized form of
// System.Windows.Forms.ImageListStreamer (Mono cannot serialize one itself). Not part of any
// build; LicenseGeneratorForm.resources was made with:
//   mcs FormResources.cs -r:System.Windows.Forms -r:System.Drawing
//   xvfb-run -a mono FormResources.exe LicenseGeneratorForm.resources 7 o57097 o57715 o59064.ImageStream
// (arguments: output file, number of images, then the resource names; a name ending in
// .ImageStream gets the image list, any other an empty string).
using System; using System.IO; using System.Drawing; using System.Drawing.Imaging; using System.Resources;
using System.Runtime.Serialization; using System.Runtime.Serialization.Formatters.Binary; using System.Windows.Forms;
[Serializable]
class Streamer : ISerializable {
  byte[] data;
  public Streamer(byte[] d) { data = d; }
  public void GetObjectData(SerializationInfo info, StreamingContext c) {
    info.SetType(typeof(ImageListStreamer));
    info.AddValue("Data", data);
  }
}
class Mk {
  static byte[] ImageListData(int count) {
    int cols = 4, rows = (count + cols - 1) / cols;
    MemoryStream raw = new MemoryStream();
    BinaryWriter w = new BinaryWriter(raw);
    w.Write((ushort)0x4C49); w.Write((ushort)0x101);
    w.Write((ushort)count); w.Write((ushort)(rows * cols)); w.Write((ushort)4);
    w.Write((ushort)16); w.Write((ushort)16);
    w.Write(unchecked((uint)0xFFFFFFFF)); // CLR_NONE
    w.Write((ushort)0x0021); // ILC_MASK | ILC_COLOR32
    for (int i = 0; i < 4; i++) w.Write((short)-1);
    // The images, then their mask: all white.
    for (int k = 0; k < 2; k++)
      using (Bitmap b = new Bitmap(16 * cols, 16 * rows, PixelFormat.Format32bppRgb)) {
        using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.White);
        b.Save(raw, ImageFormat.Bmp);
      }
    byte[] plain = raw.ToArray();
    MemoryStream o = new MemoryStream();
    o.Write(new byte[] { 77, 83, 70, 116 }, 0, 4);
    for (int i = 0; i < plain.Length; ) {
      int n = 1; while (i + n < plain.Length && n < 255 && plain[i + n] == plain[i]) n++;
      o.WriteByte((byte)n); o.WriteByte(plain[i]); i += n;
    }
    return o.ToArray();
  }
  static void Main(string[] a) {
    MemoryStream s = new MemoryStream();
    new BinaryFormatter().Serialize(s, new Streamer(ImageListData(int.Parse(a[1]))));
    using (ResourceWriter w = new ResourceWriter(a[0])) {
      for (int i = 2; i < a.Length; i++) {
        if (a[i].EndsWith(".ImageStream")) w.AddResourceData(a[i], typeof(ImageListStreamer).AssemblyQualifiedName, s.ToArray());
        else w.AddResource(a[i], "");
      }
    }
  }
}
