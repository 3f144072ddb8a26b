using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using System.Threading;
using SilverlightHost;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the program as the plug-in does: App on the UI thread, Startup, MainPage shown. The
    /// saved character is removed first, so no test sees another's.
    /// </summary>
    public class RpgSession : IDisposable
    {
        public readonly PluginHost Host;

        // What the program threw at App's UnhandledException, which reports it and goes on.
        public readonly List<Exception> Errors = new List<Exception>();

        public RpgSession(bool keepSave = false)
        {
            if (!keepSave)
            {
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                if (iso.FileExists("SavedCharacter.txt"))
                    iso.DeleteFile("SavedCharacter.txt");
            }
            Host = new PluginHost(5);
            Host.Start(() => new OnlineGame.App());
            Host.Invoke(() => System.Windows.Application.Current.UnhandledException += (sender, e) => Errors.Add(e.ExceptionObject));
        }

        public string Run(params string[] lines)
        {
            string output = "";
            foreach (string line in lines)
                output += Host.Execute(line);
            return output;
        }

        public string Screen() { return Run("show"); }

        /// <summary>
        /// Waits until the screen holds the text; fails with the screen when it does not.
        /// </summary>
        public string WaitFor(string text, int seconds = 20)
        {
            Stopwatch clock = Stopwatch.StartNew();
            string screen = Screen();
            while (!screen.Contains(text))
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    Assert.Fail("\"" + text + "\" not shown in:\n" + screen);
                Thread.Sleep(50);
                screen = Screen();
            }
            return screen;
        }

        /// <summary>
        /// Creates a character through the new character screen and leaves it on the map.
        /// </summary>
        public void NewCharacter(string name, int classIndex)
        {
            Run("click NewCharacterButton", "type NewCharacterNameEntryBox " + name,
                "pick NewCharacterClassSelectionComboBox " + classIndex, "pick NewCharacterPortraitSelectionComboBox 0",
                "click NewCharacterCreateButton");
        }

        /// <summary>
        /// The chance rolls that the game draws next, in order; later ones come from a seed.
        /// </summary>
        public void Rolls(params double[] rolls)
        {
            Host.Invoke(() => OnlineGame.MainPage.rnd = new ScriptedRandom(rolls));
        }

        public static int Count(string screen, string text) { return Regex.Matches(screen, Regex.Escape(text)).Count; }

        // How many of the player's turns (chat lines "NAME's turn!") have had a command.
        private int turnsActed;

        /// <summary>
        /// Waits for the player's next turn in the fight, then clicks the command button.
        /// </summary>
        public void Act(string player, string button)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int turns;
            while ((turns = Count(Screen(), player + "'s turn!")) <= turnsActed)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 20, "no turn for " + player + ":\n" + Screen());
                Thread.Sleep(50);
            }
            turnsActed = turns;
            Run("click " + button);
        }

        /// <summary>
        /// Fights each turn until the fight ends and the map is back.
        /// </summary>
        public string FightToTheEnd(string player)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int ends = Ends(Screen());
            string screen;
            while (Ends(screen = Screen()) == ends)
            {
                Assert.True(clock.Elapsed.TotalSeconds < 60, "the fight did not end:\n" + screen);
                if (Count(screen, player + "'s turn!") > turnsActed)
                    Act(player, "FightButton");
                Thread.Sleep(50);
            }
            return WaitFor("[MapGrid]");
        }

        private static int Ends(string screen)
        {
            return Count(screen, "You win!") + Count(screen, "You lose...") + Count(screen, "You ran away!");
        }

        public void Dispose() { Host.Dispose(); }
    }

    public class ScriptedRandom : Random
    {
        private readonly Queue<double> rolls;
        public ScriptedRandom(double[] rolls) : base(7) { this.rolls = new Queue<double>(rolls); }
        public override double NextDouble() { return rolls.Count > 0 ? rolls.Dequeue() : base.NextDouble(); }
    }
}
