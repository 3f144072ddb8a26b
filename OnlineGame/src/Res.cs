/*
 * Static helpers that resolve files against a root path and build Silverlight visuals from them.
 * Setup must run first. LoadBitmap reads an application resource stream under that root, and
 * LoadImage and LoadRectangle wrap the bitmap; each returns null when no stream comes back. SetPos
 * and GetPos write and read Canvas attached positions. LoadSoundSource builds a relative Uri that
 * ignores the root.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Resources;
using Physics;

namespace OnlineGame
{
	public class Res
	{
        // Our root path
        static string root;


        // === BEGINING OF Res =============================================

        /// <summary>
        /// Helper function to set our root path
        /// </summary>
        public static void Setup(string defaultNamespace, string graphicsPath)
        {
            // For example, Setup("Ns", "images") gives the assembly resource path
            // Ns;component/images/. Before Setup runs, root is null and the concatenation yields
            // the bare filename.
            root = defaultNamespace + ";component/" + graphicsPath + "/";
        }

        /// <summary>
        /// Helper function to Import a bitmap
        /// </summary>
        public static BitmapImage LoadBitmap(string filename)
        {
            BitmapImage bitmap = null;

            StreamResourceInfo streamInfo =
                Application.GetResourceStream(new Uri(root + filename, UriKind.Relative));

            if (streamInfo != null)
            {
                bitmap = new BitmapImage();
                bitmap.SetSource(streamInfo.Stream);
            }

            return bitmap;
        }

        /// <summary>
        /// Helper funtion to Load an image
        /// </summary>
        public static Image LoadImage(string filename)
        {
            Image image = null;
            BitmapImage bitmap = LoadBitmap(filename);

            if (bitmap != null)
            {
                image = new Image();
                image.Source = bitmap;
            }

            return image;
        }

        public static Rectangle LoadRectangle(string filename, int width, int height)
        {
            Rectangle rectangle = null;
            BitmapImage bitmap = LoadBitmap(filename);

            if (bitmap != null)
            {
                rectangle = new Rectangle();

                ImageBrush brush = new ImageBrush();
                brush.ImageSource = bitmap;

                rectangle.Width = width;
                rectangle.Height = height;
                rectangle.Fill = brush;
            }

            return rectangle;
        }


        /// <summary>
        /// Helper function to Set the Position of an object
        /// </summary>
        public static void SetPos(UIElement obj, double xPos, double yPos)
        {
            // Any failure while setting the position is swallowed, leaving the element where it
            // was.
            try
            {
                obj.SetValue(Canvas.LeftProperty, xPos);
                obj.SetValue(Canvas.TopProperty, yPos);

            }
            catch (Exception) { }
        }

        public static System.Windows.Point GetPos(UIElement obj)
        {
            System.Windows.Point point;

            try
            {
                point = new System.Windows.Point((double)obj.GetValue(Canvas.LeftProperty), (double)obj.GetValue(Canvas.TopProperty));
            }
            catch (Exception)
            {
                // NaN for both coordinates marks a failed read, such as a value that cannot be
                // cast to double.
                point = new System.Windows.Point(double.NaN, double.NaN);
            }

            return point;
        }

        public static Uri LoadSoundSource(string filename)
        {
            // Sound files resolve relative to the application, not under the root set by Setup.
            return new Uri(filename, UriKind.Relative);
        }
        // === END OF Res ==================================================
    }
}
