// Stand-in for the Silverlight runtime (System.Windows.Input): the keys and mouse events that the
// project's code reads, delivered by the host.
namespace System.Windows.Input
{
    // Silverlight's codes for the keys the code names; KeyMgr reads only codes 0 to 82.
    public enum Key
    {
        None = 0,
        Enter = 3,
        Shift = 4,
        Ctrl = 5,
        Alt = 6,
        CapsLock = 7,
        Escape = 8,
        P = 45
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        internal KeyEventArgs(Key key) { Key = key; }
        public Key Key { get; private set; }
    }
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        private readonly Point position;
        internal MouseEventArgs(Point position) { this.position = position; }

        // Nothing is laid out, so every element shares the root's coordinates.
        public Point GetPosition(UIElement relativeTo) { return position; }
    }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class MouseButtonEventArgs : MouseEventArgs
    {
        internal MouseButtonEventArgs(Point position) : base(position) { }
    }
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public sealed class Cursor
    {
        private readonly string name;
        internal Cursor(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public static class Cursors
    {
        public static readonly Cursor Arrow = new Cursor("Arrow");
        public static readonly Cursor None = new Cursor("None");
        public static readonly Cursor Hand = new Cursor("Hand");
    }
}
