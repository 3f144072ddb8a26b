/*
 * Records keyboard and mouse state in static fields from events on a UserControl, so game code
 * polls it each frame instead of handling events. The constructor wires the handlers, which set or
 * clear flags, and Down, MouseDown and MousePoint return the latest state. Because the state is
 * static, all instances share it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OnlineGame
{
	public class KeyMgr
	{
        private static bool[] _keys = new bool[255];
        private static bool _mouse = false;
        private static Point _mousePoint;
        private static UserControl _target;

        public static Point MousePoint
        {
            get
            {
                return _mousePoint;
            }
        }


        public KeyMgr(UserControl target)
        {
            _target = target;

            KeyMgr.ClearKeyPresses();

            _target.KeyDown += new KeyEventHandler(OnKeyDown);
            _target.KeyUp += new KeyEventHandler(OnKeyUp);

            _target.MouseLeftButtonDown += new MouseButtonEventHandler(OnMouseDown);
            _target.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseUp);
            _target.MouseMove += new MouseEventHandler(OnMouseMove);
            _target.MouseEnter += new MouseEventHandler(OnMouseEnter);
            _target.MouseLeave += new MouseEventHandler(OnMouseLeave);
        }

        public static void ClearKeyPresses()
        {
            for (int i = 0; i < _keys.Length; i++)
                _keys[i] = false;

            _mouse = false;
        }

        public static bool Down(Key k)
        {
            int index = (int)k;

            // Key values are used as array indices. Only values 0 to 82 can report true here,
            // although OnKeyDown records values up to 254.
            return index >= 0 && index <= 82 && _keys[index];
        }

        public static bool MouseDown()
        {
            return _mouse;
        }

        /// <summary>
        /// Game.Update calls this once per rendered frame, so these keys read as down only until
        /// the next frame unless another key-down event arrives.
        /// </summary>
        public static void ClearModifiers()
        {
            _keys[(int)Key.Alt] = false;
            _keys[(int)Key.Ctrl] = false;
            _keys[(int)Key.Shift] = false;
            _keys[(int)Key.CapsLock] = false;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            int i = (int)e.Key;

            if (i < _keys.Length)
                _keys[i] = true;
        }

        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            int i = (int)e.Key;

            if (i < _keys.Length)
                _keys[i] = false;
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _mouse = true;
        }

        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            _mouse = false;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // GetPosition(null) gives coordinates relative to the whole application content, not
            // to the target.
            _mousePoint = e.GetPosition(null);
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
        }
    }
}
