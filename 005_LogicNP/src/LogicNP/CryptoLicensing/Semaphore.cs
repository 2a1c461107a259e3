/*
 * Wraps a native semaphore in a WaitHandle so the standard wait calls work on it; creation goes
 * through Win32.CreateSemaphore and release through Win32.ReleaseSemaphore.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace LogicNP.CryptoLicensing
{
	internal class Semaphore: WaitHandle
	{
		internal Semaphore(int initialCount, int maximumCount)
			: this(initialCount, maximumCount, null)
		{
		}

		internal Semaphore(int initialCount, int maximumCount, string name)
		{
			this.Handle = Win32.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);
		}
		
		internal Semaphore(int initialCount, int maximumCount, string name, out bool createdNew)
		{
			createdNew = false;
			IntPtr handle = Win32.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);
			// Read right after the create call, before another call can overwrite the last error;
			// createdNew is false only when it equals 183.
			int error = Marshal.GetLastWin32Error();
			createdNew = (error != 183);
			this.Handle = handle;
		}
		
		internal int Release()
		{
			return Release(1);
		}

		internal int Release(int releaseCount)
		{
			int previousCount = 0;
			// With a count of 2, Release() returns 2 and leaves the count at 3; failure throws a
			// bare Exception.
			if (!Win32.ReleaseSemaphore(this.Handle, releaseCount, out previousCount))
			{
				throw new Exception();
			}
			return previousCount;
		}
	}
}
