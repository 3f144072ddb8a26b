/*
 * Shows a frame rate averaged over blocks of 100 game-loop updates, by subscribing to
 * Page.gameLoop in the constructor.
 */
namespace OnlineGame
{
    /// <summary>
    /// Interaction logic for Fps.xaml
    /// </summary>
    public partial class Fps : System.Windows.Controls.UserControl
    {
        public Fps()
        {
            InitializeComponent();

            Page.gameLoop.Update += new GameLoop.UpdateDelegate(gameLoop_Update);
        }

        /// <summary>
        /// -1 marks the first update; it resets the time, counts as frame 0 and still adds its own
        /// elapsed time.
        /// </summary>
        private System.Int32 frameCounter = -1;
        private System.Double timeSinceLastUpdate = 0;

        void gameLoop_Update(System.TimeSpan ElapsedTime)
        {
            if (frameCounter == -1)
                timeSinceLastUpdate = 0;
            frameCounter++;
            timeSinceLastUpdate += ElapsedTime.TotalSeconds;
            if (frameCounter >= 100)
            {
                // For example, 100 frames over 1.6 s shows "FPS: 62", because the cast truncates;
                // Game.error is appended after the number.
                text.Text = "FPS: " + (System.Int32)(frameCounter / timeSinceLastUpdate) + Game.error;
                frameCounter = 0;
                timeSinceLastUpdate = 0;
            }
        }
    }
}
