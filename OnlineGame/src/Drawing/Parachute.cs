/*
 * Only loads its XAML layout in the constructor and keeps no position, size or update logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для Parachute.xaml
    /// </summary>
    public partial class Parachute : UserControl
    {
        public Parachute()
        {
            InitializeComponent();
        }
    }
}
