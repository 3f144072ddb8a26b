// Stand-in for the Silverlight runtime (System.Windows.Media, .Imaging, .Animation): brushes,
// colours, transforms and images are plain values; nothing is rendered.
using System.Collections.Generic;
using System.IO;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            Color c = new Color();
            c.A = a; c.R = r; c.G = g; c.B = b;
            return c;
        }
    }

    public static class Colors
    {
        public static Color Black { get { return Color.FromArgb(255, 0, 0, 0); } }
        public static Color Blue { get { return Color.FromArgb(255, 0, 0, 255); } }
        public static Color Cyan { get { return Color.FromArgb(255, 0, 255, 255); } }
        public static Color Gold { get { return Color.FromArgb(255, 255, 215, 0); } }
        public static Color Green { get { return Color.FromArgb(255, 0, 128, 0); } }
        public static Color Orange { get { return Color.FromArgb(255, 255, 165, 0); } }
        public static Color Purple { get { return Color.FromArgb(255, 128, 0, 128); } }
        public static Color Red { get { return Color.FromArgb(255, 255, 0, 0); } }
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
        public static Color Yellow { get { return Color.FromArgb(255, 255, 255, 0); } }
    }

    public class Brush
    {
        public Brush() { Opacity = 1.0; }
        public double Opacity { get; set; }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class ImageSource { }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class Transform : DependencyObject { }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class ScaleTransform : Transform
    {
        public ScaleTransform() { ScaleX = 1; ScaleY = 1; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }

    public class TransformGroup : Transform
    {
        public TransformGroup() { Children = new List<Transform>(); }
        public List<Transform> Children { get; private set; }
    }

    /// <summary>
    /// Raised by the host once a frame, on the UI thread.
    /// </summary>
    public static class CompositionTarget
    {
        public static event EventHandler Rendering;
        internal static void RaiseRendering() { if (Rendering != null) Rendering(null, EventArgs.Empty); }
        // The plug-in's end ends its frames.
        internal static void Clear() { Rendering = null; }
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Keeps its Uri and decodes nothing; a missing file is no error.
    /// </summary>
    public class BitmapImage : ImageSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
        /// <summary>
        /// Ignores the stream, so nothing is decoded and a bad stream raises no error;
        /// Silverlight's SetSource decodes the image and throws when the stream is not a supported
        /// image.
        /// </summary>
        public void SetSource(Stream streamSource) { }
    }
}

namespace System.Windows.Media.Animation
{
    // Named only by the files' usings.
    public class Storyboard { }
}
