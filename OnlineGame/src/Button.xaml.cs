/*
 * A user control that loads its markup and then starts at 80 percent opacity.
 */
using System.Windows.Controls;

namespace OnlineGame
{
    public partial class Button : UserControl
    {
        public Button()
        {
            // Required to initialize variables
            InitializeComponent();

			SetValue( OpacityProperty, (double)0.8f );
        }
	}
}
