/*
 * Draws a shape that swaps with the remaining lives, plus gloss and glow overlays, all placed on
 * the parent Canvas at X, Y. active and _translateTransform track the shown shape and its
 * centering transform. Colision swaps them and starts the glow, and Step fades the glow over later
 * calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для Brick.xaml
    /// </summary>
    public partial class Brick : UserControl
    {
        public FrameworkElement active;
        public TranslateTransform _translateTransform;
        Color color;
        float width=120;
        float height=120;
        public int X = -100;
        public int Y = -100;
        public float rotation = 0;

        public Brick()
        {
            InitializeComponent();
            active = full;
            _translateTransform = fulltranslate;
        }
        public void Colision(int life)
        {
            // A life count of 0 or below changes nothing.
            if (life < 3 && life > 0)
            {
                if (life == 1)
                {
                    active.Visibility = Visibility.Collapsed;
                    active = life1;
                    (active as Shape).Fill = new SolidColorBrush(color);
                    active.Visibility = Visibility.Visible;
                    _translateTransform = life1translate;
                }
                if (life == 2)
                {
                    active.Visibility = Visibility.Collapsed;
                    active = life2;
                    (active as Shape).Fill = new SolidColorBrush(color);
                    active.Visibility = Visibility.Visible;
                    _translateTransform = life2translate;
                }
                if (life == 3)
                {
                    active.Visibility = Visibility.Collapsed;
                    active = life3;
                    (active as Shape).Fill = new SolidColorBrush(color);
                    active.Visibility = Visibility.Visible;
                    _translateTransform = life3translate;
                }

                // Each counted hit restarts the glow at full strength: glow_time 60 gives opacity
                // 1 on the next Step.
                this.glow.Visibility = Visibility.Visible;
                this.glow_time = 60;

            }
        }
        public Color Color
        {
            set
            {
                // When active is not a Shape the value is not stored either, so later Colision
                // calls keep the older color.
                if (active is Shape)
                {
                    this.color = value;
                    (active as Shape).Fill = new SolidColorBrush(value);
                }
            }
        }
        /// <summary>
        /// Sizes and centers the active shape, a gloss half as tall whose translate of -h/2 puts it
        /// over the upper half, and a full-size glow. A shape swapped in later by Colision is not
        /// resized here.
        /// </summary>
        public void Size(float w, float h)
        {
            width = w;
            active.Width = width;
            _translateTransform.X = -width / 2;
            height = h;
            active.Height = height;
            _translateTransform.Y = -height / 2;

            width = w;
            gloss.Width = width;
            glosstranslate.X = -width / 2;
            height = h / 2;
            gloss.Height = height;
            glosstranslate.Y = -height;

            width = w;
            glow.Width = width;
            glowtranslate.X = -width / 2;
            height = h;
            glow.Height = height;
            glowtranslate.Y = -height / 2;
        }
        float glow_time = 0;
        public void Step()
        {
            // Opacity is set before the decrement, so 60 steps run from 1.0 down to 1/60, with
            // glow_time 30 giving 0.5. At 0 the glow is collapsed and later calls skip it.
            if (glow.Visibility == Visibility.Visible)
            {
                glow.SetValue(Control.OpacityProperty, glow_time / 60.0);
                glow_time--;
                if(glow_time <= 0)
                    glow.Visibility = Visibility.Collapsed;
            }
        }
        public void Update()
        {
            active.SetValue(Canvas.LeftProperty, (double)X);
            active.SetValue(Canvas.TopProperty, (double)Y);
            gloss.SetValue(Canvas.LeftProperty, (double)X);
            gloss.SetValue(Canvas.TopProperty, (double)Y);
            glow.SetValue(Canvas.LeftProperty, (double)X);
            glow.SetValue(Canvas.TopProperty, (double)Y);
        }
    }
}
