// Stand-in for the browser plug-in host that 007's CryptoLicense was written for
// (System.Windows.Browser.HtmlPage and System.Windows.Deployment's Dispatcher).
// There is no browser page here: the page is the running program, and a dispatched
// call runs on a thread-pool thread.
using System;
using System.Threading;

namespace System.Windows.Browser
{
    public sealed class HtmlDocument
    {
        public Uri DocumentUri
        {
            get
            {
                System.Reflection.Assembly entry = System.Reflection.Assembly.GetEntryAssembly();
                return new Uri(entry != null ? entry.Location : AppDomain.CurrentDomain.BaseDirectory);
            }
        }
    }

    public static class HtmlPage
    {
        public static HtmlDocument Document { get { return new HtmlDocument(); } }
    }
}

namespace System.Windows.Threading
{
    public sealed class DispatcherOperation
    {
    }

    public sealed class Dispatcher
    {
        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            ThreadPool.QueueUserWorkItem(delegate { method.DynamicInvoke(args); });
            return new DispatcherOperation();
        }
    }
}

namespace System.Windows
{
    public sealed class Deployment
    {
        private static readonly Deployment current = new Deployment();
        private readonly Threading.Dispatcher dispatcher = new Threading.Dispatcher();

        public static Deployment Current { get { return current; } }

        public Threading.Dispatcher Dispatcher { get { return dispatcher; } }
    }
}
