/*
 * Runs a series of debugger checks on the current process. It first reads the managed
 * Debugger.IsAttached flag. It then calls native functions that GetProcAddress resolves at run
 * time into delegates. Last, it walks the top-level windows and compares each class name to a
 * stored name. Module names, function names and messages all come from StringTable, so the
 * delegates are bound only when DetectDebugger runs. CheckWindowClass reports back through the
 * static _debuggerWindowFound field. Detection is signalled by DebuggerDetectedException, not by
 * the bool result, which is false whenever the method returns normally.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Licensing
{
    internal class DebuggerDetection
    {
        internal const Int32 InheritHandleOff = 0;

        /// <summary>
        /// 0x0400 is the Win32 PROCESS_QUERY_INFORMATION access right, which OpenProcess requests
        /// below for the remote-debugger query.
        /// </summary>
        internal const UInt32 ProcessQueryInformation = 0x0400;
        internal const UInt32 ReadAccessFlag = 64;

        /// <summary>
        /// Six pointer-sized fields in sequential layout, so the marshaled size follows the process
        /// bitness: 24 bytes in a 32-bit process, 48 in a 64-bit one. As a class it is passed to
        /// native code by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class ProcessBasicInfo
        {
            internal IntPtr Reserved1;
            internal IntPtr PebBaseAddress;
            internal IntPtr Reserved2;
            internal IntPtr Reserved3;
            internal IntPtr UniqueProcessId;
            internal IntPtr InheritedFromUniqueProcessId;
        }

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string p0);

        internal delegate Int32 QueryProcessInformation(IntPtr ProcessHandle, Int32 ProcessInformationClass, ProcessBasicInfo ProcessInformation, UInt32 ProcessInformationLength, out UInt32 ReturnLength);
        /// <summary>
        /// Each GetProcAddress import is typed to return a different delegate, and the marshaler
        /// wraps the returned function pointer in it. A null pointer comes back as a null delegate,
        /// which is why callers test for null before invoking.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern QueryProcessInformation ResolveQueryProcessInformation(IntPtr p0, string p1);

        internal delegate Int32 QueryDebugPort(IntPtr ProcessHandle, Int32 ProcessInformationClass, out UInt32 debugPort, UInt32 ProcessInformationLength, out UInt32 ReturnLength);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern QueryDebugPort ResolveQueryDebugPort(IntPtr p0, string p1);

        internal delegate Int32 DebuggerPresentCheck();
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern DebuggerPresentCheck ResolveIsDebuggerPresent(IntPtr p0, string p1);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId", ExactSpelling = true)]
        internal static extern UInt32 GetCurrentProcessId();
        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", ExactSpelling = true)]
        internal static extern Int32 CloseHandle(IntPtr p0);

        [DllImport("kernel32.dll", EntryPoint = "SetLastError", ExactSpelling = true)]
        internal static extern void SetLastError(UInt32 p0);
        [DllImport("kernel32.dll", EntryPoint = "OpenProcess", ExactSpelling = true)]
        internal static extern IntPtr OpenProcess(UInt32 p0, Int32 p1, UInt32 p2);

        internal delegate Int32 RemoteDebuggerCheck(IntPtr hProcess, ref Int32 pbDebuggerPresent);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern RemoteDebuggerCheck ResolveCheckRemoteDebugger(IntPtr p0, string p1);
        
        internal delegate void DebugStringOutput([MarshalAs(UnmanagedType.LPStr)] string lpOutputString);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern DebugStringOutput ResolveOutputDebugString(IntPtr p0, string p1);

        internal delegate Int32 WindowEnumProc(IntPtr wnd, IntPtr lParam);
        internal delegate Int32 WindowEnumeration(WindowEnumProc lpEnumFunc, IntPtr lParam);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", ExactSpelling = true, CharSet = CharSet.Ansi)]
        internal static extern WindowEnumeration ResolveEnumWindows(IntPtr p0, string p1);

        [DllImport("user32.dll", EntryPoint = "GetClassName", CharSet = CharSet.Auto)]
        internal static extern Int32 GetClassName(IntPtr p0, System.Text.StringBuilder p1, Int32 p2);

        /// <summary>
        /// Static because the enumeration callback cannot reach the locals of DetectDebugger.
        /// DetectDebugger clears it before each window walk and reads it afterwards.
        /// </summary>
        private static bool _debuggerWindowFound = false;
        /// <summary>
        /// Enumeration callback. On a case-insensitive class-name match it sets
        /// _debuggerWindowFound and returns 0, which stops a Win32 window enumeration. Otherwise it
        /// returns 1 so the walk continues.
        /// </summary>
        private static int CheckWindowClass(IntPtr wnd, IntPtr lParam)
        {
            // The list holds one name read from StringTable; adding entries to this array widens
            // the match without other changes.
            string[] excludeClasses = new string[] { StringTable.ReadString(6888) };
            string wndClassName = GetWindowClassName(wnd);
            foreach (string name in excludeClasses)
            {
                if (string.Compare(wndClassName, name, true) == 0)
                {
                    _debuggerWindowFound = true;
                    return 0;
                }
            }
            return 1;
        }

        internal static string GetWindowClassName(IntPtr wnd)
        {
            // The buffer holds 260 characters, so longer class names are cut to fit. A failed
            // GetClassName leaves the buffer empty, so an empty string comes back.
            StringBuilder wndClassName = new StringBuilder(260);
            Int32 ret = GetClassName(wnd, wndClassName, wndClassName.Capacity);
            return wndClassName.ToString();
        }

        internal static bool DetectDebugger()
        {
            try
            {
                // The managed check comes first because it needs no native call.
                if (Debugger.IsAttached) throw new DebuggerDetectedException(StringTable.ReadString(6903));

                IntPtr hmodKernel32 = LoadLibrary(StringTable.ReadString(6944));
                DebuggerPresentCheck debuggerPresentCheck = ResolveIsDebuggerPresent(hmodKernel32, StringTable.ReadString(6969));

                if (debuggerPresentCheck != null)
                {
                    if (debuggerPresentCheck() != 0) throw new DebuggerDetectedException(StringTable.ReadString(7004));
                }

                UInt32 processId = GetCurrentProcessId();
                // The process opens a handle to itself with query access only. A zero handle skips
                // the remote check instead of raising an error.
                IntPtr hProcess = OpenProcess(ProcessQueryInformation, 0, (UInt32)processId);
                if (hProcess != IntPtr.Zero)
                {
                    try
                    {
                        RemoteDebuggerCheck remoteDebuggerCheck = ResolveCheckRemoteDebugger(hmodKernel32, StringTable.ReadString(7043));
                        if (remoteDebuggerCheck != null)
                        {
                            Int32 isDebuggerPresent = 0;
                            // Both conditions are needed: a nonzero return means the query
                            // succeeded, and only then is the out flag meaningful.
                            if (remoteDebuggerCheck(hProcess, ref isDebuggerPresent) != 0 && isDebuggerPresent != 0)
                                throw new DebuggerDetectedException(StringTable.ReadString(7096));
                        }
                    }
                    finally
                    {
                        // Placed in finally so the handle is released even when the check above
                        // throws.
                        Int32 ret = CloseHandle(hProcess);
                    }
                }

                try
                {
                    IntPtr hModUser32 = LoadLibrary(StringTable.ReadString(7149));
                    WindowEnumeration enumWindows = ResolveEnumWindows(hModUser32, StringTable.ReadString(7170));
                    if (enumWindows != null)
                    {
                        // Cleared here because the field is static and a previous call may have
                        // left it true.
                        _debuggerWindowFound = false;
                        enumWindows(new WindowEnumProc(CheckWindowClass), IntPtr.Zero);
                        if (_debuggerWindowFound) throw new DebuggerDetectedException(StringTable.ReadString(7193));
                    }
                }
                catch { }    
            }
            catch (DebuggerDetectedException) { throw; }
            catch { }
            // Native failures are swallowed by the catch clauses above, so a function that cannot
            // be resolved or a failed call counts as no detection.
            return false;
        }
    }

    /// <summary>
    /// DetectDebugger throws this to signal a detection. Its outer handler rethrows this type and
    /// swallows every other exception.
    /// </summary>
    internal class DebuggerDetectedException : Exception
    {
        internal DebuggerDetectedException(string message) : base(message) { }
    }
}
