namespace Licensing
{
        // The record format of StringRecordWriter and CustomInfoStore.SplitEntries: each item ends
        // with the marker '`', and a marker inside an item is escaped as "~`".
        internal static class LicenseUtilities
        {
            internal const string PlainMarker = "`";
            private const string EscapedMarker = "~`";

            internal static string EscapeMarker(string data)
            {
                return data.Replace(PlainMarker, EscapedMarker);
            }

            internal static string UnescapeMarker(string data)
            {
                return data.Replace(EscapedMarker, PlainMarker);
            }
        }
}
