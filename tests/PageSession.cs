/*
 * Runs the brick game's Page in a PluginHost for tests. The constructor starts App, builds Page on
 * the host's UI thread and shows it at 800 by 600. Game state is then read through On, which runs
 * the read on that thread. WaitUntil polls a condition every 10 ms and, after the time limit,
 * fails with the rendered screen; WaitForDemo and StartLevel are built on it. Items and Bricks
 * walk the world's linked items and nested cells to list the live objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using OnlineGame;
using Physics;
using SilverlightHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Shows the brick game's Page as the plug-in would: App first, then Page as the content,
    /// Loaded raised and frames ticking.
    /// </summary>
    public class PageSession : IDisposable
    {
        public readonly PluginHost Host;
        public readonly Page Page;

        public PageSession()
        {
            Host = new PluginHost(2);
            Host.Start(() => new App());
            Page = Host.Invoke(() => new Page());
            Host.Show(Page, 800, 600);
        }

        public Game Game
        {
            // Reads Page's private game field by reflection. Callers reach it inside On or
            // Host.Invoke, so the read happens on the UI thread.
            get { return (Game)typeof(Page).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Page); }
        }

        public T On<T>(Func<Game, T> read) { return Host.Invoke(() => read(Game)); }

        public void WaitUntil(Func<Game, bool> condition, string what, int seconds = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!On(condition))
            {
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + ":\n" + Host.Execute("show"));
                Thread.Sleep(10);
            }
        }

        public string Text(string name) { return Host.Invoke(() => ((TextBlock)Page.FindName(name)).Text); }

        public OnlineGame.Bit Paddle(Game game)
        {
            return (OnlineGame.Bit)typeof(Game).GetField("bit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        // Start pressed and the level banner gone.
        // The demo loaded and its first frame played.
        public void WaitForDemo()
        {
            WaitUntil(g => !g.loading && Bricks(g.world).All(b => b.geombrush != null), "the demo to play");
        }

        public void StartLevel()
        {
            WaitForDemo();
            Host.Execute("click startButton");
            // demo_mode false is what tells the loaded level apart from the demo, because right
            // after the click the demo also has loading done and every brick drawn.
            WaitUntil(g => !g.loading && !g.demo_mode && Bricks(g.world).All(b => b.geombrush != null), "the level to load and play");
        }

        public static List<T> Items<T>(WorldItem first) where T : WorldItem
        {
            List<T> found = new List<T>();
            if (first == null)
                return found;
            // Items marked Delete are left out, but the foreach below still walks their children.
            if (first is T && !first.Delete)
                found.Add((T)first);
            foreach (WorldItem child in first)
                found.AddRange(Items<T>(child));
            return found;
        }

        public static List<OnlineGame.Brick> Bricks(World world)
        {
            // Bricks are gathered from this world's static objects, from the Cells world, and from
            // every World this one enumerates, so bricks in cells nested at any depth are found.
            List<OnlineGame.Brick> found = Items<OnlineGame.Brick>(world.StaticObjects);
            if (world.Cells != null)
                found.AddRange(Bricks(world.Cells));
            foreach (World cell in world)
                found.AddRange(Bricks(cell));
            return found;
        }

        public void Dispose() { Host.Dispose(); }
    }
}
