/*
 * Holds a drawn element and its rotate and translate transforms so the brush controls can share
 * them; setting Color fills the element with a solid brush only when it is a Shape.
 */
namespace OnlineGame.Drawing
{
    public class BrushExtender
    {
        public System.Windows.Media.Color Color { set { if (child is System.Windows.Shapes.Shape) (child as System.Windows.Shapes.Shape).Fill = new System.Windows.Media.SolidColorBrush(value); } }


        private System.Single X;
        private System.Single Y;
        private System.Single rotation;
        
        public System.Windows.Media.TranslateTransform translateTransform;
        public System.Windows.Media.RotateTransform rotateTransform;
        public System.Windows.FrameworkElement child;

        public virtual void Update()
        {
        }
    }
}
