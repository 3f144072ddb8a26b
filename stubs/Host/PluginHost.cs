// Stand-in for the Silverlight plug-in: it runs the UI thread and its dispatcher, creates the
// application, raises Startup, shows the root visual and ticks its frames. Nothing is drawn: the
// screen, mouse and keyboard are text commands (see Execute).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SilverlightHost
{
    public class PluginHost : IDisposable
    {
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly Dispatcher dispatcher = Deployment.Current.Dispatcher;
        private readonly List<KeyValuePair<int, Action>> afterFrames = new List<KeyValuePair<int, Action>>();
        private Point mouse;
        private int framePending;

        public FrameworkElement Root { get; private set; }

        /// <summary>
        /// Starts the UI thread and a frame every frameMilliseconds.
        /// </summary>
        public PluginHost(int frameMilliseconds = 16)
        {
            Thread ui = new Thread(() => dispatcher.Run(stop.Token)) { IsBackground = true, Name = "UI" };
            ui.Start();
            Thread frames = new Thread(() =>
            {
                while (!stop.IsCancellationRequested)
                {
                    // A frame is posted only when the last one has run, as a busy plug-in drops frames.
                    if (Interlocked.CompareExchange(ref framePending, 1, 0) == 0)
                        dispatcher.BeginInvoke(Frame);
                    Thread.Sleep(frameMilliseconds);
                }
            }) { IsBackground = true, Name = "Frames" };
            frames.Start();
        }

        private void Frame()
        {
            framePending = 0;
            Dispatcher.Execute(CompositionTarget.RaiseRendering);
            for (int i = afterFrames.Count - 1; i >= 0; i--)
            {
                if (afterFrames[i].Key <= 1)
                {
                    Dispatcher.Execute(afterFrames[i].Value);
                    afterFrames.RemoveAt(i);
                }
                else
                    afterFrames[i] = new KeyValuePair<int, Action>(afterFrames[i].Key - 1, afterFrames[i].Value);
            }
        }

        /// <summary>
        /// Does the plug-in's part: creates the application on the UI thread, raises Startup and
        /// shows its RootVisual.
        /// </summary>
        public Application Start(Func<Application> createApplication)
        {
            Application app = Invoke(createApplication);
            Do(() => app.RaiseStartup());
            Show((FrameworkElement)Invoke(() => app.RootVisual));
            return app;
        }

        /// <summary>
        /// Shows an element as the plug-in's content: it gets the plug-in's size and its Loaded and
        /// SizeChanged events.
        /// </summary>
        public void Show(FrameworkElement root, double width = 800, double height = 600)
        {
            Do(() =>
            {
                Root = root;
                root.actualWidth = width;
                root.actualHeight = height;
                root.RaiseLoaded();
                root.RaiseSizeChanged();
            });
        }

        /// <summary>
        /// Runs the function on the UI thread and returns its result; an exception reaches the
        /// caller.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                dispatcher.BeginInvoke(() =>
                {
                    try { result = function(); }
                    catch (Exception ex) { error = ex; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException("UI thread: " + error.Message, error);
            return result;
        }

        public void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        /// <summary>
        /// Runs user input on the UI thread and waits for it; what it throws goes to the
        /// application's UnhandledException, as in Silverlight.
        /// </summary>
        private void Do(Action action)
        {
            Invoke(() => Dispatcher.Execute(action));
        }

        /// <summary>
        /// One line of input: click NAME, type NAME TEXT, pick NAME INDEX, key NAME KEY,
        /// mouse X Y, wait MS or show. Returns what it prints. The first four act only on an
        /// element that a user can reach (see Unreachable).
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#", StringComparison.Ordinal))
                return "";
            switch (words[0])
            {
                case "show":
                    return Invoke(() => Screen());
                case "wait":
                    Thread.Sleep(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "mouse":
                    string[] xy = line.Trim().Split(' ');
                    MouseMove(double.Parse(xy[1], CultureInfo.InvariantCulture), double.Parse(xy[2], CultureInfo.InvariantCulture));
                    return "";
            }
            if (words.Length < 2)
                return "usage: " + words[0] + " NAME ...\n";
            UIElement element = Invoke(() => Root.FindName(words[1]) as UIElement);
            if (element == null)
                return "no element " + words[1] + "\n";
            string unreachable = Invoke(() => Unreachable(element));
            if (unreachable != null)
                return words[1] + unreachable + "\n";
            switch (words[0])
            {
                case "click":
                    Click(element);
                    return "";
                case "type":
                    Do(() => ((TextBox)element).Text = words.Length > 2 ? words[2] : "");
                    return "";
                case "pick":
                    Do(() => ((Selector)element).SelectedIndex = int.Parse(words[2], CultureInfo.InvariantCulture));
                    return "";
                case "key":
                    Key(element, (Key)Enum.Parse(typeof(Key), words[2]));
                    return "";
            }
            return "unknown command " + words[0] + "\n";
        }

        /// <summary>
        /// A button is clicked; a tab is selected and takes the focus; any other element gets the
        /// left button down and up, bubbling up to the root.
        /// </summary>
        public void Click(UIElement element)
        {
            Do(() =>
            {
                if (element is System.Windows.Controls.Button)
                {
                    ((System.Windows.Controls.Button)element).RaiseClick();
                }
                else if (element is TabItem)
                {
                    ((TabControl)element.VisualParent).SelectedItem = element;
                    element.RaiseGotFocus();
                }
                else
                {
                    Bubble(element, e => e.RaiseMouseLeftButtonDown(new MouseButtonEventArgs(mouse)));
                    Bubble(element, e => e.RaiseMouseLeftButtonUp(new MouseButtonEventArgs(mouse)));
                }
            });
        }

        /// <summary>
        /// Why a user cannot reach the element, or null when it can: the element and each element
        /// that holds it are shown as Screen decides (a tab's header while its TabControl is), and
        /// every control among them is enabled.
        /// </summary>
        private string Unreachable(UIElement element)
        {
            string why = null;
            for (UIElement e = element; e != Root; e = e.VisualParent)
            {
                if (e.Visibility == Visibility.Collapsed || e.VisualParent == null
                    || !(Children(e.VisualParent).Contains(e) || e == element && e is TabItem))
                    return " is not visible";
                if (e is Control && !((Control)e).IsEnabled)
                    why = " is disabled";
            }
            return why;
        }

        // Input events go to the element, then to each element that holds it, up to the root.
        private static void Bubble(UIElement element, Action<UIElement> raise)
        {
            for (UIElement e = element; e != null; e = e.VisualParent)
                raise(e);
        }

        public void MouseMove(double x, double y)
        {
            Do(() =>
            {
                mouse = new Point(x, y);
                Root.RaiseMouseMove(new MouseEventArgs(mouse));
            });
        }

        /// <summary>
        /// The key goes down on the element, bubbling to the root, and comes up after two frames.
        /// </summary>
        public void Key(UIElement element, Key key)
        {
            Do(() =>
            {
                Bubble(element, e => e.RaiseKeyDown(new KeyEventArgs(key)));
                afterFrames.Add(new KeyValuePair<int, Action>(2, () => Bubble(element, e => e.RaiseKeyUp(new KeyEventArgs(key)))));
            });
        }

        /// <summary>
        /// What is visible, a line an element: the root's named elements and every text, with
        /// contents, selections, images and whether a control is disabled.
        /// </summary>
        public string Screen()
        {
            StringBuilder text = new StringBuilder();
            Describe(Root, text);
            return text.ToString();
        }

        private void Describe(UIElement element, StringBuilder text)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
                return;
            FrameworkElement fe = element as FrameworkElement;
            bool named = fe != null && fe.Name != null && Root.FindName(fe.Name) == fe;
            string label = named ? fe.Name : "-";
            string line = null;
            if (element is TextBlock)
                line = Text(((TextBlock)element).Text);
            else if (element is TextBox)
                line = Text(((TextBox)element).Text);
            else if (element is Selector)
            {
                Selector selector = (Selector)element;
                line = "{" + string.Join(" | ", selector.Items) + "} selected: " + selector.SelectedValue;
            }
            else if (element is Image)
            {
                BitmapImage source = ((Image)element).Source as BitmapImage;
                line = source != null && source.UriSource != null ? source.UriSource.OriginalString : "(none)";
                if (element.VisualParent is Grid)
                    line += " row " + element.GetValue(Grid.RowProperty) + " column " + element.GetValue(Grid.ColumnProperty);
            }
            else if (element is ContentControl && !(element is TabItem) && !(((ContentControl)element).Content is UIElement))
                line = "(" + ((ContentControl)element).Content + ")";
            if (element is Control && !((Control)element).IsEnabled)
                line = (line ?? "") + " (disabled)";
            if (named && line == null)
                text.AppendLine("[" + label + "]");
            else if (line != null && (named || line.Length > 0))
                text.AppendLine(label + ": " + line);
            foreach (UIElement child in Children(element))
                Describe(child, text);
        }

        private static string Text(string value)
        {
            return value.Replace("\r", "").Replace("\n", " / ").Trim();
        }

        private static IEnumerable<UIElement> Children(UIElement element)
        {
            if (element is Grid)
            {
                // A later child that fills the grid with an opaque background hides the ones before it.
                List<UIElement> children = ((Grid)element).Children.ToList();
                int first = children.FindLastIndex(c => Covers(c));
                return children.Skip(Math.Max(first, 0));
            }
            if (element is Panel)
                return ((Panel)element).Children;
            if (element is Border)
                return new[] { ((Border)element).Child };
            if (element is UserControl)
                return new[] { ((UserControl)element).Content };
            if (element is TabControl)
                return new[] { ((TabControl)element).SelectedItem as UIElement };
            if (element is ContentControl)
                return new[] { ((ContentControl)element).Content as UIElement };
            return new UIElement[0];
        }

        private static bool Covers(UIElement element)
        {
            Panel panel = element as Panel;
            SolidColorBrush background = panel == null ? null : panel.Background as SolidColorBrush;
            return background != null && background.Color.A == 255 && element.Visibility == Visibility.Visible
                && double.IsNaN(panel.Width) && double.IsNaN(panel.Height);
        }

        public void Dispose()
        {
            Invoke(CompositionTarget.Clear);
            stop.Cancel();
        }
    }
}
