// Stand-in for the Silverlight runtime: its dispatcher, the plug-in's host content, the browser
// page, package resources and the Ink namespace that the files name.
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace System.Windows.Threading
{
    /// <summary>
    /// Runs work in order on the UI thread. An exception thrown by the work goes to
    /// Application.UnhandledException, and the loop goes on.
    /// </summary>
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        internal Dispatcher() { }

        public void BeginInvoke(Action a) { queue.Add(a); }

        public void BeginInvoke(Delegate d, params object[] args) { queue.Add(() => d.DynamicInvoke(args)); }

        // Runs on the calling thread, which becomes the UI thread, until the token is cancelled.
        internal void Run(CancellationToken token)
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
            try
            {
                foreach (Action work in queue.GetConsumingEnumerable(token))
                    Execute(work);
            }
            catch (OperationCanceledException) { }
        }

        internal static void Execute(Action work)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                Exception inner = ex is System.Reflection.TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(inner))
                    Console.Error.WriteLine(inner);
            }
        }
    }

    internal class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;
        public DispatcherSynchronizationContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }
        public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(() => d(state)); }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        internal SilverlightHost() { Content = new Content(); }
        public Content Content { get; private set; }
    }

    public class Content
    {
        private bool isFullScreen;

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set
            {
                isFullScreen = value;
                if (FullScreenChanged != null)
                    FullScreenChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler FullScreenChanged;
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        private static readonly HtmlWindow window = new HtmlWindow();
        public static HtmlWindow Window { get { return window; } }
    }

    /// <summary>
    /// There is no browser page here: the script is written to standard error.
    /// </summary>
    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        internal StreamResourceInfo(Stream stream) { Stream = stream; }
        public Stream Stream { get; private set; }
    }
}

namespace System.Windows.Ink
{
    // Named only by the files' usings.
    public class Stroke { }
}
