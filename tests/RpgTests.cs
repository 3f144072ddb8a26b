/*
 * Plays the RPG through RpgSession, starting from its opening screen and checking the text that
 * the show command prints for each control. Each session deletes the save file unless keepSave is
 * passed. Tests that need a saved character therefore create one in a first session and reopen
 * with keepSave. Rolls are scripted before moves and searches so that encounters come out the same
 * on every run. Fights are driven with Act and FightToTheEnd, which count the player's turns in
 * the chat log.
 */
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

        /// <summary>
        /// Nine steps east from the spot where a new character starts. The shop tests expect this
        /// walk to end at the Merchant.
        /// </summary>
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
                // With no save file, Load is disabled and the error box says why. NewCharacter
                // then writes the save that the second session reads.
                Assert.Contains("LoadCharacterButton: (Load Character) (disabled)", screen);
                Assert.Contains("MainPageErrorBox: No saved character data exists.", screen);
                s.NewCharacter("Aria", 0);
            }
            using (RpgSession s = new RpgSession(keepSave: true))
            {
                string screen = s.Screen();
                // Carriage returns are removed so that the label followed directly by a newline,
                // meaning "(disabled)" is gone, matches whatever line endings show uses.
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
                // Creating without a name or portrait stays on this screen and shows both
                // messages. Picking a class alone already fills the stats, with Strength 18 for
                // class 0.
                screen = s.Run("pick NewCharacterClassSelectionComboBox 0", "click NewCharacterCreateButton", "show");
                Assert.Contains("NewCharacterStrengthValue: 18", screen);
                Assert.Contains("NewCharacterFirstSkillValue: Starts with the Power Strike skill.", screen);
                Assert.Contains("Please enter a name for the character.", screen);
                Assert.Contains("Please select a portrait.", screen);
                Assert.DoesNotContain("[MapGrid]", screen);

                screen = s.Run("pick NewCharacterPortraitSelectionComboBox 1", "type NewCharacterNameEntryBox Aria",
                    "click NewCharacterCreateButton", "show");
                // Portrait 1 gives hero2.png, while the load test's portrait 0 gives hero1.png. A
                // new character stands at row 5, column 7.
                Assert.Contains("CharacterMapIcon: Images/hero2.png row 5 column 7", screen);
                Assert.Contains("CharacterLabel: Aria", screen);
                // 3 - 7 is the damage with the Short Sword equipped. The shop test shows 1 - 4
                // once the sword is sold.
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
                s.NewCharacter("Aria", 1);
            // Loaded with no step between, the character stands where it was created.
            using (RpgSession s = new RpgSession(keepSave: true))
            {
                Assert.Contains("CharacterMapIcon: Images/hero1.png row 5 column 7", s.Run("click LoadCharacterButton", "show"));
                s.Rolls(Calm);
                // One step east and one south take row 5, column 7 to row 6, column 8. The next
                // session finds the character there, so moves are saved.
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
                // North from row 5 leaves the character at row 5, because that square is blocked,
                // while south moves it to row 6.
                Assert.Contains("row 5 column 7", s.Run("click MoveNorthButton", "show"));
                Assert.Contains("row 6 column 7", s.Run("click MoveSouthButton", "show"));
                Assert.Contains("row 6 column 6", s.Run("click MoveWestButton", "show"));
                s.Run("click MoveNorthButton");
                // From row 5, column 6, eight steps east leave the field map, and the character
                // enters town at column 1.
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
                // The first low roll starts an encounter and the second picks which one. Across
                // these tests, 0.1 gives a Rat, 0.75 a Rat and a Goblin, and 0.99 a Dragon.
                s.Rolls(0.1, 0.1);
                s.Run("click SearchButton");
                s.WaitFor("You encounter a Rat!");
                // For class 2, skill index 0 is Heal, which the character casts on itself.
                s.Run("pick SkillComboBox 0");
                s.Act("Aria", "SkillButton");
                s.WaitFor("Aria is using Heal on Aria.");
                string screen = s.FightToTheEnd("Aria");
                Assert.Contains("Aria earns 100 experience points!", s.WaitFor("experience points!"));
                Assert.Contains("Aria finds 3 coins!", s.WaitFor("coins!"));
                // Magic at 13 of 19 after one Heal means Heal costs 6. 53 coins after finding 3
                // means the character started with 50.
                Assert.Contains("MagicValueLabel: 13 / 19", s.WaitFor("PlayerCurrencyValue: 53"));

                screen = s.Run("click CampButton", "show");
                Assert.Contains("You rest for the night and recover your health and magic.", screen);
                Assert.Contains("MagicValueLabel: 19 / 19", screen);
                // Camp is disabled after one use.
                Assert.Contains("CampButton: (Camp) (disabled)", screen);

                // The same encounter met again is a fight of its own, not a win already paid.
                s.Rolls(0.1, 0.1);
                s.Run("click SearchButton");
                s.WaitFor("Aria's turn!");
                // Exactly one "You win!" in the log shows that the earlier win is not counted
                // again now that the new fight has begun.
                Assert.Equal(1, RpgSession.Count(s.Screen(), "You win!"));
                s.FightToTheEnd("Aria");
                // The second win pays out again, so the log now holds two experience lines.
                Assert.Equal(2, RpgSession.Count(s.WaitFor("Aria finds 3 coins!"), "Aria earns"));

                // A roll past the total of the map's encounter chances starts no fight.
                s.Host.Invoke(() => { Encounter[] list = MainPage.currentMap.GetEncounterList(); list[4] = new Encounter(list[4].GetOpponentList(), 0); });
                // With that chance at 0, the 0.95 roll lands beyond the total.
                s.Rolls(0.1, 0.95);
                Assert.Contains("[MapGrid]", s.Run("click SearchButton", "show"));
                Assert.Empty(s.Errors);
            }
        }
        [Fact]
        public void CombatCommandsTargetsAndALostFight()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 2);
                // The Bomb is looked up by name and added directly to the inventory, so the fight
                // has an item to use.
                s.Host.Invoke(() => MainPage.playerCharacter.AddItem(MainPage.playerCharacter.GetItemWithName("Bomb"), 1));
                s.Rolls(0.1, 0.75);
                s.Run("click SearchButton");
                s.WaitFor("You encounter a Rat and a Goblin!");
                Assert.Contains("MainCompCombatNameLabel: Rat", s.Screen());
                // Clicking the first sub portrait brings the Goblin into the main panel, and the
                // Bomb message later shows it landed on the Goblin.
                Assert.Contains("MainCompCombatNameLabel: Goblin", s.Run("click SubCompACombatPortrait", "show"));

                s.Act("Aria", "DefendButton");
                s.WaitFor("Aria is defending!");
                // Picking the item in the inventory picks it for the Item command too.
                Assert.Contains("ItemComboBox: {Bomb} selected: Bomb", s.Run("pick ItemListBox 0", "show"));
                s.Act("Aria", "ItemButton");
                s.WaitFor("The Bomb deals");
                Assert.Contains("on Goblin.", s.Screen());
                Assert.Contains("ItemQuantityLabel: 0", s.Screen());
                // A roll of 0.0 makes the Run command succeed.
                s.Rolls(0.0);
                s.Act("Aria", "RunButton");
                s.WaitFor("You ran away!");
                s.WaitFor("[MapGrid]");

                s.Rolls(0.1, 0.99);
                s.Run("click SearchButton");
                s.WaitFor("You encounter a Dragon!");
                // The test issues no command here. The Dragon fight ends in a loss on its own, and
                // afterwards health is back to the full 30 / 30 on the map.
                string screen = s.WaitFor("You lose...");
                Assert.DoesNotContain("You win!", screen);
                Assert.Contains("HealthValueLabel: 30 / 30", s.WaitFor("[MapGrid]"));
            }
        }

        [Fact]
        public void FiveHundredExperienceRaisesTheLevel()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 2);
                // 450 plus the Rat's 100 reaches 550, past the 500 needed for level 2. The 50 left
                // over shows in ExperienceValueLabel.
                s.Host.Invoke(() => MainPage.playerCharacter.AddExperience(450));
                s.Rolls(0.1, 0.1);
                s.Run("click SearchButton");
                s.FightToTheEnd("Aria");
                string screen = s.WaitFor("Aria is now level 2!");
                Assert.Contains("Faith increases by 2.", screen);
                Assert.Contains("Aria learns Cure!", screen);
                screen = s.WaitFor("LevelLabel: Level 2");
                Assert.Contains("FthValueLabel: 20", screen);
                Assert.Contains("ExperienceValueLabel: 50", screen);
            }
        }

        [Fact]
        public void SkillOutOfCombatUsesMagic()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 2);
                string screen = s.Run("pick CharacterSkillComboBox 0", "click CharacterUseSkillButton", "show");
                Assert.Contains("Aria is using Heal on Aria.", screen);
                Assert.Contains("MagicValueLabel: 13 / 19", screen);
                // With Heal costing 6, magic goes from 13 to 7 to 1, so the third of these casts
                // fails.
                s.Run("click CharacterUseSkillButton", "click CharacterUseSkillButton", "click CharacterUseSkillButton");
                Assert.Contains("You do not have enough magic to use Heal", s.Screen());
            }
        }

        [Fact]
        public void ShopBuysAndSellsAgainstTheCoins()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 0);
                WalkToShop(s);
                string screen = s.Screen();
                Assert.Contains("NPCNameLabel: Merchant", screen);
                Assert.Contains("NPCEventDialogBox: Welcome traveller!", screen);

                screen = s.Run("click NPCEventBuyButton", "pick NPCShopItemsListBox 0", "show");
                // A Potion costs 15 to buy and sells for 10, so the coins go from 50 to 35 and
                // then to 45.
                Assert.Contains("NPCShopCostValue: 15", screen);
                screen = s.Run("click NPCShopBuySellButton", "show");
                Assert.Contains("Purchased Potion.", screen);
                Assert.Contains("PlayerCurrencyValue: 35", screen);
                screen = s.Run("click NPCShopEquipmentTab", "pick NPCShopEquipmentListBox 1", "click NPCShopBuySellButton", "show");
                Assert.Contains("You can't afford to purchase Great Axe.", screen);
                Assert.Contains("PlayerCurrencyValue: 35", screen);

                s.Run("click NPCShopExitButton", "click NPCEventSellButton");
                screen = s.Run("click NPCShopItemTab", "pick NPCShopItemsListBox 0", "click NPCShopBuySellButton", "show");
                Assert.Contains("You sold Potion for 10 coins.", screen);
                Assert.Contains("PlayerCurrencyValue: 45", screen);
                // Selling the only Potion empties the list. Pressing Buy/Sell with nothing
                // selected must then throw nothing.
                Assert.Contains("NPCShopItemsListBox: {} selected:", screen);
                s.Run("click NPCShopBuySellButton");
                Assert.Empty(s.Errors);
                screen = s.Run("click NPCShopEquipmentTab", "pick NPCShopEquipmentListBox 0", "click NPCShopBuySellButton", "show");
                Assert.Contains("You sold Short Sword for 20 coins.", screen);
                // Selling the equipped Short Sword drops the damage back to 1 - 4.
                Assert.Contains("DamageValueLabel: 1 - 4", screen);
                s.Run("click NPCShopExitButton", "click NPCEventButton");
                Assert.Contains("[MapGrid]", s.Screen());
            }
        }

        [Fact]
        public void InventoryUsesEquipsAndDrops()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 0);
                WalkToShop(s);
                s.Run("click NPCEventBuyButton", "pick NPCShopItemsListBox 0", "click NPCShopBuySellButton",
                    "pick NPCShopItemsListBox 1", "click NPCShopBuySellButton", "click NPCShopExitButton", "click NPCEventButton");
                // The walk to the shop buys one Potion and one Bomb.
                Assert.Contains("ItemListBox: {(1) Potion | (1) Bomb}", s.Screen());

                string screen = s.Run("pick ItemListBox 0", "click UseItemInventoryButton", "show");
                Assert.Contains("Aria uses Potion. / Potion restores", screen);
                Assert.Contains("ItemListBox: {(1) Bomb}", screen);
                screen = s.Run("pick ItemListBox 0", "click DropItemButton", "show");
                Assert.Contains("Dropped a Bomb", screen);
                Assert.Contains("ItemListBox: {} selected:", screen);

                // With no row selected, the tab and the Use Item and Equip buttons do nothing.
                screen = s.Run("click UseItemInventoryButton", "click EquipmentTab", "click UseItemInventoryButton", "show");
                Assert.Contains("UseItemInventoryButton: (Equip)", screen);
                Assert.Empty(s.Errors);
                screen = s.Run("pick EquipmentListBox 0", "show");
                // The button's text follows the selected row: Equip when nothing is selected,
                // Unequip for the equipped sword.
                Assert.Contains("UseItemInventoryButton: (Unequip)", screen);
                screen = s.Run("click UseItemInventoryButton", "show");
                // Unequipping removes the (E) mark and the sword's damage bonus. Equipping again
                // restores both.
                Assert.Contains("(1) Short Sword", screen);
                Assert.Contains("DamageValueLabel: 1 - 4", screen);
                screen = s.Run("pick EquipmentListBox 0", "click UseItemInventoryButton", "show");
                Assert.Contains("(1)(E) Short Sword", screen);
                Assert.Contains("DamageValueLabel: 3 - 7", screen);
                screen = s.Run("pick EquipmentListBox 0", "click DropItemButton", "show");
                // Dropping is refused while the item is equipped.
                Assert.Contains("You can't drop an equipped item", screen);
            }
        }

        [Fact]
        public void ChatShowsTypedText()
        {
            using (RpgSession s = new RpgSession())
            {
                s.NewCharacter("Aria", 0);
                string screen = s.Run("type ChatBox hello there", "key ChatBox Enter", "type ChatBox and again",
                    "click ChatSendButton", "show");
                // Pressing Enter in the box and clicking Send both post the text with the prefix
                // "-: ", and both leave the box empty.
                Assert.Contains("-: hello there", screen);
                Assert.Contains("-: and again", screen);
                Assert.Contains("ChatBox: \n", screen.Replace("\r", ""));
            }
        }
    }
}
