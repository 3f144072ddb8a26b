/*
 * Declares a contract with one member: a parameterless Update method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace OnlineGame.Drawing
{
    public interface IDrawingBrush
    {
        void Update();
    }
   
}
