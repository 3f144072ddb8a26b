/*
 * Draws a circle whose Radius setter sizes the ellipse and centers it on the point X, Y that
 * Update writes to the parent Canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для CircleBrush.xaml
    /// </summary>
    public partial class CircleBrush : UserControl
    {
        float width=0;
        float height = 0;
        public FrameworkElement child;
        public CircleBrush()
        {
            InitializeComponent();
            child = ellipse;
        }

        public System.Windows.Media.Color Color {
            set
            {
                // Children that are not a Shape ignore the color.
                if (child is Shape)
                    (child as Shape).Fill = new SolidColorBrush(value);
            }
        }
        public float Radius
        {
            set
            {
                // A radius of 15 gives a 30-by-30 ellipse translated by -15 on both axes, with its
                // rotation pivot at the center (15, 15).
                width = value * 2;
                ellipse.Width = width;
                translateTransform.X = -width / 2;
                height = value * 2;
                ellipse.Height = height;
                translateTransform.Y = -height / 2;

                rotateTransform.CenterX = value;
                rotateTransform.CenterY = value;
            }
            get
            {
                // Derived from the stored diameter, so it reads 0 until Radius is set.
                return width / 2;
            }
        }
        public int X = -100;
        public int Y = -100;
        public void Update()
        {
            child.SetValue(Canvas.LeftProperty, (double)X);
            child.SetValue(Canvas.TopProperty, (double)Y);
        }
    }
}
