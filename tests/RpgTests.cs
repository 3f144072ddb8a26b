using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using OnlineGame;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The RPG's jobs, from App's start through the plug-in stand-in.
    /// </summary>
    public class RpgTests
    {
        // Rolls that keep each step free of random encounters.
        private static readonly double[] Calm = { 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99, 0.99 };

        private static int Count(string screen, string text) { return RpgSession.Count(screen, text); }

        private static void WalkToShop(RpgSession s)
        {
            s.Rolls(Calm);
            for (int i = 0; i < 7; i++)
                s.Run("click MoveEastButton");
            s.Run("click MoveEastButton", "click MoveEastButton");
        }

        [Fact]
        public void StartScreenEnablesLoadOnlyWithASave()
        {
            using (RpgSession s = new RpgSession())
            {
                string screen = s.Screen();
                Assert.Contains("WelcomeText: Welcome!", screen);
                Assert.Contains("LoadCharacterButton: (Load Character) (disabled)", screen);
                Assert.Contains("MainPageErrorBox: No saved character data exists.", screen);
                s.NewCharacter("Aria", 0);
            }
            using (RpgSession s = new RpgSession(keepSave: true))
            {
                string screen = s.Screen();
                Assert.Contains("LoadCharacterButton: (Load Character)\n", screen.Replace("\r", ""));
                Assert.DoesNotContain("No saved character data exists.", screen);
            }
        }

        [Fact]
        public void NewCharacterShowsClassAndCreatesOnTheMap()
        {
            using (RpgSession s = new RpgSession())
            {
                string screen = s.Run("click NewCharacterButton", "show");
                Assert.Contains("{Fighter | Rogue | Cleric | Wizard}", screen);
                screen = s.Run("pick NewCharacterClassSelectionComboBox 0", "click NewCharacterCreateButton", "show");
                Assert.Contains("NewCharacterStrengthValue: 18", screen);
                Assert.Contains("NewCharacterFirstSkillValue: Starts with the Power Strike skill.", screen);
                Assert.Contains("Please enter a name for the character.", screen);
                Assert.Contains("Please select a portrait.", screen);
                Assert.DoesNotContain("[MapGrid]", screen);

                screen = s.Run("pick NewCharacterPortraitSelectionComboBox 1", "type NewCharacterNameEntryBox Aria",
                    "click NewCharacterCreateButton", "show");
                Assert.Contains("CharacterMapIcon: Images/hero2.png row 5 column 7", screen);
                Assert.Contains("CharacterLabel: Aria", screen);
                Assert.Contains("DamageValueLabel: 3 - 7", screen);
                Assert.Contains("EquipmentListBox", s.Run("click EquipmentTab", "show"));
                Assert.Contains("(1)(E) Short Sword", s.Screen());
                Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("SavedCharacter.txt"));
            }
        }

        [Fact]
        public void LoadBringsTheCharacterBackOntoItsMap()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 1);
                s.Rolls(Calm);
                s.Run("click MoveEastButton", "click MoveSouthButton");
            }
            using (RpgSession s = new RpgSession(keepSave: true))
            {
                string screen = s.Run("click LoadCharacterButton", "show");
                Assert.Contains("CharacterLabel: Aria", screen);
                Assert.Contains("AglValueLabel: 18", screen);
                Assert.Contains("CharacterMapIcon: Images/hero1.png row 6 column 8", screen);
                Assert.Contains("MapBackground: Images/Maps/field.jpg", screen);
            }
        }

        [Fact]
        public void MoveButtonsMoveStopAtWallsAndChangeMaps()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 0);
                s.Rolls(Calm);
                Assert.Contains("row 5 column 7", s.Run("click MoveNorthButton", "show"));
                Assert.Contains("row 6 column 7", s.Run("click MoveSouthButton", "show"));
                Assert.Contains("row 6 column 6", s.Run("click MoveWestButton", "show"));
                s.Run("click MoveNorthButton");
                for (int i = 0; i < 8; i++)
                    s.Run("click MoveEastButton");
                string screen = s.Screen();
                Assert.Contains("MapBackground: Images/Maps/town.jpg", screen);
                Assert.Contains("CharacterMapIcon: Images/hero1.png row 5 column 1", screen);
            }
        }

        [Fact]
        public void SearchStartsAFightAndCampRestores()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 2);
                s.Rolls(0.1, 0.1);
                s.Run("click SearchButton");
                s.WaitFor("You encounter a Rat!");
                s.Run("pick SkillComboBox 0");
                s.Act("Aria", "SkillButton");
                s.WaitFor("Aria is using Heal on Aria.");
                string screen = s.FightToTheEnd("Aria");
                Assert.Contains("Aria earns 100 experience points!", s.WaitFor("experience points!"));
                Assert.Contains("Aria finds 3 coins!", s.WaitFor("coins!"));
                Assert.Contains("MagicValueLabel: 13 / 19", s.WaitFor("PlayerCurrencyValue: 53"));

                screen = s.Run("click CampButton", "show");
                Assert.Contains("You rest for the night and recover your health and magic.", screen);
                Assert.Contains("MagicValueLabel: 19 / 19", screen);
                Assert.Contains("CampButton: (Camp) (disabled)", screen);

                // The same encounter met again is a fight of its own, not a win already paid.
                s.Rolls(0.1, 0.1);
                s.Run("click SearchButton");
                s.WaitFor("Aria's turn!");
                Assert.Equal(1, Count(s.Screen(), "You win!"));
                s.FightToTheEnd("Aria");
                Assert.Equal(2, Count(s.WaitFor("Aria finds 3 coins!"), "Aria earns"));
            }
        }
    }
}
