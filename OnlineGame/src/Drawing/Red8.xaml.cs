/*
 * A user control that holds five rectangles, each with its own rotate and translate transforms.
 * The constructor picks one at random and routes it through a BrushExtender. From then on, Size
 * and Update reach only that chosen rectangle, through child and Extender. Size sizes it, centres
 * it on its position and makes it visible. Update sets its Canvas position and its angle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Interaction logic for Red8.xaml
    /// </summary>
    public partial class Red8 : System.Windows.Controls.UserControl, IDrawingBrush
    {
        public Red8()
        {
            InitializeComponent();

            // The first four thresholds give rectangle, rectangle3, rectangle4 and rectangle5 one
            // eighth of the range each, up to 0.5, and everything above goes to rectangle2; for
            // example, d = 0.3 picks rectangle4.
            double d = Game.random.NextDouble();
            if (d <= 0.125)
            {
                Extender.rotateTransform = rotateTransform;
                Extender.translateTransform = translateTransform;
                Extender.child = rectangle;
            }
            else if (d <= 0.25)
            {
                Extender.rotateTransform = rotateTransform3;
                Extender.translateTransform = translateTransform3;
                Extender.child = rectangle3;
            }
            else if (d <= 0.375)
            {
                Extender.rotateTransform = rotateTransform4;
                Extender.translateTransform = translateTransform4;
                Extender.child = rectangle4;
            }
            else if (d <= 0.5)
            {
                Extender.rotateTransform = rotateTransform5;
                Extender.translateTransform = translateTransform5;
                Extender.child = rectangle5;
            }
            else
            {
                Extender.rotateTransform = rotateTransform2;
                Extender.translateTransform = translateTransform2;
                Extender.child = rectangle2;
            }
            // child, Extender.child and the Extender transforms must all name the same chosen
            // rectangle, because the later methods reach it only through them.
            child = Extender.child;
        }

        public System.Int32 X = -100;
        public System.Int32 Y = -100;
        public System.Single rotation = 0;
        public System.Windows.Media.Color Color { set { if (Extender.child is System.Windows.Shapes.Shape) (Extender.child as System.Windows.Shapes.Shape).Fill = new System.Windows.Media.SolidColorBrush(value); } }

        private float width;
        private float height;

        public void Size(float w, float h)
        {
            width = w;
            // This goes through child rather than a named rectangle, so only the picked rectangle
            // is resized.
            child.Width = width;
            Extender.translateTransform.X = -width / 2;

            height = h;
            child.Height = height;
            Extender.translateTransform.Y = -height / 2;

            Extender.rotateTransform.CenterX = width / 2;
            Extender.rotateTransform.CenterY = height / 2;

            // Visibility is set only here, after the size and offsets are in place.
            child.Visibility = System.Windows.Visibility.Visible;
        }

        public System.Windows.FrameworkElement child;

        public void Update()
        {
            // X and Y become Canvas.Left/Top of the chosen rectangle, and the half-size translate
            // from Size makes that point its centre.
            child.SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)X);
            child.SetValue(System.Windows.Controls.Canvas.TopProperty, (double)Y);
            // This converts radians to degrees; 0.5π gives 90.
            Extender.rotateTransform.Angle = (rotation * 360) / System.Math.PI / 2f;
        }

        public BrushExtender Extender = new BrushExtender();
    }
}
