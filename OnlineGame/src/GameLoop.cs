using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Media;

namespace OnlineGame
{
    /// <summary>
    /// Raises Update once a frame on the UI thread, with the time since the previous frame.
    /// </summary>
    public class GameLoop
    {
        public delegate void UpdateDelegate(TimeSpan ElapsedTime);
        public event UpdateDelegate Update;

        private Stopwatch clock = new Stopwatch();
        private TimeSpan lastFrame;

        /// <summary>
        /// Starts the frames; the first Update comes with the next frame, not from here.
        /// </summary>
        public void Attach(Canvas canvas)
        {
            clock.Start();
            lastFrame = clock.Elapsed;
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
        }

        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            TimeSpan now = clock.Elapsed;
            // A frame that comes at the same tick as the last one waits for the next.
            if (now == lastFrame)
                return;
            TimeSpan elapsed = now - lastFrame;
            lastFrame = now;
            if (Update != null)
                Update(elapsed);
        }
    }
}
