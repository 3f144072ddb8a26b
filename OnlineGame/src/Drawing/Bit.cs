/*
 * Draws a body, a crossbar named perecladina and two engines, each engine with gross and mini
 * layers. Size stores width and height and sizes the body and crossbar. Update then places every
 * part on the parent Canvas around X, Y using those stored sizes, so Size should run first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для Bit.xaml
    /// </summary>
    public partial class Bit : UserControl
    {
        public float width;
        public float height;
        public int X = -100;
        public int Y = -100;

        public Bit()
        {
            InitializeComponent();
        }
        public virtual void Update()
        {
            body.SetValue(Canvas.LeftProperty, (double)X);
            body.SetValue(Canvas.TopProperty, (double)Y);

            perecladina.SetValue(Canvas.LeftProperty, (double)X);
            perecladina.SetValue(Canvas.TopProperty, (double)Y-10);

            // Left parts hang from the top-left corner of the width-by-height box centered on X,
            // Y: X = 200, Y = 300, width 120 and height 20 put the left engine at (140, 290).
            leftengine.SetValue(Canvas.LeftProperty, (double)(X-width/2) );
            leftengine.SetValue(Canvas.TopProperty, (double)(Y-height/2));

            leftengine_gross.SetValue(Canvas.LeftProperty, (double)(X - width / 2+2));
            leftengine_gross.SetValue(Canvas.TopProperty, (double)(Y - height / 2));

            leftengine_mini.SetValue(Canvas.LeftProperty, (double)(X - width / 2+11));
            leftengine_mini.SetValue(Canvas.TopProperty, (double)(Y - height / 2+12));

            leftengine_mini_gross.SetValue(Canvas.LeftProperty, (double)(X - width / 2+11));
            leftengine_mini_gross.SetValue(Canvas.TopProperty, (double)(Y - height / 2+12));

            // Right parts use fixed offsets from the box's right edge: with X = 200 and width 120
            // the gross layer goes to 224, the engine to 221 and both mini layers to 235.
            rightengine_gross.SetValue(Canvas.LeftProperty, (double)(X + width / 2 - 36));
            rightengine_gross.SetValue(Canvas.TopProperty, (double)(Y - height / 2));

            rightengine.SetValue(Canvas.LeftProperty, (double)(X + width/2-39));
            rightengine.SetValue(Canvas.TopProperty, (double)(Y - height/ 2));

            rightengine_mini.SetValue(Canvas.LeftProperty, (double)(X + width / 2 - 36+11));
            rightengine_mini.SetValue(Canvas.TopProperty, (double)(Y - height / 2 + 12));

            rightengine_mini_gross.SetValue(Canvas.LeftProperty, (double)(X + width / 2 - 36 + 11));
            rightengine_mini_gross.SetValue(Canvas.TopProperty, (double)(Y - height / 2 + 12));

        }
        public void Size(float w, float h)
        {
            width = w;
            // The body is 20 narrower than width and is shifted left by half its own width and up
            // by half the height, which centers it on X, Y.
            body.Width = width-20;
            body_translate.X = -(width - 20) / 2;
            height = h;
            body.Height=height;
            body_translate.Y = -height / 2;

            width = w;
            perecladina.Width = width - 20;
            perecladina_translate.X = -(width - 20) / 2;

        }
    }
}
