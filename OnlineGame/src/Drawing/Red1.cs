/*
 * Draws a rectangle that can be colored, sized and rotated about its center, placed on the parent
 * Canvas at X, Y. The constructor shares the rectangle and its rotation transform with a
 * BrushExtender, and Color fills whatever element the extender holds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для Red1.xaml
    /// </summary>
    public partial class Red1 : UserControl, IDrawingBrush  
    {
        float width;
        float height;
        public FrameworkElement child;
        public int X = -100;
        public int Y = -100;
        public float rotation = 0;

        public Red1()
        {
            InitializeComponent();
            Extender.rotateTransform = rotateTransform;
            Extender.child = rectangle;
            child = Extender.child;
        }
        public System.Windows.Media.Color Color
        {
            set
            {
                if (Extender.child is Shape)
                    (Extender.child as Shape).Fill = new SolidColorBrush(value);
            }
        }
        public void Size(float w, float h)
        {
            width = w;
            rectangle.Width = width;
            translateTransform.X = -width / 2;
            height = h;
            rectangle.Height = height;
            translateTransform.Y = -height / 2;

            // The pivot sits at the rectangle's center, for example (60, 20) for a 120-by-40
            // rectangle.
            rotateTransform.CenterX = width / 2;
            rotateTransform.CenterY = height / 2;
        }
        public BrushExtender Extender = new BrushExtender();
        public void Update()
        {
            child.SetValue(Canvas.LeftProperty, (double)X);
            child.SetValue(Canvas.TopProperty, (double)Y);
            // rotation is in radians and the transform takes degrees, so a rotation of π/2 becomes
            // 90.
            rotateTransform.Angle = rotation*360/ (Math.PI*2);
        }
    }
}
