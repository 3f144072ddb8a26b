/*
 * A user control around one rectangle. Its constructor gives the rectangle and its rotate
 * transform to a BrushExtender, and child refers to that same rectangle. Size sizes the rectangle,
 * offsets it by minus half of each dimension so its centre is its position, and rotates it about
 * that centre.
 */
namespace OnlineGame.Drawing
{
    /// <summary>
    /// Interaction logic for Red4.xaml
    /// </summary>
    public partial class Red4 : System.Windows.Controls.UserControl, IDrawingBrush
    {
        public Red4()
        {
            InitializeComponent();
            Extender.rotateTransform = rotateTransform;
            Extender.child = rectangle;
            child = Extender.child;
        }

        public int X = -100;
        public int Y = -100;
        public float rotation = 0;
        public System.Windows.Media.Color Color { set { if (Extender.child is System.Windows.Shapes.Shape) (Extender.child as System.Windows.Shapes.Shape).Fill = new System.Windows.Media.SolidColorBrush(value); } }

        private float width;
        private float height;

        public void Size(float w, float h)
        {
            width = w;
            rectangle.Width = width;
            // A width of 50 gives a translate X of -25, which lines the centre up with
            // Canvas.Left.
            translateTransform.X = -width / 2;

            height = h;
            rectangle.Height = height;
            translateTransform.Y = -height / 2;

            rotateTransform.CenterX = width / 2;
            rotateTransform.CenterY = height / 2;
        }

        public System.Windows.FrameworkElement child;

        /// <summary>
        /// Nothing happens here, so X, Y and rotation stay unapplied by this class.
        /// </summary>
        public void Update()
        {
        }

        public BrushExtender Extender = new BrushExtender();
    }
}
