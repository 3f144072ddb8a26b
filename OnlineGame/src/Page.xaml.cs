/*
 * Hosts the game, its menu and its scaling. Page_Loaded builds the shared GameLoop on the menu
 * canvas, a Game drawing into gamecanvas and an FPS counter, then wires the buttons, keys and
 * resize events. Each tick, gameLoop_Update toggles the menu on P or Escape, derives game.pause
 * from whether the menu is visible, writes the level and life text and advances the game. The
 * Start/Resume and Exit/Main menu labels follow game.demo_mode wherever the menu is shown.
 * Page_Loaded must run before any other handler, because game stays null until then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace OnlineGame
{
	public partial class Page : UserControl
	{

        /// <summary>
        /// Static so other code can reach the loop without a Page instance; it is assigned in
        /// Page_Loaded.
        /// </summary>
        public static GameLoop gameLoop;
        private KeyMgr _keys;
		readonly System.Windows.Interop.Content content = Application.Current.Host.Content;

        Game game = null;
		bool music_play = false;
		/// <summary>
		/// Static, so other code can set it; each tick copies it into level_text.
		/// </summary>
		public static string lvl_text = "";
		/// <summary>
		/// Edge latch: it stays true while P or Escape is held, so one press toggles the menu once
		/// rather than every tick.
		/// </summary>
		bool pause = false;

		public Page()
		{

			InitializeComponent();
			// Setup is deferred to Loaded; until it runs, game and gameLoop are null.
			Loaded += new RoutedEventHandler( Page_Loaded );
		}

		void Page_MouseMove( object sender, MouseEventArgs e )
		{
			game.MouseMove( sender, e );
		}

        void Content_FullScreenChanged(object sender, EventArgs e)
        {
            // Reuses the resize logic with null arguments; that handler reads only ActualWidth and
            // ActualHeight, never its parameters.
            Page_SizeChanged(null, null);
        }


		public void Page_Loaded( object o, EventArgs e )
		{
			// Takes focus so key presses reach this control and the KeyMgr built on it.
			this.Focus();

			gameLoop = new GameLoop();
			gameLoop.Attach( canvas );
			gameLoop.Update += new GameLoop.UpdateDelegate( gameLoop_Update );

			game = new Game( gamecanvas );

			MouseLeftButtonUp += new MouseButtonEventHandler( game_MouseLeftButtonUp );


			Fps fps = new Fps();
			bgcanvas.Children.Add( fps );
			// A z-index of 1000 draws the counter above bgcanvas children with lower z-index.
			fps.SetValue( Canvas.ZIndexProperty, 1000 );


			fullScreenButton.MouseLeftButtonUp += new MouseButtonEventHandler(fsButton_MouseLeftButtonUp);
			startButton.MouseLeftButtonUp += new MouseButtonEventHandler( startButton_MouseLeftButtonUp );
			exitButton.MouseLeftButtonUp += new MouseButtonEventHandler( exitButton_MouseLeftButtonUp );
			soundButton.MouseLeftButtonUp += new MouseButtonEventHandler( soundButton_MouseLeftButtonUp );
			musicButton.MouseLeftButtonUp += new MouseButtonEventHandler( musicButton_MouseLeftButtonUp );


			_keys = new KeyMgr(this);
            SizeChanged += new SizeChangedEventHandler(Page_SizeChanged);
		    content.FullScreenChanged += new EventHandler(Content_FullScreenChanged);

            // size up
            Page_SizeChanged(null, null);
		}

		void game_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			game.MouseLeftButtonUp( sender, e );

		}
		void soundButton_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			// The label shows the new state: pressing while sound is on sets sound_mute and reads
			// "Sound: off"; Mute runs after the flag changes in both branches.
			if ( Game.sound_mute == false )
			{
				soundButton_Text.Text = "Sound: off";
				Game.sound_mute = true;
				Game.Mute( false );
			}
			else
			{
				soundButton_Text.Text = "Sound: on";
				Game.sound_mute = false;
				Game.Mute( false );
			}
		}

		void musicButton_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			// Same pattern as the sound button, using Game.music_mute.
			if ( Game.music_mute == false )
			{
				musicButton_Text.Text = "Music: off";
				Game.music_mute = true;
				Game.Mute( false );
			}
			else
			{
				musicButton_Text.Text = "Music: on";
				Game.music_mute = false;
				Game.Mute( false );
			}
		}

		void startButton_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			pause = false;
			// Outside demo mode this only hides the menu, which resumes the current game on the
			// next tick; in demo mode it also calls game.Start.
			if ( game.demo_mode == false )
			{
				startButton_Text.Text = "Resume";
				exitButton_Text.Text = "Main menu";

				parentCanvas.Cursor = System.Windows.Input.Cursors.None;
				canvas.Visibility = Visibility.Collapsed;
			}
			else
			{
				startButton_Text.Text = "Start";
				exitButton_Text.Text = "Exit";

				parentCanvas.Cursor = System.Windows.Input.Cursors.None;
				canvas.Visibility = Visibility.Collapsed;
				game.Start();
			}
		}

		void exitButton_MouseLeftButtonUp( object sender, MouseEventArgs e )
		{
			// In a game the button reads "Main menu": back to the demo, with the menu still shown.
			if ( game.demo_mode == false )
			{
				game.LoadDemo();
				startButton_Text.Text = "Start";
				exitButton_Text.Text = "Exit";
			}
			else
			{
			}
		}

        void fsButton_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            // Changing IsFullScreen raises FullScreenChanged, which resizes through
            // Content_FullScreenChanged.
            content.IsFullScreen = !content.IsFullScreen;
            if (content.IsFullScreen)
                fullScreenButton_Text.Text = "Fullscreen : on";
            else
              fullScreenButton_Text.Text = "Fullscreen : off";

        }

		// resize callback
		void Page_SizeChanged( object sender, SizeChangedEventArgs e )
		{
			// Fits an 800 by 600 design area into the page. For 1000 by 600: w = 1.25, h = 1.0, sc
			// = 1.0, translate.X = (1000 - 800) / 2 = 100, translate.Y = 0.
			float h = (float)(this.ActualHeight / 600);
			float w = (float)(this.ActualWidth / 800);

            float sc = Math.Min(w, h);
            // Before layout the size can be zero; returning here avoids a zero scale that would
            // make the canvases invisible.
            if (sc <= 0) return;
            
            
            translate.X = (ActualWidth - (800 * sc)) / 2;
			translate.Y = (ActualHeight - (600 * sc)) / 2;
			scale.ScaleX = sc;
			scale.ScaleY = sc;


			// The same factor is recomputed for gamecanvas and bgcanvas, so all three canvases get
			// identical transforms.
			h = (float)(this.ActualHeight / 600);
			w = (float)(this.ActualWidth / 800);

            sc = Math.Min(w, h);
            if (sc <= 0) return;
            
            
            gamecanvas_translate.X = (ActualWidth - (800 * sc)) / 2;
			gamecanvas_translate.Y = (ActualHeight - (600 * sc)) / 2;
			gamecanvas_scale.ScaleX = sc;
			gamecanvas_scale.ScaleY = sc;
            
            h = (float)(this.ActualHeight / 600);
			w = (float)(this.ActualWidth / 800);

            sc = Math.Min(w, h);
            if (sc <= 0) return;
            
            
            bgcanvas_translate.X = (ActualWidth - (800 * sc)) / 2;
			bgcanvas_translate.Y = (ActualHeight - (600 * sc)) / 2;
			bgcanvas_scale.ScaleX = sc;
			bgcanvas_scale.ScaleY = sc;

			// Receives the raw page width in pixels, not the scaled 800-wide design width.
			game.ScreenWidth = (int)ActualWidth;

		}



		void gameLoop_Update( TimeSpan ElapsedTime )
		{
			// game pause
			if ( ( KeyMgr.Down( Key.P ) || KeyMgr.Down( Key.Escape ) ) && pause == false )
			{
				pause = true;
				// A hidden menu is shown with labels matching demo_mode and an arrow cursor; a
				// visible one is hidden with no cursor.
				if ( canvas.Visibility == Visibility.Collapsed )
				{
					if ( game.demo_mode == false )
					{
						startButton_Text.Text = "Resume";
						exitButton_Text.Text = "Main menu";
					}
					else
					{
						startButton_Text.Text = "Start";
						exitButton_Text.Text = "Exit";
					}

					canvas.Visibility = Visibility.Visible;
					parentCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
				}
				else
				{
					canvas.Visibility = Visibility.Collapsed;
					parentCanvas.Cursor = System.Windows.Input.Cursors.None;
				}
			}
			// Once P and Esc are let go, the next press toggles the menu again.
			else if ( !KeyMgr.Down( Key.P ) && !KeyMgr.Down( Key.Escape ) )
				pause = false;

			// Menu visibility is the single source of game.pause: hidden means running, visible
			// means paused.
			if ( canvas.Visibility == Visibility.Collapsed )
			{
				// While demo_mode is true, a hidden menu is shown again on this same tick, so the
				// menu stays up during the demo.
				if ( game.demo_mode == true )
				{
					startButton_Text.Text = "Start";
					exitButton_Text.Text = "Exit";
					canvas.Visibility = Visibility.Visible;
					parentCanvas.Cursor = System.Windows.Input.Cursors.Arrow;
				}

				game.pause = false;
			}
			else
			{
				game.pause = true;
			}

			level_text.Text = lvl_text;
			livecount.Text = "life " + game.life_count.ToString() + "       ('P' or Esc for pause)";
			// Update runs even while paused; the pause flag set above is passed to Game through
			// game.pause, not by skipping this call.
			game.Update( ElapsedTime );
		}

		// Music roll
		public void Loop_Music( object sender, EventArgs e )
		{

		}

	}


}
