/*
 * Runs a brick-and-ball game on a Canvas. The constructor builds one Level with a particle pool
 * and enters demo mode; Start or LoadLevel rebuild that world for the current level index. Update
 * is called every frame: it steers the bit from the mouse, applies queued transitions and steps
 * and renders the world. State passes through flags: next_level and lost_life are set outside
 * Update and consumed there, while loading blocks input and simulation until a background thread
 * clears it. Sound lives in static fields, so every Game instance shares one music element and one
 * ring of 16 effect channels.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Threading;
using Physics;

namespace OnlineGame
{
	public class Game
	{
        public static System.Windows.Controls.MediaElement[] MediaSound;
        public static int CurrentMediaFireIndex = 0;
        public static int MediaFireCount = 5;

        public static MediaElement[] MediaExplosion;
        public static int CurrentExplosionIndex = 0;
        public static int ExplosionCount = 5;

        public static MediaElement[] MediaReducible;
        public static int CurrentReducibleIndex = 0;
        public static int ReducibleCount = 5;

        public static Random random = new Random();
        public Level world = null;
        private World cell = null;
        private World bit_cell = null;
        private System.Windows.Point _position;
        private System.Windows.Point _old_position;
        public Canvas canvas;
        public static double Elapsed;
        public int num_prize = 0;
        public bool pause = false;
        public bool loading = false;
        public bool game_menu = false;
        public bool demo_mode = false;
        private bool startlevel = true;
        public bool lost_life = false;
        public bool next_level = false;
        public int life_count = 3;
        public int score = 0;
        private int level = 0;
        private int frameCounter = -1;
        private static int music_play = 1;
        private double timeSinceLastUpdate = 0;
        public static int Level = 0;
        public static string Data;
        private static bool _paused = false;
        public static List<string> Parameters = null;
        public static string URL;
        public static int Score = 0;
        private static MediaElement _music = null;
        private static MediaElement[] _fx;
        private static int _curFX;
        private static double _volume;
        private static bool _focus;
        public MediaElement sound = null;
        public bool particles = true;
        private string site = "http://localhost:88/";
        public static string error = "";
        public static bool sound_mute = false;
        public static bool music_mute = false;
        public int ScreenWidth = 0;

        private Bit bit = null;


        /// <summary>
        /// The one Level built here is reused by every later load. After one HideParticle in each
        /// particle list, the do-while adds 90 particles, with i running from 1 to 90, and then the
        /// game enters demo mode.
        /// </summary>
        public Game(Canvas canvas)
        {
            this.canvas = canvas;

            world = new Level(canvas,this);
            world.SetSize(0, 0, 800, 600);
            world.AddParticles2(new HideParticle(canvas));
            world.AddParticles(new HideParticle(canvas));

            int i = 0;
            do
            {
                i++;
                world.AddParticles(new OnlineGame.Particle(canvas));
            }
            while (i < 90);

	        LoadDemo();
        }

        /// <summary>
        /// Resets progress to the first level with three lives and zero score before loading; the
        /// instance pause flag is left as it is.
        /// </summary>
        public void Start()
        {
            game_menu = false;
            level = 0;
            life_count = 3;
            score = 0;
            LoadLevel();
        }

        /// <summary>
        /// In demo mode the menu is forced open, while during play each call toggles it; the cursor
        /// is shown only while the menu is open.
        /// </summary>
        public void ShowMenu()
        {
            if (demo_mode == true)
                game_menu = true;
            else
                game_menu = !game_menu;

            if (game_menu == true)
                canvas.Cursor = Cursors.Arrow;
            else
                canvas.Cursor = Cursors.None;

        }

        public void MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            world.MouseLeftButtonUp(sender, e);
        }

        /// <summary>
        /// Order matters here. Clearing the canvas removes every old visual, so InitSound must come
        /// after it to add its effect elements back. InitSound also nulls _music, so PlayMusic has
        /// to follow it for the new track to stay reachable by Pause and StopMusic. Zero-size AABB
        /// placeholders seed the dynamic and temporary lists before the ball is placed.
        /// </summary>
        public void LoadLevel()
        {
            num_prize = 0;
            loading = true;
            demo_mode = false;

            world.Erase();
            Ball.glue_bit = false;
	        canvas.Children.Clear();
            Brick.brick_count = 0;
            world.SetSize(0, 0, 800, 800);
            world.Init();

            world.AddCell(new World());
            
            AABB dobj = new AABB();
            dobj.SetVector(0, 0, 0, 0);
            world.AddDynamicObj(dobj);

            dobj = new AABB();
            dobj.SetVector(0, 0, 0, 0);
            world.AddTemporaryObj(dobj);

            world.Particles.HideAll();
            world.Particles.Init();
            Ball.balls_count = 0;
            Ball football = new Ball(canvas, this);
            football.SetVector(400, 526, 400, 526);
            world.AddDynamicObj(football);

            InitSound(canvas);
            // Levels rotate through tracks music1, music2 and music3, wrapping back to 1 after 3;
            // the demo uses music0.
            PlayMusic(canvas, "data/music" + music_play + ".wma");
            music_play++;
            if(music_play > 3)
                music_play = 1;
            Mute(false);

            UpdateSoundVolumes();

            // Levels.level is indexed by the zero-based level counter; once the counter passes the
            // last entry, Update loads the demo instead.
            world.Load(Levels.level[level]);
            CreateBit();
            // loading stays true until LevelLoad finishes on its own thread, so Update neither
            // reads the mouse nor steps the world while the banner shows.
            Thread t1 = new Thread(this.LevelLoad);

            t1.Start();
        }

        /// <summary>
        /// Shows the one-based level number in the banner for one second, then clears loading; it
        /// runs off the UI thread and only assigns values.
        /// </summary>
        private void LevelLoad()
        {
            Page.lvl_text = "LEVEL " + (level + 1);
            Thread.Sleep(1000);
            Page.lvl_text = "";
            loading = false;
        }

        /// <summary>
        /// Unlike LoadLevel, this sets pause, so Update skips mouse steering, while demo_mode still
        /// lets the world step. level returns to 0 here.
        /// </summary>
        public void LoadDemo()
        {
            num_prize = 0;
            pause = true;
            loading = true;
            demo_mode = true;

            world.Erase();
            world.Clear();
            world.Particles.HideAll();
            world.Particles.Init();

            canvas.Children.Clear();
            level = 0;
            Brick.brick_count = 0;
            world.SetSize(0, 0, 800, 600);
            world.AddCell(new World());
            world.Init();
            
            AABB dobj = new AABB();
            dobj.SetVector(0, 0, 0, 0);
            world.AddDynamicObj(dobj);

            dobj = new AABB();
            dobj.SetVector(0, 0, 0, 0);
            world.AddTemporaryObj(dobj);

            world.Particles.HideAll();
            world.Particles.Init();
            Ball.balls_count = 1;
            DemoBall football = new DemoBall(canvas, this);
            football.SetVector(403, 450, 400, 453);
            world.AddDynamicObj(football);

            world.Load(Levels.demo);
            
            

            InitSound(canvas);
            PlayMusic(canvas, "data/music0.wma");
            Mute(false);
           
            // The shorter 500 ms wait ends loading for the demo without showing a banner.
            Thread t1 = new Thread(this.DemoLoad);
            t1.Start();
        }

        private void DemoLoad()
        {
            Thread.Sleep(500);
            // A level started meanwhile keeps loading until its own banner ends.
            if (demo_mode)
                loading = false;
        }

        /// <summary>
        /// Has the string-argument shape of HTTP.postCallback: it loads the received XML into the
        /// world and then ends loading.
        /// </summary>
        private void OnDemoLoaded(string result)
        {
            world.Load(result);
            loading = false;
        }

        public void MouseMove(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shifts the bit's cell horizontally by dx and undoes the shift if the cell's midpoint
        /// leaves 0 to 800. For example, Xmin 0 and Xmax 800 give a midpoint of 400, and a move of
        /// 500 pushes it to 900, so the move is reverted. dy is ignored.
        /// </summary>
        public void BitMove(int dx,int dy)
        {
            if (bit_cell != null && bit != null)
            {
                bit_cell.Move(dx,0);
                if (bit_cell.Xmin + bit_cell.Xmax / 2 - bit_cell.Xmin / 2 > 800)
                    bit_cell.Move(-dx, 0);
                if (bit_cell.Xmin + bit_cell.Xmax / 2 - bit_cell.Xmin / 2 < 0)
                    bit_cell.Move(-dx, 0);
            }
        }

        /// <summary>
        /// Builds a separate cell for the bit, 800 wide and 150 high, starting at y 490. It seeds
        /// the cell with placeholder static and ornament AABBs, then adds the bit at (400,60) with
        /// the XW of 60 that Update restores after a lost life.
        /// </summary>
        public void CreateBit()
        {
            bit_cell = new World();
            bit_cell.Xmin = 0;
            bit_cell.Ymin = 490;
            bit_cell.Xmax = bit_cell.Xmin + 800;
            bit_cell.Ymax = bit_cell.Ymin + 150;
            world.AddCell(bit_cell);
            WorldItem dummy = world.CreateObj(WorldObj.aabb);
            dummy.pos.x = 10;
            dummy.pos.y = 10;
            dummy.XW = 10;
            dummy.YW = 10;
            
            bit_cell.AddStaticObj(dummy);
            dummy = world.CreateObj(WorldObj.aabb);
            dummy.pos.x = 10;
            dummy.pos.y = 10;
            dummy.XW = 10;
            dummy.YW = 10;
            bit_cell.AddOrnamentObj(dummy);

            bit = new Bit(canvas);
            bit.level = world;
            bit.pos.x = 400;
            bit.pos.y = 60;
            bit.XW = 60;
            bit.YW = 19;
            bit_cell.AddStaticObj(bit);
        }

        /// <summary>
        /// Once loading is false, each frame does exactly one of three things: start the next level
        /// (or the demo after the last one), handle a lost life, or step and render the world. A
        /// frame that handles a transition therefore neither updates nor renders.
        /// </summary>
        public void Update(TimeSpan ElapsedTime)
        {
            if (pause == false && loading == false)
            {
                _position = KeyMgr.MousePoint;
                // dx is the mouse X, scaled to the 800-wide world when the screen is narrower,
                // minus half the screen and the cell's current Xmin. For example, with ScreenWidth
                // 400 and mouse X 300: 300*2 - 400 = 200, so with Xmin 0 the cell moves by 200.
                if (ScreenWidth < 800)
                    BitMove((int)(_position.X * (800f / ScreenWidth) - bit_cell.Xmin - ScreenWidth * (800f / ScreenWidth) / 2), 0);
                else
                    BitMove((int)(_position.X - bit_cell.Xmin - ScreenWidth / 2), 0);
                _old_position = _position;
            }

	        if(loading == false)
	        {
		        if(next_level == true)
                {
			        next_level = false;
			        level++;
			        if( level >= Levels.level.Length )
			        {
				        LoadDemo();
			        }
			        else
				        LoadLevel();
		        }
		        else
		        {
			        if(lost_life == true)
			        {
				        lost_life = false;
				        // A ball is respawned only while lives remain, and the bit width and glue
				        // flag are reset along with it; at zero lives the demo is loaded instead.
				        life_count--;
                        if (life_count > 0)
				        {
                            Ball.balls_count = 0;
                            Ball football = new Ball(canvas, this);
					        football.SetVector(400,526,400,526);
					        world.AddDynamicObj(football );
					        bit.XW = 60;
                            Ball.glue_bit = false;

				        }

				        if( life_count <= 0 )
				        {
					        LoadDemo();
				        }
			        }
			        else
			        {
                        // The demo keeps simulating even though LoadDemo sets pause.
                        if (pause == false || demo_mode == true)
                        {
                            world.Update(new TimeSpan(), ElapsedTime);
                        }
                        world.Render();
                        // Modifiers are cleared after each rendered frame, so they read as down
                        // for at most one frame after a key-down event.
                        KeyMgr.ClearModifiers();
                    }
                }
	        }
        }

        /// <summary>
        /// Static and separate from the instance pause field. It drops every recorded key and mouse
        /// press so nothing stays held across the pause, and it pauses or resumes the music when a
        /// track is loaded.
        /// </summary>
        public static void Pause(bool pause)
        {
            KeyMgr.ClearKeyPresses();
            _paused = pause;

            if (_music != null)
            {
                if (_paused == true)
                    _music.Pause();
                else
                    _music.Play();
            }
        }

        public static bool Paused()
        {
            return _paused;
        }

        /// <summary>
        /// Event handler, for when the application loses focus (for sound control)
        /// </summary>
        private void OnLostFocus(object sender, EventArgs e)
        {
            // _volume is kept while focus is away, so regaining focus restores the same level.
            _focus = false;
            UpdateSoundVolumes();
        }

        /// <summary>
        /// Event handler, for when the application gains focus (for sound control)
        /// </summary>
        private void OnGotFocus(object sender, EventArgs e)
        {
            _focus = true;
            UpdateSoundVolumes();
        }

        /// <summary>
        /// Helper function, to initialise the sound controls
        /// </summary>
        public static void InitSound(Canvas layer)
        {
            // Replaces the effect ring with 16 new MediaElements on the given layer and restarts
            // at channel 0. Forgetting _music means the next PlayMusic does not try to remove the
            // old track from the layer.
            _focus = true;
            _music = null;
            _curFX = 0;

            // Create 16 sound effects to play
            _fx = new MediaElement[16];

            for (int i = 0; i < _fx.Length; i++)
            {
                _fx[i] = new MediaElement();
                layer.Children.Add(_fx[i]);
            }

            Mute(false);
        }

        /// <summary>
        /// Helper function, plays a sound effect
        /// </summary>
        public static void PlaySound(string file)
        {
            // Assigning Source starts playback through MediaElement's AutoPlay default, with
            // Position set just past the start. Each call takes the next of the 16 channels, so a
            // 17th rapid sound reuses channel 0.
            _fx[_curFX].Source = Res.LoadSoundSource(file);
            _fx[_curFX].Position = TimeSpan.FromSeconds(0.05);
            _curFX++;

            // Loop round the sound FX channels
            if (_curFX >= _fx.Length)
                _curFX = 0;
        }

        /// <summary>
        /// Helper function ,plays background music
        /// </summary>
        public static void PlayMusic(Canvas layer, string file)
        {
            // The new track starts at half of _volume, which is 0.4 after Mute(false), until
            // UpdateSoundVolumes sets it to a third.
            if (_music != null)
                layer.Children.Remove(_music);

            _music = new MediaElement();
            _music.Volume = _volume / 2;
            layer.Children.Add(_music);

            _music.MediaEnded += new RoutedEventHandler(MusicEnded);
            _music.Source = Res.LoadSoundSource(file);
            _music.Play();
        }

        /// <summary>
        /// Helper function to stop background music
        /// </summary>
        public static void StopMusic()
        {
            if (_music != null)
                _music.Stop();

            _music = null;
        }

        /// <summary>
        /// Event handler, for when background music ends, to repeat it
        /// </summary>
        private static void MusicEnded(object sender, RoutedEventArgs e)
        {
            // Rewinds the current _music rather than the sender, which loops the track.
            _music.Position = TimeSpan.FromSeconds(0);
            _music.Play();
        }

        /// <summary>
        /// Helper function, allows us to mute or unmute the sounds
        /// </summary>
        public static void Mute(bool mute)
        {
            // Volume is either 0.8 or 0. Muting here is separate from the music_mute and
            // sound_mute flags that UpdateSoundVolumes also checks.
            _volume = 0.8;
            if (mute == true)
                _volume = 0;

            UpdateSoundVolumes();
        }

        /// <summary>
        /// Helper function, updates our sound volumes
        /// </summary>
        private static void UpdateSoundVolumes()
        {
            // Music plays at a third of the effect volume: with _volume 0.8 and focus, effects get
            // 0.8 and music about 0.27. Losing focus, or the matching mute flag, forces 0. This
            // method indexes _fx, so InitSound must have run first.
            double vol = _volume;

            if (_focus == false)
                vol = 0;

            if (_music != null)
            {
                if (music_mute == true)
                    _music.Volume = 0;
                else
                    _music.Volume = vol / 3;
            }

            // Update volume of each FX sound
            for (int i = 0; i < _fx.Length; i++)
            {
                if (sound_mute == true)
                    _fx[i].Volume = 0;
                else
                    _fx[i].Volume = vol;
            }
        }

        /// <summary>
        /// Helper function, for determining if sound is muted or not
        /// </summary>
        public static bool Muted()
        {
            // True only after Mute(true); music_mute and sound_mute do not affect it.
            return (_volume == 0);
        }
    }
}
