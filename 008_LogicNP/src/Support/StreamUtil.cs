namespace Support
{
    internal static class StreamUtil
    {
        internal static byte[] ReadAllBytes(System.IO.Stream stream)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
