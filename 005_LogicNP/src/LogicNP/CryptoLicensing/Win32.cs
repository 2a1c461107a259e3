using System;
using System.Runtime.InteropServices;

namespace LogicNP.CryptoLicensing
{
    internal static class Win32
    {
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern IntPtr CreateSemaphore(IntPtr attributes, int initialCount, int maximumCount, string name);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool ReleaseSemaphore(IntPtr handle, int releaseCount, out int previousCount);
    }
}
