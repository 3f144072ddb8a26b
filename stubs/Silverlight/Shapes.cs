// Stand-in for the Silverlight runtime (System.Windows.Shapes): shapes keep their fill; nothing is drawn.
using System.Windows.Media;

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public class Rectangle : Shape { }
    public class Ellipse : Shape { }
    public class Line : Shape { }

    public class Path : Shape
    {
        // Kept as the XAML gives it.
        public string Data { get; set; }
    }
}
