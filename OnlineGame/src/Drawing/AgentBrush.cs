/*
 * Wraps the agent element from the XAML, handing it and its rotation transform to a BrushExtender
 * that each Update call delegates to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для AgentBrush.xaml
    /// </summary>
    public partial class AgentBrush : UserControl, IDrawingBrush  
    {
        float width=120;
        float height = 120;
        public BrushExtender Extender = new BrushExtender();

        public AgentBrush()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which is what sets agent and rotateTransform.
            this.Extender.child = agent;
            this.Extender.rotateTransform = rotateTransform;
        }
        public void Update()
        {
            Extender.Update();
        }
    }
}
