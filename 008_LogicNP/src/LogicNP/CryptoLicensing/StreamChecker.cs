using System;
using System.IO;

namespace LogicNP.CryptoLicensing
{
    // Refuses a report stream that isn't there.
    internal class StreamChecker
    {
        internal StreamChecker(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
        }
    }
}
