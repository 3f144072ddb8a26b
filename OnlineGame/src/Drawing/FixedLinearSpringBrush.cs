/*
 * Loads its XAML and exposes a BrushExtender field, but the constructor gives the extender no
 * element and Update does no drawing work.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для FixedLinearSpringBrush.xaml
    /// </summary>
    public partial class FixedLinearSpringBrush : UserControl, IDrawingBrush
    {
        float x1;
        float x2;
        float y1;
        float y2;
        public FixedLinearSpringBrush()
        {
            InitializeComponent();
        }

        public BrushExtender Extender = new BrushExtender();
        
        public void Update()
        {

        }
    }
}
