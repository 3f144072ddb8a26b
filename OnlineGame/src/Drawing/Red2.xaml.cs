/*
 * A user control that draws one rectangle on a Canvas. The constructor hands the rectangle and its
 * rotate transform to a BrushExtender, and child refers to that same rectangle. Size centres the
 * rectangle on its position, and Update copies X, Y and rotation onto it.
 */
namespace OnlineGame.Drawing
{
    /// <summary>
    /// Interaction logic for Red2.xaml
    /// </summary>
    public partial class Red2 : System.Windows.Controls.UserControl, IDrawingBrush
    {
        public Red2()
        {
            InitializeComponent();
            Extender.rotateTransform = rotateTransform;
            Extender.child = rectangle;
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
            rectangle.Width = width;
            // Moving the rectangle back by half its size puts its centre at Canvas.Left/Top; a
            // width of 40 gives an X offset of -20.
            translateTransform.X = -width / 2;

            height = h;
            rectangle.Height = height;
            translateTransform.Y = -height / 2;

            // The pivot sits at the rectangle's centre, so the rectangle turns in place.
            rotateTransform.CenterX = width / 2;
            rotateTransform.CenterY = height / 2;
        }

        public System.Windows.FrameworkElement child;

        public void Update()
        {
            // This needs child to be set, which the constructor does.
            child.SetValue(System.Windows.Controls.Canvas.LeftProperty, (double)X);
            child.SetValue(System.Windows.Controls.Canvas.TopProperty, (double)Y);
            // rotation is in radians, and rotation * 360 / 2π gives degrees; π gives 180.
            rotateTransform.Angle = (rotation * 360) / System.Math.PI / 2f;
        }

        public BrushExtender Extender = new BrushExtender();
    }
}
