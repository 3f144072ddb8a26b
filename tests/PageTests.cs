/*
 * Tests the brick game end to end through PageSession. Each test opens a fresh session, drives it
 * with host clicks, keys and mouse moves, and waits on game state read on the UI thread. The tests
 * cover the demo behind the menu, starting and clearing levels, prizes, lost lives, pausing, the
 * menu toggles, and HTTP.Post against a local HttpListener. Prize rolls are fixed by putting a
 * ScriptedRandom into Game.random. Bricks are destroyed directly with TakeAwayAllLife, so the
 * tests move through levels without aiming the ball.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using OnlineGame;
using Physics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The brick game's jobs, through Page as the plug-in shows it.
    /// </summary>
    public class PageTests
    {
        [Fact]
        public void DemoPlaysBehindTheMenuAndFpsShowsARate()
        {
            using (PageSession s = new PageSession())
            {
                s.WaitUntil(g => !g.loading, "the demo to load");
                // The summed Life over all bricks is the baseline. Any hit lowers it, even one
                // that does not break a brick.
                int lives = s.On(g => PageSession.Bricks(g.world).Sum(b => b.Life));
                // Single also fails the test if the demo holds more or fewer than one DemoBall.
                double x = s.On(g => PageSession.Items<DemoBall>(g.world.DynamicObjects).Single().pos.x);
                s.WaitUntil(g => PageSession.Items<DemoBall>(g.world.DynamicObjects).Single().pos.x != x, "the demo ball to move");
                s.WaitUntil(g => PageSession.Bricks(g.world).Sum(b => b.Life) < lives, "the demo ball to hit a brick");
                Assert.Equal(Visibility.Visible, s.Host.Invoke(() => ((Canvas)s.Page.FindName("canvas")).Visibility));
                Assert.True(s.On(g => g.demo_mode));

                Fps fps = s.Host.Invoke(() => ((Canvas)s.Page.FindName("bgcanvas")).Children.OfType<Fps>().Single());
                s.WaitUntil(g => ((TextBlock)fps.FindName("text")).Text.StartsWith("FPS: "), "the FPS counter");
                // The text is "FPS: " followed by a number. Substring(5) drops that five-character
                // prefix so the rest parses, and a rate above zero shows that frames are being
                // counted.
                Assert.True(int.Parse(s.Host.Invoke(() => ((TextBlock)fps.FindName("text")).Text).Substring(5)) > 0);
            }
        }

        [Fact]
        public void StartLoadsLevelOneWithTheBallOnThePaddle()
        {
            using (PageSession s = new PageSession())
            {
                s.WaitForDemo();
                s.Host.Execute("click startButton");
                // lvl_text is static on Page, so this condition ignores g.
                s.WaitUntil(g => Page.lvl_text == "LEVEL 1", "the level banner");
                Assert.Contains("level_text: LEVEL 1", s.Host.Execute("show"));
                s.WaitUntil(g => !g.loading, "the level to load");
                Assert.Equal(Visibility.Collapsed, s.Host.Invoke(() => ((Canvas)s.Page.FindName("canvas")).Visibility));

                s.Host.MouseMove(300, 300);
                s.WaitUntil(g => s.Paddle(g).pos.x == 300, "the paddle to follow the mouse");
                // With the mouse at x 300, the paddle's pos.x becomes exactly 300, and the
                // unlaunched ball sits ten to its left at 290.
                s.WaitUntil(g => PageSession.Items<Ball>(g.world.DynamicObjects).Single().pos.x == 290, "the ball to ride the paddle");
                s.Host.Execute("click gamecanvas");
                // Clicking the canvas launches the ball. A y below 450 shows it has left the
                // paddle and is moving up.
                s.WaitUntil(g => PageSession.Items<Ball>(g.world.DynamicObjects).Single().pos.y < 450, "the ball to fly");
            }
        }

        [Fact]
        public void HitsBreakBricksAndClearedLevelsLeadToTheDemo()
        {
            using (PageSession s = new PageSession())
            {
                s.StartLevel();
                s.Host.MouseMove(400, 300);
                int bricks = s.On(g => Brick.brick_count);
                // Before launching, the test waits for a ball resting at the mouse's x of 400 and
                // at y 523.
                s.WaitUntil(g => PageSession.Items<Ball>(g.world.DynamicObjects).Any(b => b.pos.y == 523 && b.pos.x == 400), "the ball on the paddle");
                s.Host.Execute("click gamecanvas");
                // brick_count is static. A drop of exactly one shows that the first shot broke a
                // single brick.
                s.WaitUntil(g => Brick.brick_count == bricks - 1, "the ball to break the bottom brick");

                // The session starts on level 1. Each pass clears the current level and waits for
                // the next one, so this loop clears every level except the last. The last is
                // cleared after the loop, and that is expected to bring back the demo.
                for (int level = 2; level <= Levels.level.Length; level++)
                {
                    // Bricks are emptied inside Host.Invoke so the game's objects are changed on
                    // the UI thread.
                    s.Host.Invoke(() => PageSession.Bricks(s.Game.world).ForEach(b => b.TakeAwayAllLife()));
                    s.WaitUntil(g => Page.lvl_text == "LEVEL " + level, "level " + level);
                    s.WaitUntil(g => !g.loading && PageSession.Bricks(g.world).All(b => b.geombrush != null), "level " + level + " to play");
                }
                s.Host.Invoke(() => PageSession.Bricks(s.Game.world).ForEach(b => b.TakeAwayAllLife()));
                s.WaitUntil(g => g.demo_mode, "the demo after the last level");
            }
        }

        [Fact]
        public void APrizeCaughtByThePaddleTakesEffect()
        {
            using (PageSession s = new PageSession())
            {
                s.WaitForDemo();
                s.Host.Execute("click startButton");
                // The first brick's prize widens the paddle, the second's adds a life.
                s.Host.Invoke(() => Game.random = new ScriptedRandom(new[] { 0.05, 0.95, 0.05, 0.01 }));
                // The rolls are set right after the click so that they feed the level being
                // loaded. The wait then needs at least two Prize objects among the temporary
                // objects.
                s.WaitUntil(g => !g.loading && PageSession.Items<OnlineGame.Prize>(g.world.TemporaryObjects).Count > 1, "the prizes");

                s.Host.MouseMove(88, 300);
                s.WaitUntil(g => s.Paddle(g).pos.x == 88, "the paddle under the first brick");
                s.Host.Invoke(() => PageSession.Bricks(s.Game.world)[0].TakeAwayAllLife());
                // The first brick's prize falls onto the paddle at x 88, and an XW of 80 is taken
                // as the widened paddle.
                s.WaitUntil(g => s.Paddle(g).XW == 80, "the paddle to widen");

                s.Host.MouseMove(140, 300);
                s.WaitUntil(g => s.Paddle(g).pos.x == 140, "the paddle under the second brick");
                // Index 0 is used again for the second brick, relying on the broken first brick
                // dropping out of the list.
                s.Host.Invoke(() => PageSession.Bricks(s.Game.world)[0].TakeAwayAllLife());
                // The game starts with three lives (see the lost-ball test), so 4 means the caught
                // prize added one.
                s.WaitUntil(g => g.life_count == 4, "the extra life");
            }
        }

        [Fact]
        public void LostBallsCostLivesUntilTheDemo()
        {
            using (PageSession s = new PageSession())
            {
                s.StartLevel();
                // There are three lives at the start, so after each lost ball the livecount text
                // should begin with 2, then 1, then 0.
                for (int life = 2; life >= 0; life--)
                {
                    s.Host.MouseMove(400, 300);
                    s.WaitUntil(g => PageSession.Items<Ball>(g.world.DynamicObjects).Any(b => b.pos.y == 523 && b.pos.x == 400), "a ball on the paddle");
                    s.Host.Execute("click gamecanvas");
                    // The paddle moves away to x 60 after the launch so that it misses the
                    // returning ball.
                    s.Host.MouseMove(60, 300);
                    // The trailing space makes "life 1 " fail to match a longer number such as
                    // "life 10".
                    string shown = "life " + life + " ";
                    // The demo_mode alternative lets the final round pass when losing the last
                    // life goes straight to the demo. The limit is 30 seconds because a ball can
                    // take a while to fall.
                    s.WaitUntil(g => ((TextBlock)s.Page.FindName("livecount")).Text.StartsWith(shown) || g.demo_mode, "the ball to be lost", 30);
                }
                s.WaitUntil(g => g.demo_mode, "the demo");
            }
        }

        [Fact]
        public void POrEscapePausesAndResumeGoesOn()
        {
            using (PageSession s = new PageSession())
            {
                s.StartLevel();
                s.Host.Execute("key parentCanvas P");
                s.WaitUntil(g => g.pause, "the pause");
                string screen = s.Host.Execute("show");
                Assert.Contains("startButton_Text: Resume", screen);
                Assert.Contains("exitButton_Text: Main menu", screen);
                // The screen is read a second time after a pause of 100 ms, to check that the
                // pause menu's text is still there on later frames.
                Thread.Sleep(100);
                Assert.Contains("exitButton_Text: Main menu", s.Host.Execute("show"));

                s.Host.Execute("click startButton");
                s.WaitUntil(g => !g.pause, "the game to resume");
                // After resuming, the start button's text is no longer on the screen at all.
                Assert.DoesNotContain("startButton_Text", s.Host.Execute("show"));
                s.Host.Execute("key parentCanvas Escape");
                s.WaitUntil(g => g.pause, "the pause on Escape");
            }
        }

        [Fact]
        public void MenuButtonsToggleAndMainMenuReturnsToTheDemo()
        {
            using (PageSession s = new PageSession())
            {
                s.Host.Execute("click soundButton");
                Assert.Equal("Sound: off", s.Text("soundButton_Text"));
                // sound_mute and music_mute are static on Game, so they are read directly, off the
                // UI thread.
                Assert.True(Game.sound_mute);
                s.Host.Execute("click soundButton");
                Assert.Equal("Sound: on", s.Text("soundButton_Text"));
                s.Host.Execute("click musicButton");
                Assert.Equal("Music: off", s.Text("musicButton_Text"));
                Assert.True(Game.music_mute);
                s.Host.Execute("click musicButton");
                Assert.False(Game.music_mute);
                s.Host.Execute("click fullScreenButton");
                Assert.Equal("Fullscreen : on", s.Text("fullScreenButton_Text"));
                // IsFullScreen is read through Invoke so the check runs on the UI thread.
                Assert.True(s.Host.Invoke(() => Application.Current.Host.Content.IsFullScreen));

                s.StartLevel();
                s.Host.Execute("key parentCanvas P");
                s.WaitUntil(g => g.pause, "the pause");
                s.Host.Execute("click exitButton");
                s.WaitUntil(g => g.demo_mode && !g.loading, "the demo");
                string screen = s.Host.Execute("show");
                Assert.Contains("startButton_Text: Start", screen);
                Assert.Contains("exitButton_Text: Exit", screen);
            }
        }

        [Fact]
        public void HttpPostHandsTheBodyOrTheStatusBack()
        {
            // Binding to port 0 makes the OS choose a free port. The probe is then stopped so that
            // HttpListener can take the port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (HttpListener server = new HttpListener())
            using (PageSession s = new PageSession())
            {
                server.Prefixes.Add("http://127.0.0.1:" + port + "/");
                server.Start();
                // The server thread answers exactly two requests, one for each Post below. It
                // echoes the score query value in the body and returns 200 only for /save and 404
                // for any other path.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        HttpListenerContext context = server.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes("score=" + context.Request.QueryString["score"]);
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/save" ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                string answer = null;
                int uiThread = s.Host.Invoke(() => Thread.CurrentThread.ManagedThreadId);
                int callbackThread = 0;
                // The expected "score=42" can only come back if Post sends its names and values in
                // the URL's query string.
                s.Host.Invoke(() => new HTTP().Post("http://127.0.0.1:" + port + "/save", new[] { "score" }, new[] { "42" },
                    r => { answer = r; callbackThread = Thread.CurrentThread.ManagedThreadId; }));
                // SpinUntil gives up after 10 seconds. The equality check then fails with answer
                // still null.
                SpinWait.SpinUntil(() => answer != null, 10000);
                Assert.Equal("score=42", answer);
                // Comparing thread ids checks that Post runs its callback on the UI thread.
                Assert.Equal(uiThread, callbackThread);

                answer = null;
                s.Host.Invoke(() => new HTTP().Post("http://127.0.0.1:" + port + "/missing", null, null, r => answer = r));
                SpinWait.SpinUntil(() => answer != null, 10000);
                // With a 404 answer, the callback gets the text "ProtocolError" instead of the
                // body.
                Assert.Equal("ProtocolError", answer);
            }
        }
    }
}
