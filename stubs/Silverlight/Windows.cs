// Stand-in for the Silverlight runtime (System.Windows): holds values and raises events so that the
// project's own code runs headless. It draws nothing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    public class DependencyProperty
    {
        internal readonly Type PropertyType;
        internal readonly object DefaultValue;

        internal DependencyProperty(Type propertyType, object defaultValue)
        {
            PropertyType = propertyType;
            DefaultValue = defaultValue;
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            // Stores any value under any property. Silverlight's SetValue throws ArgumentException
            // when the value does not fit the property's type, and UnauthorizedAccessException
            // when it is called off the UI thread. This stub checks neither, and GetValue has no
            // thread check either.
            values[dp] = value;
        }
    }

    public enum Visibility { Visible, Collapsed }

    public enum TextWrapping { NoWrap, Wrap }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength) { }
        public Thickness(double left, double top, double right, double bottom) : this()
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class SizeChangedEventArgs : RoutedEventArgs { }
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class StartupEventArgs : EventArgs { }
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty OpacityProperty = new DependencyProperty(typeof(double), 1.0);

        public Visibility Visibility { get; set; }
        public double Opacity { get { return (double)GetValue(OpacityProperty); } set { SetValue(OpacityProperty, value); } }
        public Transform RenderTransform { get; set; }
        // The element that holds this one (a panel, border or content control), for bubbling input.
        internal UIElement VisualParent;

        /// <summary>
        /// Empty in this stub: no measure or arrange pass runs, so ActualWidth and ActualHeight
        /// change only through Width, Height and the internal actual fields.
        /// </summary>
        public void UpdateLayout() { }

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event RoutedEventHandler GotFocus;

        internal void RaiseKeyDown(KeyEventArgs e) { if (KeyDown != null) KeyDown(this, e); }
        internal void RaiseKeyUp(KeyEventArgs e) { if (KeyUp != null) KeyUp(this, e); }
        internal void RaiseMouseLeftButtonDown(MouseButtonEventArgs e) { if (MouseLeftButtonDown != null) MouseLeftButtonDown(this, e); }
        internal void RaiseMouseLeftButtonUp(MouseButtonEventArgs e) { if (MouseLeftButtonUp != null) MouseLeftButtonUp(this, e); }
        internal void RaiseMouseMove(MouseEventArgs e) { if (MouseMove != null) MouseMove(this, e); }
        internal void RaiseGotFocus() { if (GotFocus != null) GotFocus(this, new RoutedEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        // The names of the XAML this element was loaded from (set by Application.LoadComponent).
        internal Dictionary<string, object> NameScope;

        public FrameworkElement() { Width = double.NaN; Height = double.NaN; }

        public string Name { get; internal set; }
        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>
        /// In Silverlight, ActualWidth comes from layout and is 0 until then. Here an explicit
        /// Width is returned as is, and only a NaN Width falls back to the internal actualWidth
        /// field, which starts at 0.
        /// </summary>
        public double ActualWidth { get { return double.IsNaN(Width) ? actualWidth : Width; } }
        public double ActualHeight { get { return double.IsNaN(Height) ? actualHeight : Height; } }
        internal double actualWidth, actualHeight;
        public Cursor Cursor { get; set; }
        public Thickness Margin { get; set; }

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.VisualParent)
            {
                FrameworkElement fe = e as FrameworkElement;
                object found;
                if (fe != null && fe.NameScope != null && fe.NameScope.TryGetValue(name, out found))
                    return found;
            }
            return null;
        }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        internal void RaiseLoaded() { if (Loaded != null) Loaded(this, new RoutedEventArgs()); }
        internal void RaiseSizeChanged() { if (SizeChanged != null) SizeChanged(this, new SizeChangedEventArgs()); }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new Interop.SilverlightHost();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public Interop.SilverlightHost Host { get; private set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup() { if (Startup != null) Startup(this, new StartupEventArgs()); }
        internal void RaiseExit() { if (Exit != null) Exit(this, EventArgs.Empty); }

        // Returns whether a handler marked the exception handled.
        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Reads a file of the application's package: its content lies beside the application's
        /// assembly. Returns null when there is no such file.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string relative = uriResource.OriginalString.TrimStart('/');
            string baseDir = Path.GetDirectoryName((Current != null ? Current.GetType() : typeof(Application)).Assembly.Location);
            string file = Path.Combine(baseDir, relative);
            if (!File.Exists(file))
                return null;
            return new StreamResourceInfo(new MemoryStream(File.ReadAllBytes(file)));
        }

        /// <summary>
        /// Loads the XAML "/Assembly;component/path.xaml" embedded in that assembly into the
        /// component, as the generated InitializeComponent asks.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string locator = resourceLocator.OriginalString.TrimStart('/');
            int split = locator.IndexOf(";component/", StringComparison.Ordinal);
            string assemblyName = locator.Substring(0, split);
            string resource = locator.Substring(split + ";component/".Length);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == assemblyName);
            using (Stream stream = assembly.GetManifestResourceStream(resource))
                XamlLoader.Load(component, stream);
        }
    }

    public class Deployment
    {
        private static readonly Deployment current = new Deployment();
        private readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return dispatcher; } }
    }
}
