/*
 * Runs a Silverlight role-playing game from one page. It loads skills, items, equipment, opponent
 * templates and maps from text resources into static arrays, then lets the player create or load a
 * character, walk a tile map, shop with NPCs and fight random encounters. Positions in itemList
 * and equipmentList are the indexes that the character's inventories and the save file use, so the
 * loaders keep one array slot per file line. A step onto an event tile opens a map change or a
 * shop; any other step may roll an encounter. Combat runs CombatLoop on a background thread that
 * polls playerCommand, which the combat buttons set, and sends its UI changes back through the
 * Dispatcher. The character is written to isolated storage at several points: on map changes,
 * purchases, sales, inventory actions and whenever play returns to the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.IO.IsolatedStorage;

namespace OnlineGame
{
    public partial class MainPage : UserControl
    {
        // Defines the maximum number of skills in the game.
        public const int maxSkills = 100;

        // Tells whether in mapMode or combat mode. False = combat.  true = map
        private static bool mapMode = true;

        // colors for messages in the chatbox
        private static Color systemMessageColor = Colors.Black;
        private static Color zoneMessageColor = Colors.Green;
        private static Color partyMessageColor = Colors.Cyan;
        private static Color privateMessageColor = Colors.Purple;
        /// <summary>
        /// Combat text from CombatLoop, PlayerTurn and CompTurn uses this colour. Encounter
        /// notices, rewards and out-of-combat messages use systemMessageColor instead.
        /// </summary>
        private static Color combatMessageColor = Colors.Red;

        // Used by the game.
        // Player character is the local player's character
        public static PlayerCharacter playerCharacter;
        // compTeam is the AI opponents the player is fighting
        public static AICharacter[] compTeam;
        // TurnOrder determines the order of attack
        public static GameCharacter[] turnOrder;
        // Selected comp is the comp selected by the player for attacking
        private static GameCharacter selectedComp;
        // The position in compTeam, used for selecting backup comps and temporarily for seeing if PlayerCharacter is selected
        private static int selectedCompPosition;
        // Holds the player command for processing during combat.
        public static String playerCommand;
        // What turn is it
        private static int currentTurn;
        // Used in resolving combat, whether player is alive
        private static Boolean playerAlive;
        // Used in resolving combat, whether player escaped
        private static Boolean ranAway;
        // Used in checking speed when skills are used
        private static Boolean turnOrderChanged;
        /// <summary>
        /// One shared generator serves every roll in the game: encounter checks, encounter
        /// selection, damage and healing variance, status-effect chances and escape attempts.
        /// </summary>
        public static Random rnd;
     
        // Game database and values

        // Holds the game's skills.  
        public static Skill[] skillList;
        // Holds the game's items
        public static Item[] itemList;
        // Holds the game's equipment
        public static Equipment[] equipmentList;
        // Stores all the opponents
        public static AICharacter[] opponentList;
        // Stores Game maps
        public static GameMap[] mapList;

        // In game maps and movement
        // The map the player is currently in.
        public static GameMap currentMap;
        // The player's position on the current map.
        public static Position currentPos;


        // Constructor 
        public MainPage()
        {      
            // rnd is created before anything else because the static combat and encounter methods
            // read it without checking it.
            rnd = new Random();
            // InitializeComponent must run before any named control, such as LoadCharacterButton
            // or MainPageErrorBox, is touched below.
            InitializeComponent();
     
            // A placeholder character is created before the loaders run. LoadMapList resolves shop
            // stock names through playerCharacter.GetItemWithName and GetEquipmentWithName, so
            // playerCharacter must already exist at that point.
            playerCharacter = new PlayerCharacter();
            // Load order matters. LoadMapList copies opponents out of opponentList for its
            // encounters and looks up items and equipment for its shops, so maps come last. Each
            // loader catches its own exceptions, so a broken data file leaves its array null or
            // partly filled instead of stopping the page from opening.
            LoadSkillList();
            LoadItemList();
            LoadEquipmentList();
            LoadAICharacterList();
            LoadMapList();
            // Check isolated storage to see if there is saved character data
            try
            {
                // GetUserStoreForApplication throws when the user has turned off application
                // storage. Any exception in this block is treated as that case and reported by the
                // catch below.
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                if (iso.FileExists("SavedCharacter.txt"))
                {
                    // The load button is enabled only when a save exists. LoadPlayerCharacter
                    // still checks for the file again before reading.
                    LoadCharacterButton.IsEnabled = true;
                }
                else
                {
                    LoadCharacterButton.IsEnabled = false;
                    MainPageErrorBox.Text = "No saved character data exists.";
                }
            }
            catch
            {
                LoadCharacterButton.IsEnabled = false;
                MainPageErrorBox.Text = "Please enable the application storage feature of Silverlight to save your character data";
            }
            // The start screen is shown first. The creation grid stays hidden until
            // NewCharacterButton is clicked.
            NewCharacterGrid.Visibility = Visibility.Collapsed;
            // Camping is enabled only after a search or an encounter, so the player cannot rest on
            // every step.
            CampButton.IsEnabled = false;
            // currentMap and currentPos are placeholders here. UpdateMapView replaces them from
            // the character once one is loaded or created.
            currentMap = new GameMap();
            currentPos = new Position(7,5);
            // mapMode starts true, so the first SwitchMode call moves the page into combat.
            mapMode = true;
        }

        // Save and load game state

        private string GetCurrentCharacterSaveInfo()
        {
            // Builds the save text as twelve newline-terminated lines, which LoadPlayerCharacter
            // reads back in the same order: name; class,level; experience,currency; six stats;
            // portrait,icon; skill names; mapID,x,y; weapon; body armor; shield; items; equipment.
            // Empty lists and empty equipment slots are written as NULL so that every line exists.
            // Values are joined with commas, so a value on a shared line must not contain one.
            string characterInfo = "";
            // Save name on first line
            string playerName = playerCharacter.GetName();
            characterInfo += playerName + "\n";
            // Save character class on second line
            if (playerCharacter.GetPlayerClass() == PlayerClass.Fighter)
            {
                // If the class matches none of the four branches, nothing is written before the
                // comma. The line becomes ",level", and LoadPlayerCharacter then falls back to
                // Fighter.
                characterInfo += "Fighter";
            }
            else if (playerCharacter.GetPlayerClass() == PlayerClass.Rogue)
            {
                characterInfo += "Rogue";
            }
            else if (playerCharacter.GetPlayerClass() == PlayerClass.Cleric)
            {
                characterInfo += "Cleric";
            }
            else if (playerCharacter.GetPlayerClass() == PlayerClass.Wizard)
            {
                characterInfo += "Wizard";
            }
            // write level
            characterInfo += "," + playerCharacter.GetLevel() + "\n";
            // Write expericence and currency third line
            characterInfo += playerCharacter.GetCurrentExperience() + "," + playerCharacter.GetCurrentCurrencyAmount() + "\n";
            // Write stats on 4th line
            characterInfo += playerCharacter.GetStrength() + "," + playerCharacter.GetStamina() + "," + playerCharacter.GetAgility()
                + "," + playerCharacter.GetIntelligence() + "," + playerCharacter.GetFaith() + "," + playerCharacter.GetPersona() + "\n";
            // Write portrait and icon filenames on 5th line
            // Get portrait filename
            string imageURIString = playerCharacter.GetPortrait().UriSource.OriginalString;
            // Get just text after / in URI for filename
            String[] tokens = imageURIString.Split('/');
            // Only the last path segment is kept, and LoadPlayerCharacter puts "Images/" back in
            // front. For example, "Images/hero.png" is saved as "hero.png" and reloads as
            // "Images/hero.png". Portraits and icons must therefore sit directly under Images/.
            characterInfo += tokens[tokens.Length-1];
            // Get icon filename
            imageURIString = playerCharacter.GetIcon().UriSource.OriginalString;
            // Get just text after / in URI for filename
            String[] tokens2 = imageURIString.Split('/');
            characterInfo += "," + tokens2[tokens2.Length - 1] + "\n";
            // Write skills on 6th line
            String currentSkillsKnown = "";
            Boolean firstSkillWritten = false;
            // Known skills are saved by name, in skillList order. For example, knowing skills 0
            // and 3 writes their two names separated by a comma, and the loader passes each name
            // back to AddSkill.
            for (int i = 0; i < playerCharacter.GetSkillsKnown().Length; i++)
            {
                if (playerCharacter.IsSkillKnown(i))
                {
                    if (firstSkillWritten)
                    {
                        currentSkillsKnown += ",";
                    }
                    currentSkillsKnown += skillList[i].GetSkillName();
                    firstSkillWritten = true;
                }
            }
            // An empty string marks no skills written. NULL takes its place so the loader can tell
            // an empty list from a line it failed to read.
            if (currentSkillsKnown.Equals(""))
            {
                currentSkillsKnown = "NULL";
            }
            characterInfo += currentSkillsKnown + "\n";
            // Write Map ID and location on 7th line
            characterInfo += playerCharacter.GetCurrentMap().GetMapID() + ",";
            
            // The position comes from currentPos, which the Move methods update, while the map
            // comes from the character. MapMove and UpdateMapView keep the two in step.
            characterInfo += currentPos.X + "," + currentPos.Y + "\n";
            // Write equipped weapon on 8th line
            if (playerCharacter.GetEquippedWeapon() == null)
            {
                // An empty weapon slot is written as NULL. Otherwise the item's name is written,
                // and the loader turns it back into an equipmentList index with
                // GetEquipmentWithName.
                characterInfo += "NULL";
            }
            else
            {
                characterInfo += playerCharacter.GetEquippedWeapon().GetItemName();
            }
            characterInfo += "\n";
            // Write equipped body armor on 9th line
            if (playerCharacter.GetEquippedBodyArmor() == null)
            {
               characterInfo+= "NULL";
            }
            else
            {
                characterInfo+= playerCharacter.GetEquippedBodyArmor().GetItemName();
            }
            characterInfo += "\n";
            // Write equipped shield on 10th line
            if (playerCharacter.GetEquippedShield() == null)
            {
                characterInfo += "NULL";
            }
            else
            {
                characterInfo += playerCharacter.GetEquippedShield().GetItemName();
            }
            characterInfo += "\n";
            // Write Items on 11th line formatted "ItemNum:Quantity,ItemNum:Quantity,ItemNum:Qantity"
            String currentItems = "";
            Boolean firstItemWritten = false;
            // Items are saved as index:quantity pairs into itemList; for example, "0:3,4:1" means
            // three of item 0 and one of item 4. Reordering Items.txt therefore changes what an
            // existing save loads.
            for (int i = 0; i < playerCharacter.GetItemInventory().Length; i++)
            {
                if (playerCharacter.HasItem(i))
                {
                    if (firstItemWritten)
                    {
                        currentItems += ",";
                    }
                    // The index, not the name, is written here, unlike the equipped slots above,
                    // which are saved by name.
                    currentItems += i + ":" + playerCharacter.GetItemQuantity(i);
                    firstItemWritten = true;
                }
            }
            if (currentItems.Equals(""))
            {
                currentItems = "NULL";
            }
            characterInfo += currentItems + "\n";
            // Write equipment on 12th line formatted "EquipmentNum:Quantity,EquipmentNum:Quantity,EquipmentNum:Qantity"
            String currentEquipment = "";
            Boolean firstEquipmentWritten = false;
            // Equipment uses the same index:quantity form as items, with indexes into
            // equipmentList.
            for (int i = 0; i < playerCharacter.GetEquipmentInventory().Length; i++)
            {
                if (playerCharacter.HasEquipment(i))
                {
                    if (firstEquipmentWritten)
                    {
                        currentEquipment += ",";
                    }
                    currentEquipment += i + ":" + playerCharacter.GetEquipmentQuantity(i);
                    firstEquipmentWritten = true;
                }
            }
            if (currentEquipment.Equals(""))
            {
                currentEquipment = "NULL";
            }
            characterInfo += currentEquipment + "\n";
            // The text ends with a newline after the twelfth line. The reader never reads past
            // that line.
            return characterInfo;
        }

        private void SavePlayerCharacter()
        {
            // FileMode.Create truncates any older save, so a shorter text leaves no stale lines
            // behind. Every exception is swallowed: when storage is unavailable, play continues
            // without saving and without a message.
            try
            {
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                using (IsolatedStorageFileStream stream = iso.OpenFile("SavedCharacter.txt", System.IO.FileMode.Create))
                {
                    // writer.Close flushes the buffered text into the stream. Without it, the
                    // using block would dispose the stream before anything had been written.
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(GetCurrentCharacterSaveInfo());
                    writer.Close();
                }
            }
            catch
            {
            }
        }

        private bool LoadPlayerCharacter()
        {
            // Reads the twelve lines in the order GetCurrentCharacterSaveInfo writes them and
            // builds a fresh PlayerCharacter. playerCharacter is replaced only after every line
            // has been parsed, so a failure anywhere leaves the current character unchanged. A
            // missing file returns false with no message. Any exception returns false with an
            // error message; examples are a short file (ReadLine gives null and Split throws) or a
            // non-numeric field.
            try
            {
                IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();
                if (iso.FileExists("SavedCharacter.txt"))
                {
                    using (IsolatedStorageFileStream stream = iso.OpenFile("SavedCharacter.txt", System.IO.FileMode.Open))
                    {
                        StreamReader reader = new StreamReader(stream);
                        // Load name from first line
                        String currentLine = reader.ReadLine();
                        String playerNameIn = currentLine;
                        // Load class from 2nd line
                        currentLine = reader.ReadLine();
                        String[] tokens;
                        tokens = currentLine.Split(',');
                        // Fighter is the fallback for any unrecognised class word, including the
                        // empty word written when the class was unknown at save time.
                        PlayerClass playerClassIn = PlayerClass.Fighter;
                        if (tokens[0].Equals("Fighter"))
                        {
                            playerClassIn = PlayerClass.Fighter;
                        }
                        else if (tokens[0].Equals("Rogue"))
                        {
                            playerClassIn = PlayerClass.Rogue;
                        }
                        else if (tokens[0].Equals("Cleric"))
                        {
                            playerClassIn = PlayerClass.Cleric;
                        }
                        else if (tokens[0].Equals("Wizard"))
                        {
                            playerClassIn = PlayerClass.Wizard;
                        }
                        // The level is the second field of the class line, as in "Rogue,4".
                        int tempLevelIn = Convert.ToInt32(tokens[1]);
                        // Load experience and currency from 3rd line
                        currentLine = reader.ReadLine();
                        tokens = currentLine.Split(',');
                        int experienceIn = Convert.ToInt32(tokens[0]);
                        int currencyAmountIn = Convert.ToInt32(tokens[1]);
                        // Load stats from 4h line
                        currentLine = reader.ReadLine();
                        tokens = currentLine.Split(',');
                        // The six stats are read in the order Str, Sta, Agl, Int, Fth, Prs,
                        // matching the save writer and the PlayerCharacter constructor argument
                        // order.
                        int tempStrIn = Convert.ToInt32(tokens[0]);
                        int tempStaIn = Convert.ToInt32(tokens[1]);
                        int tempAglIn = Convert.ToInt32(tokens[2]);
                        int tempIntIn = Convert.ToInt32(tokens[3]);
                        int tempFthIn = Convert.ToInt32(tokens[4]);
                        int tempPrsIn = Convert.ToInt32(tokens[5]);
                        // Should hepefully generate a character exactly like before, missing only skills at this point
                        PlayerCharacter tempCharacter = new PlayerCharacter(playerNameIn, playerClassIn, tempLevelIn, tempStrIn,
                                                                                                         tempStaIn, tempAglIn, tempIntIn,
                                                                                                         tempFthIn, tempPrsIn,
                                                                                                         experienceIn,
                                                                                                         currencyAmountIn);
                        // Load Stored portrait and assign to the new character
                        currentLine = reader.ReadLine();
                        tokens = currentLine.Split(',');
                        String storedPortrait = tokens[0];
                        String storedIcon = tokens[1];
                        // RelativeOrAbsolute lets the stored name resolve against the application
                        // package, in the same way as the creation screen's portraits.
                        BitmapImage storedPortraitImage = new BitmapImage(new Uri("Images/" + storedPortrait, UriKind.RelativeOrAbsolute));
                        BitmapImage storedIconImage = new BitmapImage(new Uri("Images/" + storedIcon, UriKind.RelativeOrAbsolute));
                        tempCharacter.SetPortrait(storedPortraitImage);
                        tempCharacter.SetIcon(storedIconImage);
                        // Load skills on 6th line
                        currentLine = reader.ReadLine();
                        // NULL means no skills. Otherwise each comma-separated skill name is added
                        // by name.
                        if (!currentLine.Equals("NULL"))
                        {
                            tokens = currentLine.Split(',');
                            for (int i = 0; i < tokens.Length; i++)
                            {
                                tempCharacter.AddSkill(tokens[i]);
                            }
                        }
                        // Get character map/position from 7th line
                        currentLine = reader.ReadLine();
                        tokens = currentLine.Split(',');
                        // GetMapWithID returns null when no loaded map has the saved ID.
                        GameMap characterMap = GetMapWithID(tokens[0]);
                        // The position is read as x then y, the same order the writer used for
                        // currentPos.
                        Position characterPosition = new Position(Convert.ToInt32(tokens[1]), Convert.ToInt32(tokens[2]));
                        tempCharacter.SetCurrentMap(characterMap);
                        tempCharacter.SetCurrentPosition(characterPosition);
                        // Get weapon from 8th line
                        currentLine = reader.ReadLine();
                        if (!currentLine.Equals("NULL"))
                        {
                            // The weapon line holds a name. GetEquipmentWithName turns it into an
                            // equipmentList index, and the cast needs that entry to be a Weapon;
                            // otherwise the InvalidCastException goes to the catch and the load
                            // fails.
                            Weapon weaponIn = (Weapon)equipmentList[tempCharacter.GetEquipmentWithName(currentLine)];
                            tempCharacter.Equip(weaponIn);
                        }
                        // Get Body Armor from 9th line
                        currentLine = reader.ReadLine();
                        if (!currentLine.Equals("NULL"))
                        {
                            // Body armor is stored by name and cast to Armor. GetArmorType at data
                            // load decides whether an Armor entry is body armor or a shield.
                            Armor bodyArmorIn = (Armor)equipmentList[tempCharacter.GetEquipmentWithName(currentLine)];
                            tempCharacter.Equip(bodyArmorIn);
                        }
                        // Get Shield From 10th line
                        currentLine = reader.ReadLine();
                        if (!currentLine.Equals("NULL"))
                        {
                            // The shield line uses the same Armor cast as body armor. The equipped
                            // slot it lands in depends on that Armor's own type.
                            Armor shieldIn = (Armor)equipmentList[tempCharacter.GetEquipmentWithName(currentLine)];
                            tempCharacter.Equip(shieldIn);
                        }
                        // Get Arrray of items from 11th line
                        currentLine = reader.ReadLine();
                        if (!currentLine.Equals("NULL"))
                        {
                            // Each item token is "index:quantity". For example, "2:5" becomes
                            // AddItem(2, 5).
                            tokens = currentLine.Split(',');
                            for (int i = 0; i < tokens.Length; i++)
                            {
                                String[] itemData = tokens[i].Split(':');
                                tempCharacter.AddItem(Convert.ToInt32(itemData[0]), Convert.ToInt32(itemData[1]));
                            }
                        }
                        // Get Equipment from 12th line
                        currentLine = reader.ReadLine();
                        if (!currentLine.Equals("NULL"))
                        {
                            tokens = currentLine.Split(',');
                            for (int i = 0; i < tokens.Length; i++)
                            {
                                String[] equipmentData = tokens[i].Split(':');
                                // Equipment tokens are "index:quantity" as well, and are passed to
                                // AddEquipment.
                                tempCharacter.AddEquipment(Convert.ToInt32(equipmentData[0]), Convert.ToInt32(equipmentData[1]));
                            }
                        }
                        // Only now, after every line has parsed, does the loaded character replace
                        // the current one.
                        playerCharacter = tempCharacter;
                    }
                }
                else
                {
                    return false;
                }

            }
            catch
            {
                // Any parse or storage failure ends up here. The start screen stays up with this
                // message.
                MainPageErrorBox.Text = "Error in loading character.";
                return false;
            }
            return true;
        }

        // load in game data

        
        public AICharacter GetCopyOfAIFromList(int indexInList)
        {
            // Returns a new opponent of the same AI subclass as the template at indexInList. The
            // copy gets the template's name, stats, currency, portrait, damage range, armor and
            // skills, so fights change the copy's health and status, not the template's. A
            // template of any other subclass gives null, and an index outside opponentList throws.
            AICharacter AIFromList = opponentList[indexInList];
            AICharacter charToReturn;
            if (AIFromList is AttackerAI)
            {
                charToReturn = new AttackerAI(AIFromList.GetName(),
                                                                                    AIFromList.GetStrength(), AIFromList.GetStamina(), AIFromList.GetAgility(),
                                                                                    AIFromList.GetIntelligence(), AIFromList.GetFaith(), AIFromList.GetPersona(),
                                                                                    AIFromList.GetCurrencyCarried());
            }
            else if (AIFromList is BalancedAI)
            {
                charToReturn = new BalancedAI(AIFromList.GetName(),
                                                                                    AIFromList.GetStrength(), AIFromList.GetStamina(), AIFromList.GetAgility(),
                                                                                    AIFromList.GetIntelligence(), AIFromList.GetFaith(), AIFromList.GetPersona(),
                                                                                    AIFromList.GetCurrencyCarried());
            }
            else if (AIFromList is DefenderAI)
            {
                charToReturn = new DefenderAI(AIFromList.GetName(),
                                                                                    AIFromList.GetStrength(), AIFromList.GetStamina(), AIFromList.GetAgility(),
                                                                                    AIFromList.GetIntelligence(), AIFromList.GetFaith(), AIFromList.GetPersona(),
                                                                                    AIFromList.GetCurrencyCarried());
            }
            else if (AIFromList is HealerAI)
            {
                charToReturn = new HealerAI(AIFromList.GetName(),
                                                                                    AIFromList.GetStrength(), AIFromList.GetStamina(), AIFromList.GetAgility(),
                                                                                    AIFromList.GetIntelligence(), AIFromList.GetFaith(), AIFromList.GetPersona(),
                                                                                    AIFromList.GetCurrencyCarried());
            }
            else
            {
                charToReturn = null;
            }
            // Only a built copy gets the remaining properties. The null result for an unknown
            // subclass is passed straight back.
            if (charToReturn != null)
            {
                charToReturn.SetPortrait(AIFromList.GetPortrait());
                charToReturn.SetDamage(AIFromList.GetMinDamage(), AIFromList.GetMaxDamage());
                charToReturn.SetArmor(AIFromList.GetArmor());
                Boolean[] skillsKnown = AIFromList.GetSkillsKnown();
                // Skills are copied by index, across the template's whole known-skills array, so
                // the copy knows exactly the same skills.
                for (int i = 0; i < skillsKnown.Length; i++)
                {
                    if (skillsKnown[i])
                    {
                        charToReturn.AddSkill(i);
                    }
                }
                // The level is recomputed after the skills are added, so it reflects both stats
                // and skills, as in LoadAICharacterList.
                charToReturn.DetermineLevel();
            }
            return charToReturn;
        }


        public AICharacter GetCopyOfAIFromList(String AINameIn)
        {
            // position defaults to 0. A name that matches no template, such as a misspelling in an
            // encounter file, therefore gives a copy of the first opponent.
            int position = 0;
            for (int i = 0; i < opponentList.Length; i++)
            {
                // Null slots are skipped; they are left behind when LoadAICharacterList stopped
                // partway. The comparison is ordinal and case-sensitive.
                if (opponentList[i] != null && opponentList[i].GetName().Equals(AINameIn))
                {
                    position = i;
                    break;
                }
            }
            // The first matching template wins when two opponents share a name.
            return GetCopyOfAIFromList(position);
        }



        private void LoadMapList()
        {
            // Each line of Maps.txt describes one map as: name,background image,layout
            // file,encounter rate,encounter file. The background is resolved under Images/Maps/,
            // and the other two files under GameData/Maps/. One try covers all maps, so an
            // exception stops the loading, leaves the remaining mapList slots null and writes the
            // exception to the console.
            try
            {
                // Open and read the maps file
                // Initialize with count of lines in the configuration file
                Uri configURI = new Uri("GameData/Maps/Maps.txt", UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = reader.ReadLine();
                int arrayIndex = 0;
                String[] tokenArray;
                // The array is sized by counting lines first, so the Nth line of Maps.txt becomes
                // mapList[N-1]. CreateNewCharacter puts new characters on mapList[0], the first
                // line.
                mapList = new GameMap[CountLinesInFile(configURI)];
                while (currentLine != null)
                {
                    // Read One line and get information
                    tokenArray = currentLine.Split(',');
                    String mapName = tokenArray[0];
                    String backgroundImageURIString = "Images/Maps/" + tokenArray[1];
                    BitmapImage mapBackground = new BitmapImage(new Uri(backgroundImageURIString, UriKind.RelativeOrAbsolute));
                    // The encounter rate is a probability compared with rnd.NextDouble() on each
                    // plain step and each search. For example, 0.1 starts encounter selection on
                    // about one step in ten.
                    float encounterRateIn = Convert.ToSingle(tokenArray[3]);
                    // Load encounters
                    String encounterFileIn = "GameData/Maps/" + tokenArray[4];
                    Uri encounterFile = new Uri(encounterFileIn, UriKind.RelativeOrAbsolute);
                    Encounter[] encounters = LoadEncounterList(encounterFile);
                    // Load map moveable positions
                    String mapFileString = "GameData/Maps/" + tokenArray[2];
                    Uri mapFileUri = new Uri(mapFileString, UriKind.RelativeOrAbsolute);
                    StreamReader mapReader = new StreamReader(Application.GetResourceStream(mapFileUri).Stream);
                    String mapLine = mapReader.ReadLine();
                    // The grid is indexed [x, y], the same order Position uses for MoveIsValid.
                    bool[,] moveableArray = new bool[GameMap.MAP_WIDTH, GameMap.MAP_LENGTH];
                    // The first grid line of the layout file is stored as the highest y, and each
                    // following line one row lower. This matches UpdateMapView, which draws y at
                    // grid row 9 - y, so y grows upward on screen.
                    for (int i = GameMap.MAP_LENGTH - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < GameMap.MAP_WIDTH; j++)
                        {
                            // Only 'X' blocks a tile; any other character, including a space, is
                            // walkable. Every grid line needs at least MAP_WIDTH characters, or
                            // the indexing throws.
                            if (mapLine[j] == 'X')
                            {
                                moveableArray[j, i] = false;
                            }
                            else
                            {
                                moveableArray[j, i] = true;
                            }
                        }
                        // After the last grid row has been read, mapLine holds the first event
                        // line, or null if the map has no events.
                        mapLine = mapReader.ReadLine();
                    }
                    // The map is constructed before its events are read, because each event is
                    // attached to mapList[arrayIndex].
                    mapList[arrayIndex] = new GameMap(mapBackground, moveableArray, mapName, encounterRateIn, encounters);
                    // Load map events
                    while (mapLine != null)
                    {
                        // Every event line starts with type,x,y. The fields after those three
                        // depend on the type.
                        tokenArray = mapLine.Split(',');
                        // Should always have the event type and location.
                        Position eventLocation = new Position(Convert.ToInt32(tokenArray[1]), Convert.ToInt32(tokenArray[2]));
                        // Move event
                        if (tokenArray[0] == "MM")
                        {
                            // A move event reads type,x,y,targetMapID,targetX,targetY. The target
                            // ID is not checked here; MapMove ignores the event if no loaded map
                            // has that ID.
                            String mapIDIn = tokenArray[3];
                            Position moveAreaPosition = new Position(Convert.ToInt32(tokenArray[4]), Convert.ToInt32(tokenArray[5]));
                            MapMoveEvent tempEvent = new MapMoveEvent(mapIDIn, moveAreaPosition);
                            mapList[arrayIndex].AddMapMoveEvent(tempEvent, eventLocation);
                        }
                        // Shop Event
                        else if (tokenArray[0] == "Shop")
                        {
                            // A shop event reads
                            // type,x,y,npcName,portrait,priceMultiplier,shopFile,dialog. Dialog
                            // lines are separated by '|' because commas separate the fields.
                            String NPCNameIn = tokenArray[3];
                            String[] NPCDialog = tokenArray[7].Split('|');
                            String NPCPortraitIn = tokenArray[4];
                            BitmapImage portraitImage = new BitmapImage(new Uri("Images/" + NPCPortraitIn, UriKind.RelativeOrAbsolute));
                            String shopFileIn = tokenArray[6];
                            Uri shopFile = new Uri("GameData/Shops/" + shopFileIn, UriKind.RelativeOrAbsolute);
                            StreamReader shopReader = new StreamReader(Application.GetResourceStream(shopFile).Stream);
                            Item[] itemInventory = new Item[0];
                            Equipment[] equipmentInventory = new Equipment[0];
                            String shopInventoryLine = shopReader.ReadLine();
                            while (shopInventoryLine != null)
                            {
                                String[] shopLineTokens = shopInventoryLine.Split(',');
                                // An "I" line lists item names after the tag. A later "I" line
                                // replaces the earlier list instead of adding to it. Names resolve
                                // through playerCharacter.GetItemWithName, which is why the
                                // placeholder character must exist before this loader runs.
                                if (shopLineTokens[0] == "I")
                                {
                                    itemInventory = new Item[shopLineTokens.Length - 1];
                                    for (int i = 1; i < shopLineTokens.Length; i++)
                                    {
                                        itemInventory[i-1] = itemList[playerCharacter.GetItemWithName(shopLineTokens[i])];
                                    }
                                }
                                else if (shopLineTokens[0] == "E")
                                {
                                    equipmentInventory = new Equipment[shopLineTokens.Length - 1];
                                    for (int i = 1; i < shopLineTokens.Length; i++)
                                    {
                                        // "E" lines work like "I" lines but resolve names into
                                        // equipmentList.
                                        equipmentInventory[i-1] = equipmentList[playerCharacter.GetEquipmentWithName(shopLineTokens[i])];
                                    }
                                }
                                shopInventoryLine = shopReader.ReadLine();
                            }
                            NPCEvent tempEvent = new NPCEvent(NPCEventType.Shop, NPCNameIn, portraitImage, NPCDialog);
                            tempEvent.SetItemInventory(itemInventory);
                            tempEvent.SetEquipmentInventory(equipmentInventory);
                            // The multiplier scales buy prices only. For example, 1.5 makes a
                            // 10-coin item cost 15; selling pays the plain item value.
                            tempEvent.SetShopPriceIncrease(Convert.ToSingle(tokenArray[5]));
                            mapList[arrayIndex].AddNPCEvent(tempEvent, eventLocation);
                        }
                        // Quest event
                        else if (tokenArray[0] == "Quest")
                        {
                        }
                        // Dialog event
                        else if (tokenArray[0] == "Dialog")
                        {
                        }
                        // The next event line is read; the loop ends at the end of the layout
                        // file.
                        mapLine = mapReader.ReadLine();
                    }

                    // Load to next line and update array position
                    currentLine = reader.ReadLine();
                    // arrayIndex advances in step with the Maps.txt lines, keeping mapList aligned
                    // with the file.
                    arrayIndex++;
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        private Encounter[] LoadEncounterList(Uri fileIn)
        {
            // Each line of an encounter file is chance,opponent name,opponent name,... The chances
            // act as cumulative weights in SelectEncounterOpponents. There is no try here, so a
            // failure propagates into LoadMapList's catch and stops map loading.
            Encounter[] encounters = new Encounter[CountLinesInFile(fileIn)];
            StreamReader reader = new StreamReader(Application.GetResourceStream(fileIn).Stream);
            String currentLine = reader.ReadLine();
            for (int i = 0; i < encounters.Length; i++)
            {
                String[] encounterTokens = currentLine.Split(',');
                float encounterChance = Convert.ToSingle(encounterTokens[0]);
                AICharacter[] opponents;
                // A team holds at most five opponents, one main combat slot plus four sub slots. A
                // line with more than five names keeps the first five; "0.4,Rat,Bat" gives two; a
                // line with only a chance gives an empty team.
                if (encounterTokens.Length > 6)
                {
                    opponents = new AICharacter[5];
                }
                else
                {
                    opponents = new AICharacter[encounterTokens.Length - 1];
                }

                for (int j = 0; j < opponents.Length; j++)
                {
                    // Opponents are resolved by name into copies made once, here at load time, and
                    // those copies belong to the Encounter.
                    opponents[j] = GetCopyOfAIFromList(encounterTokens[j + 1]);
                }
                encounters[i] = new Encounter(opponents, encounterChance);
                currentLine = reader.ReadLine();
            }
            return encounters;
        }
        private int CountLinesInFile(Uri fileIn)
        {
            // Counts lines by reading the resource to the end. Blank lines count too, so a data
            // file with a blank line gets an extra array slot that its loader then fails to parse;
            // data files must have no blank lines.
            StreamReader reader = new StreamReader(Application.GetResourceStream(fileIn).Stream);
            int count = 0;
            String currentLine = reader.ReadLine();
            while (currentLine != null)
            {
                count++;
                currentLine = reader.ReadLine();
            }
            // Only this counting reader is closed. Each loader opens its own second reader on the
            // same resource.
            reader.Close();
            return count;
        }




            private void LoadAICharacterList()
        {         
            try
            {
                // Open and read the configuration file, format: name,strength,stamina,agility,intelligence,faith,persona,type,minDamage,
                // maxDamage, armor, currency, portrait Path, skills known
                // Initialize with count of lines in the configuration file
                Uri configURI = new Uri("GameData/AICharacters.txt", UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = reader.ReadLine();
                int i = 0;
                // opponentList has exactly one slot per line, so a template's index is its line
                // position in AICharacters.txt.
                opponentList = new AICharacter[CountLinesInFile(configURI)];
                while (currentLine != null)
                {
                    // Read One line and get information
                    String[] tokenArray = currentLine.Split(',');
                    String tempNameIn = tokenArray[0];
                    int tempStrIn = Convert.ToInt32(tokenArray[1]);
                    int tempStaIn = Convert.ToInt32(tokenArray[2]);
                    int tempAglIn = Convert.ToInt32(tokenArray[3]);
                    int tempIntIn = Convert.ToInt32(tokenArray[4]);
                    int tempFthIn = Convert.ToInt32(tokenArray[5]);
                    int tempPrsIn = Convert.ToInt32(tokenArray[6]);
                    String tempTypeIn = tokenArray[7];
                    int tempMinDamageIn = Convert.ToInt32(tokenArray[8]);
                    int tempMaxDamageIn = Convert.ToInt32(tokenArray[9]);
                    // Armor is a fraction of physical damage removed. For example, 0.2 takes 20%
                    // off in FightCommand and in physical skills and items.
                    float tempArmorIn = Convert.ToSingle(tokenArray[10]);
                    // The currency carried is paid to the player by AwardCurrency when the
                    // opponent's team is beaten.
                    int tempcurrencyIn = Convert.ToInt32(tokenArray[11]);
                    // Create the character
                    if (tempTypeIn == "AttackerAI")
                    {
                        opponentList[i] = new AttackerAI(tempNameIn,
                                                                    tempStrIn, tempStaIn, tempAglIn,
                                                                    tempIntIn, tempFthIn, tempPrsIn,
                                                                    tempcurrencyIn);
                    }
                    else if (tempTypeIn == "BalancedAI")
                    {
                        opponentList[i] = new BalancedAI(tempNameIn,
                                                                    tempStrIn, tempStaIn, tempAglIn,
                                                                    tempIntIn, tempFthIn, tempPrsIn,
                                                                    tempcurrencyIn);
                    }
                    else if (tempTypeIn == "DefenderAI")
                    {
                        opponentList[i] = new DefenderAI(tempNameIn,
                                                                    tempStrIn, tempStaIn, tempAglIn,
                                                                    tempIntIn, tempFthIn, tempPrsIn,
                                                                    tempcurrencyIn);
                    }
                    else if (tempTypeIn == "HealerAI")
                    {
                        opponentList[i] = new HealerAI(tempNameIn,
                                                                    tempStrIn, tempStaIn, tempAglIn,
                                                                    tempIntIn, tempFthIn, tempPrsIn,
                                                                    tempcurrencyIn);
                    }
                    else
                    {
                        // Whatever the AI type is, it's not handled above, so just make it, a basic balanced AI
                        opponentList[i] = new BalancedAI(tempNameIn,
                                                                    tempStrIn, tempStaIn, tempAglIn,
                                                                    tempIntIn, tempFthIn, tempPrsIn,
                                                                    tempcurrencyIn);
                    }
                    // Finish the rest of the read in.
                    opponentList[i].SetDamage(tempMinDamageIn, tempMaxDamageIn);
                    opponentList[i].SetArmor(tempArmorIn);
                    String tempPortraitLocationIn = tokenArray[12];
                    String tempPortraitStringIn = "Images/" + tempPortraitLocationIn;
                    // UriKind.Relative is used here, where the other image loads use
                    // RelativeOrAbsolute; the "Images/" prefix makes both forms resolve the same
                    // way.
                    opponentList[i].SetPortrait(new BitmapImage(new Uri(tempPortraitStringIn, UriKind.Relative)));
                    // Skills sit in the last field, separated by '.' because commas separate
                    // fields; for example, "Bash.Heal". Each name is passed to AddSkill as a
                    // string.
                    String[] skillStringArray = tokenArray[13].Split('.');
                    for (int j = 0; j < skillStringArray.Length; j++)
                    {
                        opponentList[i].AddSkill(skillStringArray[j]);
                    }
                    // Finally, determine the character's level based on their stats and skills known.
                    opponentList[i].DetermineLevel();

                    // Finish up with this line each loop
                    currentLine = reader.ReadLine();
                    // i advances in step with the lines, keeping opponentList aligned with the
                    // file.
                    i++;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        
        private void LoadItemList()
        {
        
            try
            {
                // Open and read the configuration file, format: name,itemValue,canBeUsedOutOfCombat,Damaging,Healing, amount,magic,
                // canBeSoldBack, numValue, pDefenseChange, mDefenseChange
                Uri configURI = new Uri("GameData/Items.txt", UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = reader.ReadLine();
                int i = 0;
                // itemList has one slot per line of Items.txt. These indexes are what inventories
                // and the save file's item line store.
                itemList = new Item[CountLinesInFile(configURI)];
                while (currentLine != null)
                {

                    String[] tokenArray = currentLine.Split(',');
                    String itemNameIn = tokenArray[0];
                    int itemValueIn = Convert.ToInt32(tokenArray[1]);
                    bool canBeUsedOutOfCombatIn;
                    // Only the exact lowercase word "false" means false. "False", "no" or an empty
                    // field all count as true; this rule applies to every boolean field below.
                    if (tokenArray[2] == "false")
                    {
                        canBeUsedOutOfCombatIn = false;
                    }
                    else
                    {
                        canBeUsedOutOfCombatIn = true;
                    }
                    bool damagingIn;
                    if (tokenArray[3] == "false")
                    {
                        damagingIn = false;
                    }
                    else
                    {
                        damagingIn = true;
                    }
                    bool healingIn;
                    if (tokenArray[4] == "false")
                    {
                        healingIn = false;
                    }
                    else
                    {
                        healingIn = true;
                    }
                    // The quantity field is passed straight to the Item constructor.
                    int quantityIn = Convert.ToInt32(tokenArray[5]);
                    bool magicIn;
                    if (tokenArray[6] == "false")
                    {
                        magicIn = false;
                    }
                    else
                    {
                        magicIn = true;
                    }
                    bool canBeSoldBackIn;
                    if (tokenArray[7] == "false")
                    {
                        canBeSoldBackIn = false;
                    }
                    else
                    {
                        canBeSoldBackIn = true;
                    }
                    // numValue is the base damage or healing amount that UseItem applies before
                    // stat adjustments.
                    int numValueIn = Convert.ToInt32(tokenArray[8]);
                    // Defence changes are fractions. For example, -0.25 is a 25% debuff and 0.25 a
                    // 25% buff, as GetSelectedItemDescription shows.
                    float pDefenseChange = Convert.ToSingle(tokenArray[9]);
                    float mDefenseChange = Convert.ToSingle(tokenArray[10]);
                    itemList[i] = new Item(itemNameIn, itemValueIn, canBeUsedOutOfCombatIn,
                                    damagingIn, healingIn, quantityIn, magicIn, canBeSoldBackIn, numValueIn, pDefenseChange, mDefenseChange);
                    // Finish up with this line each loop
                    currentLine = reader.ReadLine();
                    i++;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        private void LoadEquipmentList()
        {
            try
            {
                // Open and read the configuration file, format: type,name,value,minDamage,maxDamage,isTwoHanded
                // Initialize with count of lines in the configuration file
                Uri configURI = new Uri("GameData/Equipment.txt", UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = reader.ReadLine();
                int i = 0;
                // Equipment indexes come from line positions in Equipment.txt and are what
                // inventories and saves store.
                equipmentList = new Equipment[CountLinesInFile(configURI)];
                while (currentLine != null)
                {
                    String[] tokenArray = currentLine.Split(',');
                    String typeIn = tokenArray[0];
                    String nameIn = tokenArray[1];
                    int valueIn = Convert.ToInt32(tokenArray[2]);
                    // Weapon lines read Weapon,name,value,minDamage,maxDamage,twoHanded. Armor
                    // lines read Armor,name,value,protection,armorType.
                    if (typeIn.Equals("Weapon"))
                    {
                        int minDamageIn = Convert.ToInt32(tokenArray[3]);
                        int maxDamageIn = Convert.ToInt32(tokenArray[4]);
                        Boolean isTwoHandedIn = false;
                        // Only the exact word "true" marks a weapon two-handed, unlike the item
                        // and skill loaders, which default to true.
                        if (tokenArray[5] == "true")
                        {
                            isTwoHandedIn = true;
                        }
                        equipmentList[i] = new Weapon(nameIn, valueIn, minDamageIn, maxDamageIn, isTwoHandedIn);
                    }
                    else if (typeIn.Equals("Armor"))
                    {
                        float protectionIn = Convert.ToSingle(tokenArray[3]);
                        // The armor type word goes through GetArmorType, which falls back to Body.
                        ArmorType armorTypeIn = GetArmorType(tokenArray[4]);
                        equipmentList[i] = new Armor(nameIn, valueIn, protectionIn, armorTypeIn);
                    }
                    else
                    {
                        // An unrecognised type still gets a plain Equipment entry, so later lines
                        // keep their indexes.
                        equipmentList[i] = new Equipment();
                    }

                    i++;
                    // Finish up with this line each loop
                    currentLine = reader.ReadLine();
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        private ArmorType GetArmorType(String typeIn)
        {
            ArmorType typeToReturn;
            // "Body" and "Shield" are the only recognised words. Anything else, including case
            // differences, becomes Body.
            if (typeIn.Equals("Body"))
            {
                typeToReturn = ArmorType.Body;
            }
            else if (typeIn.Equals("Shield"))
            {
                typeToReturn = ArmorType.Shield;
            }
            else
            {
                typeToReturn = ArmorType.Body;
            }
            return typeToReturn;
        }

        private void LoadSkillList()
        {
            // Open and read the configuration file
            try
            {
                Uri configURI = new Uri("GameData/Skills.txt", UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = reader.ReadLine();
                int i = 0;
                // Skills.txt lines read
                // name,cost,magic,damaging,healing,value,beneficial,poison,pDefense,mDefense, with
                // the same lowercase "false" rule for booleans. A positive poison value inflicts
                // poison in UseSkill, and a negative one removes it.
                skillList = new Skill[CountLinesInFile(configURI)];
                while (currentLine != null)
                {
                    String[] tokenArray = currentLine.Split(',');
                    String skillNameIn = tokenArray[0];
                    int skillCostIn = Convert.ToInt32(tokenArray[1]);
                    bool magicIn;
                    if (tokenArray[2] == "false")
                    {
                        magicIn = false;
                    }
                    else
                    {
                        magicIn = true;
                    }
                    bool damagingIn;
                    if (tokenArray[3] == "false")
                    {
                        damagingIn = false;
                    }
                    else
                    {
                        damagingIn = true;
                    }
                    bool healingIn;
                    if (tokenArray[4] == "false")
                    {
                        healingIn = false;
                    }
                    else
                    {
                        healingIn = true;
                    }
                    int numValueIn = Convert.ToInt32(tokenArray[5]);
                    bool beneficialIn;
                    if (tokenArray[6] == "false")
                    {
                        beneficialIn = false;
                    }
                    else
                    {
                        beneficialIn = true;
                    }
                    // The poison field's sign is what UseSkill tests: above zero it rolls to
                    // poison the target, below zero it cures.
                    int poisonEffectIn = Convert.ToInt32(tokenArray[7]);
                    float pDefenseChangeIn = Convert.ToSingle(tokenArray[8]);
                    float mDefenseChangeIn = Convert.ToSingle(tokenArray[9]);
                    skillList[i] = new Skill(skillNameIn, skillCostIn, magicIn, damagingIn, healingIn,
                                numValueIn, beneficialIn, poisonEffectIn, pDefenseChangeIn, mDefenseChangeIn);
                    // Finish up with this line each loop
                    currentLine = reader.ReadLine();
                    i++;
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }
        // End load game data methods

        // Update the UI

        private void UpdateInventoryGrid()
        {
            // The item and equipment lists are rebuilt from the character's current inventory.
            // PopulateMaterialListBox is called for the materials tab.
            PopulateItemListBox();
            PopulateEquipmentListBox();
            PopulateMaterialListBox();
        }
        private void PopulateItemListBox()
        {
            // Clearing the selection before clearing the items lets the SelectionChanged handler
            // see index -1 and blank the details pane, instead of reading an entry that no longer
            // exists.
            ItemListBox.SelectedIndex = -1;
            ItemListBox.Items.Clear();
            string itemString;
            for (int i = 0; i < itemList.Length; i++)
            {
                if (itemList[i] != null && playerCharacter.HasItem(i))
                {
                    itemString = itemList[i].GetItemName();
                    // Entries read "(quantity) Name". Handlers recover the name by taking
                    // everything after the first space, so "(3) Potion" gives "Potion", and names
                    // containing spaces still work.
                    ItemListBox.Items.Add("(" + playerCharacter.GetItemQuantity(i) + ") " + itemString);
                }
            }
        }

        private void PopulateEquipmentListBox()
        {
            EquipmentListBox.SelectedIndex = -1;
            EquipmentListBox.Items.Clear();
            string itemString;
            for (int i = 0; i < equipmentList.Length; i++)
            {
                if (equipmentList[i] != null && playerCharacter.HasEquipment(i))
                {
                    
                    // The name starts with a space so the "(E)" marker can go in front of it
                    // without adding another space. The first space in the entry still comes just
                    // before the name.
                    itemString = " " + equipmentList[i].GetItemName();
                    if (playerCharacter.IsEquipped(equipmentList[i]))
                    {
                        // For example, two equipped iron swords show as "(2)(E) Iron Sword". The
                        // "(E)" marker is what EquipmentListBox_SelectionChanged checks to choose
                        // Equip or Unequip.
                        itemString = "(E)" + itemString;
                    }
                    EquipmentListBox.Items.Add("(" + playerCharacter.GetEquipmentQuantity(i) +")" +  itemString);
                }
            }
        }
        private void PopulateMaterialListBox()
        {

        }

        private void PopulateOutOfCombatSkillComboBox()
        {
            // Only known skills that are usable outside combat are offered on the character panel.
            for (int i = 0; i < skillList.Length; i++)
            {
                if (skillList[i] != null && playerCharacter.IsSkillKnown(i) && skillList[i].IsUsableOutOfCombat())
                {
                    String skillName = skillList[i].GetSkillName();
                    // This method only adds entries. The Contains check stops repeated
                    // UpdateCharacterGrid calls from listing a skill twice.
                    if (!CharacterSkillComboBox.Items.Contains(skillName))
                    {
                        CharacterSkillComboBox.Items.Add(skillName);
                    }
                }
            }
        }

        private void UpdateMapView()
        {
            // The map and position are copied from the character into currentMap and currentPos.
            // These static fields are what movement, events and encounters read afterwards.
            CharacterMapIcon.Source = playerCharacter.GetIcon();
            currentMap = playerCharacter.GetCurrentMap();
            currentPos = playerCharacter.GetCurrentPosition();
            MapBackground.Source = currentMap.GetBackground();
            // Grid rows count downward, so row 9 - y puts higher y values nearer the top. For
            // example, position (7,4) is drawn at row 5, column 7.
            Grid.SetRow(CharacterMapIcon, 9 - currentPos.Y);
            Grid.SetColumn(CharacterMapIcon, currentPos.X);
        }

        private void UpdateCharacterGrid()
        {
            // Update the portrait
            CharacterImage.Source = playerCharacter.GetPortrait();
            // Update the Name
            CharacterLabel.Text = playerCharacter.GetName();
            // Update stats
            StrValueLabel.Text = playerCharacter.GetStrength().ToString();
            StmValueLabel.Text = playerCharacter.GetStamina().ToString();
            AglValueLabel.Text = playerCharacter.GetAgility().ToString();
            IntValueLabel.Text = playerCharacter.GetIntelligence().ToString();
            FthValueLabel.Text = playerCharacter.GetFaith().ToString();
            PrsValueLabel.Text = playerCharacter.GetPersona().ToString();
            // Level, health, magic, experience
            LevelLabel.Text = "Level " + playerCharacter.GetLevel();
            // Health and magic are shown as "current / max".
            HealthValueLabel.Text = playerCharacter.GetCurrentHealth().ToString() + " / " + playerCharacter.GetMaxHealth().ToString();
            MagicValueLabel.Text = playerCharacter.GetCurrentMagic().ToString() + " / " + playerCharacter.GetMaxMagic().ToString();
            ExperienceValueLabel.Text = playerCharacter.GetCurrentExperience().ToString();
            // Damage and armor
            DamageValueLabel.Text = playerCharacter.GetMinDamage() + " - " + playerCharacter.GetMaxDamage();
            // Armor is a fraction, shown as a whole percentage. For example, 0.25 shows as "25";
            // Convert.ToInt32 rounds half values to the nearest even number.
            ArmorValueLabel.Text = Convert.ToInt32(playerCharacter.GetArmor() * 100d) + "";
            // Currency
            PlayerCurrencyValue.Text = playerCharacter.GetCurrentCurrencyAmount().ToString();
            // Show populate skills
            PopulateOutOfCombatSkillComboBox();
            // Show Populated Inventory
            UpdateInventoryGrid();
        }

        // combat mode stuff below methods refresh the screen UI, AI moves, 

       
        private void TriggerCombat(AICharacter[] encounterIn)
        {
            // A roll past the map's total chance selects no encounter, and no fight starts.
            if (encounterIn == null)
                return;
            // Begin combat
            String encounterMessage = "You encounter a ";
            // The opponents' names are joined into one sentence. One opponent gives "You encounter
            // a Rat!", and three give "You encounter a Rat, a Bat and a Wolf!".
            for (int i = 0; i < encounterIn.Length; i++)
            {
                if (i == 0)
                {
                    encounterMessage += encounterIn[i].GetName();
                }
                else if (i == encounterIn.Length - 1)
                {
                    encounterMessage += " and a " + encounterIn[i].GetName();
                }
                else
                {
                    encounterMessage += ", a " + encounterIn[i].GetName();
                }
            }
            encounterMessage += "!";
            AddMessageToChatBox(encounterMessage, systemMessageColor);
            // The mode switches before StartCombat, so the combat grid is visible and the map
            // buttons are disabled before the combat thread starts.
            SwitchMode();
            StartCombat(encounterIn);

        }

        private void SwitchMode()
        {
            // Switch Mode and flip mapmode boolean
            if (mapMode == true)
            {
                // Entering combat hides the map and disables item use, dropping and out-of-combat
                // skills until SwitchMode runs again.
                MapGrid.Visibility = Visibility.Collapsed;
                CombatGrid.Visibility = Visibility.Visible;
                UseItemInventoryButton.IsEnabled = false;
                DropItemButton.IsEnabled = false;
                CharacterSkillComboBox.IsEnabled = false;
                CharacterUseSkillButton.IsEnabled = false;
                mapMode = false;
            }
            else if (mapMode == false)
            {
                CombatGrid.Visibility = Visibility.Collapsed;
                MapGrid.Visibility = Visibility.Visible;
                UseItemInventoryButton.IsEnabled = true;
                DropItemButton.IsEnabled = true;
                CharacterSkillComboBox.IsEnabled = true;
                CharacterUseSkillButton.IsEnabled = true;
                mapMode = true;
                // Every return to the map saves the character, including after a defeat or an
                // escape.
                SavePlayerCharacter();
            }
            // UpdateLayout makes the visibility changes take effect at once.
            UpdateLayout();
        }
        // End UI update stuff

        // Map, map events, map movement/ random encounters

        // Map handling.

        private GameMap GetMapWithID(String mapIDIn)
        {
            for (int i = 0; i < mapList.Length; i++)
            {
                // The first map with an equal ID is returned, comparing case-sensitively; null
                // means no map has that ID.
                if (mapList[i].GetMapID().Equals(mapIDIn))
                {
                    return mapList[i];
                }
            }
            return null;
        }

        // Map movement
        // Updated with NPC events
        private void MapMove(MapMoveEvent eventIn)
        {
            // A move event whose target ID matches no map is ignored, and the player stays on the
            // event tile.
            if (GetMapWithID(eventIn.GetMapIDToMoveTo()) != null)
            {
                playerCharacter.SetCurrentMap(GetMapWithID(eventIn.GetMapIDToMoveTo()));
                currentMap = GetMapWithID(eventIn.GetMapIDToMoveTo());
                // Both the character and the static fields are updated, because the save writer
                // takes the map from the character and the position from currentPos.
                playerCharacter.SetCurrentPosition(eventIn.GetPositionToMoveTo());
                currentPos = eventIn.GetPositionToMoveTo();
                UpdateMapView();
                SavePlayerCharacter();
            }
        }

        // Handles random encounters, if any is generated, random number less than a maps encounter rate, then combat starts.
        // UI is switched, and buttons on the map section are disabled.
        private void CheckForRandomEncounter()
        {
            // Two rolls are involved: this one against the map's rate, then a second in
            // SelectEncounterOpponents that picks which team, if any. For example, with rate 0.2 a
            // roll of 0.15 moves on to team selection.
            if (rnd.NextDouble() < currentMap.GetEncounterRate())
            {
                Encounter[] encounters = currentMap.GetEncounterList();
                AICharacter[] encounterToCombat = SelectEncounterOpponents(encounters);
                TriggerCombat(encounterToCombat);
                // Camping becomes possible after any successful rate roll, even when the second
                // roll picked no team.
                CampButton.IsEnabled = true;
            }
            else
            {
                // A step with no encounter roll saves here. A step that starts a fight is saved
                // when SwitchMode returns to the map.
                SavePlayerCharacter();
            }
        }

        private AICharacter[] SelectEncounterOpponents(Encounter[] encounterListIn)
        {
            float totalChance = 0;
            // The roll is compared against running totals of the encounter chances. For example,
            // with chances 0.5 and 0.3, a roll of 0.6 passes the first total (0.5) and falls under
            // the second (0.8), so the second team fights. A roll of 0.9 selects none and returns
            // null, as does an empty list.
            double randomNumber = rnd.NextDouble();
            for (int i = 0; i < encounterListIn.Length; i++)
            {
                totalChance += encounterListIn[i].GetEncounterChance();
                if (randomNumber < totalChance)
                {
                    return encounterListIn[i].GetOpponentList();
                }
            }
            return null;
        }

        // Chatbox methods

        //Send message
        private void ChatSendButton_Click(object sender, RoutedEventArgs e)
        {
            SendTypedMessage();
            // Focus goes back to the chat box so the next message can be typed straight away.
            ChatBox.Focus();
        }

        private void ChatEnter(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter sends the typed text the same way the send button does.
                SendTypedMessage();
            }
        }
        
        // Move button methods, updated with NPC event
        private void MoveEvent()
        {
            // Every step disables camping until the next search or encounter.
            CampButton.IsEnabled = false;
            // Check for map event
            if (currentMap.GetMapEventAtLocation(currentPos) != null)
            {
                // A tile holds at most the one event that GetMapEventAtLocation returns. The
                // event's runtime type decides between a map change and an NPC screen.
                if (currentMap.GetMapEventAtLocation(currentPos) is MapMoveEvent)
                {
                    MapMove(currentMap.GetMapMoveEventAtLocation(currentPos));
                }
                else if (currentMap.GetMapEventAtLocation(currentPos) is NPCEvent)
                {
                    // The fade overlay and NPC panel are shown first; StartNPCEvent then fills
                    // them according to the event's type.
                    FadeGrid.Visibility = Visibility.Visible;
                    NPCEventGrid.Visibility = Visibility.Visible;
                    StartNPCEvent(currentMap.GetNPCEventAtLocation(currentPos));
                }
            }
            else
            {
                // Random encounters are rolled only on tiles without an event, so event tiles
                // never start a fight.
                CheckForRandomEncounter();
            }
        }

        public void StartNPCEvent(NPCEvent eventIn)
        {
            // Dialog NPCs get a Next button and no trading, while shops get Buy, Sell and Exit.
            // NPCEventButton_Click only acts on the "Exit" label.
            if (eventIn.GetNPCEventType() == NPCEventType.Dialog)
            {
                // Don't need buy and sell buttons
                NPCEventBuyButton.Visibility = Visibility.Collapsed;
                NPCEventSellButton.Visibility = Visibility.Collapsed;
                // Need next and exit buttons
                NPCEventButton.Visibility = Visibility.Visible;
                NPCEventButton.Content = "Next";
                NPCEventPortrait.Source = eventIn.GetNPCPortrait();
            }
            else if (eventIn.GetNPCEventType() == NPCEventType.Quest)
            {
            }
            else if (eventIn.GetNPCEventType() == NPCEventType.Shop)
            {
                // Inside a shop, so need buy and sell buttons
                NPCEventBuyButton.Visibility = Visibility.Visible;
                NPCEventSellButton.Visibility = Visibility.Visible;
                // Need exit button
                NPCEventButton.Visibility = Visibility.Visible;
                NPCEventButton.Content = "Exit";
                NPCEventPortrait.Source = eventIn.GetNPCPortrait();
                String nameString = eventIn.GetNPCName();
                NPCNameLabel.Text = nameString;
                // Start shop options clicked elsewhere
                // Show dialog
                String[] lines = eventIn.GetNPCDialog();
                // Only the first dialog line is shown. The lines were split on '|' when the map
                // was loaded.
                NPCEventDialogBox.Text = lines[0];
            }
        }

        // Updated with NPC events
        private void MoveNorth()
        {
            // North is y + 1, which moves the icon up one grid row because rows are drawn at 9 -
            // y.
            Position attemptedMove = new Position(currentPos.X, currentPos.Y + 1);
            if (currentMap.MoveIsValid(attemptedMove))
            {
                // currentPos is committed before MoveEvent, because event lookup and the save both
                // read currentPos. The character's own stored position is not changed by walking.
                currentPos = attemptedMove;
                Grid.SetRow(CharacterMapIcon, 9 - currentPos.Y);
                MoveEvent();
            }
        }

        private void MoveNorthButton_Click(object sender, RoutedEventArgs e)
        {
            MoveNorth();
        }

        // Updated with NPC events
        private void MoveEast()
        {
            // East is x + 1, one grid column to the right; the row is unchanged.
            Position attemptedMove = new Position(currentPos.X + 1, currentPos.Y);
            if (currentMap.MoveIsValid(attemptedMove))
            {
                currentPos = attemptedMove;
                Grid.SetColumn(CharacterMapIcon, currentPos.X);
                MoveEvent();
            }
        }

        private void MoveEastButton_Click(object sender, RoutedEventArgs e)
        {
            MoveEast();
        }

        // Updated with NPC events
        private void MoveSouth()
        {
            // South is y - 1, one grid row down on screen.
            Position attemptedMove = new Position(currentPos.X, currentPos.Y - 1);
            if (currentMap.MoveIsValid(attemptedMove))
            {
                currentPos = attemptedMove;
                Grid.SetRow(CharacterMapIcon, 9 - currentPos.Y);
                MoveEvent();
            }
        }

        private void MoveSouthButton_Click(object sender, RoutedEventArgs e)
        {
            MoveSouth();
        }
        // Updated with NPC events
        private void MoveWest()
        {
            // West is x - 1, one grid column to the left.
            Position attemptedMove = new Position(currentPos.X - 1, currentPos.Y);
            if (currentMap.MoveIsValid(attemptedMove))
            {
                currentPos = attemptedMove;
                Grid.SetColumn(CharacterMapIcon, currentPos.X);
                MoveEvent();
            }
        }

        private void MoveWestButton_Click(object sender, RoutedEventArgs e)
        {
            MoveWest();
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            // A search rolls against the same encounter rate as a step, but ignores any event on
            // the current tile.
            if(rnd.NextDouble() < currentMap.GetEncounterRate())
            {
                TriggerCombat(SelectEncounterOpponents(currentMap.GetEncounterList()));
            }
            else
            {
                AddMessageToChatBox("You found nothing in your search", systemMessageColor);
            }
            // Camping is enabled after every search, so search then camp is the way to rest.
            CampButton.IsEnabled = true;
        }

        private void CampButton_Click(object sender, RoutedEventArgs e)
        {
            // Camping restores health and magic to their maximums. The button then stays disabled
            // until the next search or encounter.
            playerCharacter.SetCurrentHealth(playerCharacter.GetMaxHealth());
            playerCharacter.SetCurrentMagic(playerCharacter.GetMaxMagic());
            UpdateCharacterGrid();
            AddMessageToChatBox("You rest for the night and recover your health and magic.", systemMessageColor);
            CampButton.IsEnabled = false;
        }

        private void HarvestButton_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void TestButton_Click(object sender, RoutedEventArgs e)
        {

        }
        // End map methods

        // commands, combat

        // Combat buttons
        private void FightButton_Click(object sender, RoutedEventArgs e)
        {
            // The command letter is read by PlayerTurn, which polls it from the combat thread.
            // PlayerTurn clears it at the start of each player turn, so clicks made during an
            // opponent's turn are discarded.
            playerCommand = "F";
        }
        private void DefendButton_Click(object sender, RoutedEventArgs e)
        {
            playerCommand = "D";
        }
        private void SkillButton_Click(object sender, RoutedEventArgs e)
        {
            playerCommand = "S";
        }
        private void ItemButton_Click(object sender, RoutedEventArgs e)
        {
            playerCommand = "I";
        }

        private void RunButton_Click(object sender, RoutedEventArgs e)
        {
            playerCommand = "R";
        }

        // Selection changed, to update fields and values
        private void SkillComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The skill name in the combo box is turned into a skillList index, and that skill's
            // magic cost is shown.
            Skill thisSkill = skillList[playerCharacter.GetSkillWithName(SkillComboBox.SelectedValue.ToString())];
            SkillCostLabel.Text = thisSkill.GetSkillCost().ToString();
        }

        private void ItemComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Removing the selected item's name leaves nothing selected.
            if (ItemComboBox.SelectedIndex < 0)
                return;
            // The combat item list holds bare names, so no prefix is stripped here, unlike in the
            // inventory lists.
            int thisItem = playerCharacter.GetItemWithName(ItemComboBox.SelectedValue.ToString());
            int itemQuantity = playerCharacter.GetItemQuantity(thisItem);
            ItemQuantityLabel.Text = itemQuantity.ToString();
        }

        // Swap portraits on enemy side
        private void SubCompACombatPortrait_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Sub slot A shows compTeam[0], unless comp 0 is the main selection, in which case it
            // shows compTeam[1] (see DisplayCompSide). Clicking it swaps that comp into the main
            // slot. For example, with comp 0 selected a click selects comp 1, and with comp 2
            // selected a click selects comp 0. A dead comp in the slot is not selected.
            if (selectedCompPosition == 0 && compTeam[1].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 1;
                selectedComp = compTeam[selectedCompPosition];
            }
            else if (selectedCompPosition > 0 && compTeam[0].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 0;
                selectedComp = compTeam[selectedCompPosition];
            }
            UpdateCombatDisplay();
        }
        private void SubCompBCombatPortrait_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Slot B shows compTeam[1] when the selection is 2 or higher, and compTeam[2]
            // otherwise; clicking selects whichever it shows, if that comp is alive.
            if (selectedCompPosition <= 1 && compTeam[2].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 2;
                selectedComp = compTeam[selectedCompPosition];
            }
            else if (selectedCompPosition > 1 && compTeam[1].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 1;
                selectedComp = compTeam[selectedCompPosition];
            }
            UpdateCombatDisplay();
        }
        private void SubCompCCombatPortrait_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Slot C shows compTeam[2] when the selection is 3 or higher, and compTeam[3]
            // otherwise.
            if (selectedCompPosition <= 2 && compTeam[3].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 3;
                selectedComp = compTeam[selectedCompPosition];
            }
            else if (selectedCompPosition > 2 && compTeam[2].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 2;
                selectedComp = compTeam[selectedCompPosition];
            }
            UpdateCombatDisplay();
        }
        private void SubCompDCombatPortrait_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Slot D shows compTeam[3] when comp 4 is selected, and compTeam[4] otherwise.
            if (selectedCompPosition <= 3 && compTeam[4].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 4;
                selectedComp = compTeam[selectedCompPosition];
            }
            else if (selectedCompPosition > 3 && compTeam[3].GetCurrentHealth() > 0)
            {
                selectedCompPosition = 3;
                selectedComp = compTeam[selectedCompPosition];
            }
            UpdateCombatDisplay();
        }
        // End portait swap buttons

        // End commands, combat
        // Below here, inventory screen
        // Inventory related (for now) methods.

        private void ItemListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ItemListBox.SelectedIndex >= 0)
            {
                String itemString = ItemListBox.SelectedValue.ToString();
                if (!mapMode)
                {
                    // In combat, picking an item in the inventory also selects it in the combat
                    // item box, using the name after the quantity prefix.
                    ItemComboBox.SelectedValue = itemString.Substring(itemString.IndexOf(' ') + 1);
                }
                // The name is everything after the first space, so "(3) Potion" looks up "Potion".
                Item itemSelected = itemList[playerCharacter.GetItemWithName(itemString.Substring(itemString.IndexOf(' ') + 1))];
                String detailString = itemSelected.GetItemName() + "\n";
                detailString += itemSelected.GetItemValue() + " gold coins \n";
                detailString += GetSelectedItemDescription(itemSelected);
                InventorySelectionDetails.Text = detailString;
            }
            else
            {
                InventorySelectionDetails.Text = "";
            }
        }

        private String GetSelectedItemDescription(Item itemSelected)
        {
            String descripString = "";
            // Each effect the item has adds its own line, so one item can list damage, poison and
            // defence changes together.
            if (itemSelected.IsDamaging())
            {
                descripString += "Deals around " + itemSelected.GetNumValue() + " points of damage \n";
            }
            if (itemSelected.IsHealing())
            {
                descripString += "Heals around " + itemSelected.GetNumValue() + " health \n";
            }
            if (itemSelected.GetPoisonEffect() != 0)
            {
                if (itemSelected.GetPoisonEffect() > 0)
                {
                    descripString += "May inflict poison \n";
                }

                else
                {
                    descripString += "Removes poison \n";
                }
            }
            if (itemSelected.GetPDefenseChange() != 0)
            {
                if (itemSelected.GetPDefenseChange() > 0)
                {
                    // Fractions are shown as percentages. For example, 0.25 reads "Increases
                    // physical defense by 25%", and -0.1 reads "May decrease ... by 10%" because a
                    // debuff can be resisted.
                    descripString += "Increases physical defense by " + itemSelected.GetPDefenseChange() * 100 + "% \n";
                }
                else
                {
                    descripString += "May decrease physical defense by " + itemSelected.GetPDefenseChange() * -100 + "% \n";
                }
            }
            if (itemSelected.GetMDefenseChange() != 0)
            {
                if (itemSelected.GetMDefenseChange() > 0)
                {
                    descripString += "Increases magical defense by " + itemSelected.GetMDefenseChange() * 100 + "% \n";
                }
                else
                {
                    descripString += "May decrease magical defense by " + itemSelected.GetMDefenseChange() * -100 + "% \n";
                }
            }
            if (itemSelected.IsMagic())
            {
                descripString += "(Magical)";
            }
            return descripString;
        }

        private void EquipmentListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (EquipmentListBox.SelectedIndex >= 0)
            {
                String equipmentString = EquipmentListBox.SelectedValue.ToString();
                // The "(E)" marker written by PopulateEquipmentListBox decides the button label,
                // and UseItemInventoryButton_Click acts on that label.
                if (equipmentString.Contains("(E)"))
                {
                    UseItemInventoryButton.Content = "Unequip";
                }
                else
                {
                    UseItemInventoryButton.Content = "Equip";
                }
                // The name after the first space skips both the quantity and the "(E)" marker, as
                // in "(1)(E) Buckler" giving "Buckler".
                Equipment equipmentSelected = equipmentList[playerCharacter.GetEquipmentWithName(equipmentString.Substring(equipmentString.IndexOf(' ') + 1))];
                String detailString = equipmentSelected.GetItemName() + "\n";
                detailString += equipmentSelected.GetItemValue() + " gold coins \n";
                detailString += GetSelectedEquipmentDescription(equipmentSelected);
                InventorySelectionDetails.Text = detailString;
            }
            else
            {
                InventorySelectionDetails.Text = "";
            }
        }

        private String GetSelectedEquipmentDescription(Equipment equipmentSelected)
        {
            String descripString = "";
            if (equipmentSelected is Weapon)
            {
                Weapon weaponSelected = (Weapon)equipmentSelected;
                descripString += "Damage: " + weaponSelected.GetWeaponMinDamage() + "-" + weaponSelected.GetWeaponMaxDamage() + "\n";
                if (weaponSelected.IsTwoHanded())
                {
                    descripString += "Two-Handed";
                }
            }
            else if (equipmentSelected is Armor)
            {
                Armor armorSelected = (Armor)equipmentSelected;
                // Protection is a fraction shown ×100. For example, 0.3 shows "Armor: 30".
                descripString += "Armor: " + armorSelected.GetProtectionValue() * 100 + "\n";
                // The ArmorType enum name, such as Body or Shield, is appended as the last line.
                descripString += armorSelected.GetArmorType();
            }
            return descripString;
        }

        private void EquipmentTab_GotFocus(object sender, RoutedEventArgs e)
        {
            UseItemInventoryButton.Content = "Equip";
            // With nothing selected the button stays on Equip.
            String equipmentString = Convert.ToString(EquipmentListBox.SelectedValue);
            if (equipmentString.Contains("(E)"))
            {
                UseItemInventoryButton.Content = "Unequip";
            }
            else
            {
                UseItemInventoryButton.Content = "Equip";
            }
        }

        private void ItemTab_GotFocus(object sender, RoutedEventArgs e)
        {
            // The item tab always uses "Use Item", whatever the equipment tab last showed.
            UseItemInventoryButton.Content = "Use Item";
        }

        private void UseItemInventoryButton_Click(object sender, RoutedEventArgs e)
        {
            // The action is chosen from the button's current label. The tab focus handlers and
            // EquipmentListBox_SelectionChanged set that label.
            String inventoryCommand = UseItemInventoryButton.Content.ToString();
            // With no row selected the button does nothing.
            if (inventoryCommand == "Use Item" && ItemListBox.SelectedIndex >= 0)
            {
                String tempString = ItemListBox.SelectedValue.ToString();
                int thisItem = playerCharacter.GetItemWithName(tempString.Substring(tempString.IndexOf(' ') + 1));
                Item itemReferenced = itemList[thisItem];
                // Only items with a positive count that are usable outside combat are used here.
                // UseItem targets the player, and one unit is removed afterwards.
                if ((playerCharacter.GetItemQuantity(thisItem) > 0) && (itemReferenced.IsUsableOutOfCombat()))
                {
                    String itemMessage = UseItem(itemReferenced, playerCharacter);
                    playerCharacter.RemoveItem(thisItem);
                    AddMessageToChatBox(itemMessage, systemMessageColor);
                }
            }
            else if (inventoryCommand == "Equip" && EquipmentListBox.SelectedIndex >= 0)
            {
                String tempString = EquipmentListBox.SelectedValue.ToString();
                int thisEquipment = playerCharacter.GetEquipmentWithName(tempString.Substring(tempString.IndexOf(' ') + 1));
                Equipment equipmentReferenced = equipmentList[thisEquipment];
                // Equipping works by equipmentList index resolved from the entry's name. Which
                // slot it fills is decided by PlayerCharacter.Equip.
                playerCharacter.Equip(equipmentReferenced);
            }
            else if (inventoryCommand == "Unequip" && EquipmentListBox.SelectedIndex >= 0)
            {
                String tempString = EquipmentListBox.SelectedValue.ToString();
                int thisEquipment = playerCharacter.GetEquipmentWithName(tempString.Substring(tempString.IndexOf(' ') + 1));
                Equipment equipmentReferenced = equipmentList[thisEquipment];
                playerCharacter.Unequip(equipmentReferenced);
            }
            // The character is saved and the panel refreshed after every click, even when no
            // action matched.
            SavePlayerCharacter();
            UpdateCharacterGrid();
        }


        // Below here, start screen

        private void LoadCharacterButton_Click(object sender, RoutedEventArgs e)
        {
            // The start screen closes only on a successful load. UpdateMapView then copies the
            // loaded map and position into currentMap and currentPos.
            if (LoadPlayerCharacter())
            {
                StartGrid.Visibility = Visibility.Collapsed;
                UpdateCharacterGrid();
                UpdateMapView();
            }

        }

        private void NewCharacterButton_Click(object sender, RoutedEventArgs e)
        {
            CreateNewCharacter();
        }

        // Character creation methods
        private void CreateNewCharacter()
        {
            // Fills the class and portrait boxes from PlayerClasses.txt and
            // CharacterPortraits.txt, one entry per line. Class entries must match the four names
            // that CreateNewCharacter(string) recognises.
            StartGrid.Visibility = Visibility.Collapsed;
            NewCharacterGrid.Visibility = Visibility.Visible;
            Uri configURI = new Uri("GameData/PlayerClasses.txt", UriKind.RelativeOrAbsolute);
            StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
            String currentLine = reader.ReadLine();
            while (currentLine != null)
            {
                // Each line is added as it is, so the class shown is exactly the string compared
                // later.
                NewCharacterClassSelectionComboBox.Items.Add(currentLine);
                currentLine = reader.ReadLine();
            }
            // Also populate the portrait combo box
            configURI = new Uri("GameData/CharacterPortraits.txt", UriKind.RelativeOrAbsolute);
            reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
            currentLine = reader.ReadLine();
            while (currentLine != null)
            {
                NewCharacterPortraitSelectionComboBox.Items.Add(currentLine);
                currentLine = reader.ReadLine();
            }
        }

        private void NewCharacterClassSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String description = "";
            Uri classStatsURI;
            // The first line of the class's level template supplies the preview. An unrecognised
            // class name previews the Fighter template.
            if (NewCharacterClassSelectionComboBox.SelectedValue.ToString().Equals("Fighter"))
            {
                classStatsURI = new Uri("GameData/FighterLevelTemplate.txt", UriKind.RelativeOrAbsolute);
            }
            else if (NewCharacterClassSelectionComboBox.SelectedValue.ToString().Equals("Rogue"))
            {
                classStatsURI = new Uri("GameData/RogueLevelTemplate.txt", UriKind.RelativeOrAbsolute);
            }
            else if (NewCharacterClassSelectionComboBox.SelectedValue.ToString().Equals("Cleric"))
            {
                classStatsURI = new Uri("GameData/ClericLevelTemplate.txt", UriKind.RelativeOrAbsolute);
            }
            else if (NewCharacterClassSelectionComboBox.SelectedValue.ToString().Equals("Wizard"))
            {
                classStatsURI = new Uri("GameData/WizardLevelTemplate.txt", UriKind.RelativeOrAbsolute);
            }
            else
            {
                classStatsURI = new Uri("GameData/FighterLevelTemplate.txt", UriKind.RelativeOrAbsolute);
            }
            StreamReader reader = new StreamReader(Application.GetResourceStream(classStatsURI).Stream);
            String currentLine = reader.ReadLine();
            // First line has levpl 1 class start data
            String[] tokenArray = currentLine.Split(',');
            // Token 0 is skipped. Tokens 1 to 6 are Str, Sta, Agl, Int, Fth and Prs, and token 7
            // is the starting skill name, the same layout that CreateNewCharacter(string) and
            // LevelUp read.
            NewCharacterStrengthValue.Text =tokenArray[1];
            NewCharacterStaminaValue.Text = tokenArray[2];
            NewCharacterAgilityValue.Text = tokenArray[3];
            NewCharacterIntelligenceValue.Text = tokenArray[4];
            NewCharacterFaithValue.Text = tokenArray[5];
            NewCharacterPersonaValue.Text = tokenArray[6];
            NewCharacterFirstSkillValue.Text = "Starts with the " + tokenArray[7] + " skill.";
            NewCharacterClassDescription.Text = description;
        }

        private void NewCharacterPortraitSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String readString = NewCharacterPortraitSelectionComboBox.SelectedValue.ToString();
            // Portrait names are relative to Images/, the same prefix the save loader adds back.
            Uri newImageURI = new Uri("Images/" + readString, UriKind.RelativeOrAbsolute);
            BitmapImage newImage = new BitmapImage(newImageURI);
            NewCharacterPortrait.Source = newImage;  
        }

        private void NewCharacterCreateButton_Click(object sender, RoutedEventArgs e)
        {
            String errorMessage = "";
            bool errorsFound = false;
            // All three checks run, so every missing field is listed at once. A name made only of
            // spaces counts as missing.
            if (NewCharacterNameEntryBox.Text.ToString().Trim() == "")
            {
                errorMessage += "Please enter a name for the character.\n";
                errorsFound = true;
            }
            if (NewCharacterClassSelectionComboBox.SelectedIndex == -1)
            {
                errorMessage += "Please select a class.\n";
                errorsFound = true;
            }
            if (NewCharacterPortraitSelectionComboBox.SelectedIndex == -1)
            {
                errorMessage += "Please select a portrait.\n";
                errorsFound = true;
            }
            // Writing the message even when there are no errors clears text left from an earlier
            // attempt.
            NewCharacterErrorMessageBox.Text = errorMessage;
            if (!errorsFound)
            {
                String className = NewCharacterClassSelectionComboBox.SelectedValue.ToString();
                // An unrecognised class gives null, and the screen then stays as it is.
                PlayerCharacter createdCharacter = CreateNewCharacter(className);
                if (createdCharacter != null)
                {
                    playerCharacter = createdCharacter;
                    NewCharacterGrid.Visibility = Visibility.Collapsed;
                    UpdateCharacterGrid();
                    UpdateMapView();
                    // Saving right after creation means a save exists the next time the page
                    // opens.
                    SavePlayerCharacter();
                }

            }
        }

        // Creates new player character using a class type and player char creation details from the game.
        private PlayerCharacter CreateNewCharacter(String classNameIn)
        {
            // Builds a level-1 character from the first line of the class's level template, using
            // the chosen name and portrait, the template's starting skill and the class's starting
            // equipment. It starts on the first map at (7,4). Any name other than the four classes
            // returns null.
            Uri levelTemplateURI = null;
            PlayerClass classIn = PlayerClass.Fighter;
            if (classNameIn == "Fighter")
            {
                levelTemplateURI = new Uri("GameData/FighterLevelTemplate.txt", UriKind.RelativeOrAbsolute);
                classIn = PlayerClass.Fighter;
            }
            else if (classNameIn == "Rogue")
            {
                levelTemplateURI = new Uri("GameData/RogueLevelTemplate.txt", UriKind.RelativeOrAbsolute);
                classIn = PlayerClass.Rogue;
            }
            else if (classNameIn == "Cleric")
            {
                levelTemplateURI = new Uri("GameData/ClericLevelTemplate.txt", UriKind.RelativeOrAbsolute);
                classIn = PlayerClass.Cleric;
            }
            else if (classNameIn == "Wizard")
            {
                levelTemplateURI = new Uri("GameData/WizardLevelTemplate.txt", UriKind.RelativeOrAbsolute);
                classIn = PlayerClass.Wizard;
            }
            if (levelTemplateURI != null)
            {
                StreamReader reader = new StreamReader(Application.GetResourceStream(levelTemplateURI).Stream);
                String currentLine = reader.ReadLine();
                String[] tokenArray = currentLine.Split(',');
                // Tokens 1 to 6 are the six stats in constructor order. Token 0 is not used.
                int strValueIn = Convert.ToInt32(tokenArray[1]);
                int staValueIn = Convert.ToInt32(tokenArray[2]);
                int aglValueIn = Convert.ToInt32(tokenArray[3]);
                int intValueIn = Convert.ToInt32(tokenArray[4]);
                int fthValueIn = Convert.ToInt32(tokenArray[5]);
                int prsValueIn = Convert.ToInt32(tokenArray[6]);

                String nameIn = NewCharacterNameEntryBox.Text.ToString();

                PlayerCharacter createdCharacter = new PlayerCharacter(nameIn, classIn,
                                                                                  strValueIn, staValueIn,
                                                                                  aglValueIn, intValueIn,
                                                                                  fthValueIn, prsValueIn);
                BitmapImage portraitIn = new BitmapImage(new Uri("Images/" + NewCharacterPortraitSelectionComboBox.SelectedValue.ToString(), UriKind.RelativeOrAbsolute));
                createdCharacter.SetPortrait(portraitIn);
                // The portrait doubles as the map icon, so the save file writes the same file name
                // for both.
                createdCharacter.SetIcon(portraitIn);
                // The starting skill is added by its skillList index, found from token 7 of the
                // template line.
                createdCharacter.AddSkill(createdCharacter.GetSkillWithName(tokenArray[7]));
                // Final step is to load in the equipment.
                Uri equipmentConfigURI = new Uri("GameData/NewCharacterEquipment.txt", UriKind.RelativeOrAbsolute);
                reader = new StreamReader(Application.GetResourceStream(equipmentConfigURI).Stream);
                currentLine = reader.ReadLine();
                String[] equipmentTokens;
                // NewCharacterEquipment.txt lines read Class,Item,Item,... Every line whose first
                // field equals the class name applies, so a class can span several lines.
                while (currentLine != null)
                {
                    equipmentTokens = currentLine.Split(',');
                    if (equipmentTokens[0].ToString().Equals(classNameIn))
                    {
                        for (int i = 1; i < equipmentTokens.Length; i++)
                        {
                            // Each listed piece is added with quantity 1 and then equipped, so
                            // characters start with their gear on.
                            createdCharacter.AddEquipment(createdCharacter.GetEquipmentWithName(equipmentTokens[i]), 1);
                            createdCharacter.Equip(equipmentList[createdCharacter.GetEquipmentWithName(equipmentTokens[i])]);
                        }
                    }
                    currentLine = reader.ReadLine();
                }
                // Creation sets the character's own map and position; UpdateMapView then copies
                // them into currentMap and currentPos.
                createdCharacter.SetCurrentMap(mapList[0]);
                createdCharacter.SetCurrentPosition(new Position(7,4));
                return createdCharacter;
            }
            else
            {
                return null;
            }
        }

        //  below: NPC Event start

        private void NPCEventButton_Click(object sender, RoutedEventArgs e)
        {
            // The NPC panel is closed only when the button reads "Exit". A "Next" click is not
            // acted on here.
            if (NPCEventButton.Content.ToString() == "Exit")
            {
                FadeGrid.Visibility = Visibility.Collapsed;
                NPCEventGrid.Visibility = Visibility.Collapsed;
            }
        }

        // Shop start

        private void NPCEventBuyButton_Click(object sender, RoutedEventArgs e)
        {
            // The shop is read from the event at currentPos, so the player must still be standing
            // on the shop tile.
            NPCShopBuySellButton.Content = "Buy";
            NPCShopCostLabel.Text = "Cost:";
            NPCShopGrid.Visibility = Visibility.Visible;
            NPCEventGrid.Visibility = Visibility.Collapsed;
            // Using and dropping items is disabled while the shop is open; NPCShopExitButton_Click
            // turns both back on.
            UseItemInventoryButton.IsEnabled = false;
            DropItemButton.IsEnabled = false;
            // The buy lists hold bare names. The selection handlers look them up with
            // GetItemWithName and GetEquipmentWithName.
            Item[] itemsInventory = currentMap.GetNPCEventAtLocation(currentPos).GetItemInventory();
            for (int i = 0; i < itemsInventory.Length; i++)
            {
                NPCShopItemsListBox.Items.Add(itemsInventory[i].GetItemName());
            }
            Equipment[] equipmentInventory = currentMap.GetNPCEventAtLocation(currentPos).GetEquipmentInventory();
            for (int i = 0; i < equipmentInventory.Length; i++)
            {
                NPCShopEquipmentListBox.Items.Add(equipmentInventory[i].GetItemName());
            }
            // A tab is enabled only when its list has entries. The materials tab follows
            // NPCShopMaterialsListBox, which this code does not fill.
            if (NPCShopItemsListBox.Items.Count == 0)
            {
                NPCShopItemTab.IsEnabled = false;
            }
            else
            {
                NPCShopItemTab.IsEnabled = true;
            }
            if (NPCShopEquipmentListBox.Items.Count == 0)
            {
                NPCShopEquipmentTab.IsEnabled = false;
            }
            else
            {
                NPCShopEquipmentTab.IsEnabled = true;
            }
            if (NPCShopMaterialsListBox.Items.Count == 0)
            {
                NPCShopMaterialsTab.IsEnabled = false;
            }
            else
            {
                NPCShopMaterialsTab.IsEnabled = true;
            }
        }

        private void NPCEventSellButton_Click(object sender, RoutedEventArgs e)
        {
            NPCShopBuySellButton.Content = "Sell";
            NPCShopCostLabel.Text = "Value: ";
            NPCShopGrid.Visibility = Visibility.Visible;
            NPCEventGrid.Visibility = Visibility.Collapsed;
            UseItemInventoryButton.IsEnabled = false;
            DropItemButton.IsEnabled = false;
            // The sell lists show each item and piece of equipment the player holds at least one
            // of, looked up by inventory index.
            int[] itemsInventory = playerCharacter.GetItemInventory();
            for (int i = 0; i < itemsInventory.Length; i++)
            {
                if (itemsInventory[i] > 0)
                {
                    NPCShopItemsListBox.Items.Add(itemList[i].GetItemName());
                }
            }
            int[] equipmentInventory = playerCharacter.GetEquipmentInventory();
            for (int i = 0; i < equipmentInventory.Length; i++)
            {
                if (equipmentInventory[i] > 0)
                {
                    NPCShopEquipmentListBox.Items.Add(equipmentList[i].GetItemName());
                }
            }
            if (NPCShopItemsListBox.Items.Count == 0)
            {
                NPCShopItemTab.IsEnabled = false;
            }
            else
            {
                NPCShopItemTab.IsEnabled = true;
            }
            if (NPCShopEquipmentListBox.Items.Count == 0)
            {
                NPCShopEquipmentTab.IsEnabled = false;
            }
            else
            {
                NPCShopEquipmentTab.IsEnabled = true;
            }
            if (NPCShopMaterialsListBox.Items.Count == 0)
            {
                NPCShopMaterialsTab.IsEnabled = false;
            }
            else
            {
                NPCShopMaterialsTab.IsEnabled = true;
            }
        }

        private void NPCShopExitButton_Click(object sender, RoutedEventArgs e)
        {
            // The lists are cleared on exit because Buy and Sell only append. Reopening the shop
            // without exiting would otherwise list items twice.
            NPCShopGrid.Visibility = Visibility.Collapsed;
            NPCEventGrid.Visibility = Visibility.Visible;
            UseItemInventoryButton.IsEnabled = true;
            DropItemButton.IsEnabled = true;
            NPCShopItemDescription.Text = "";
            NPCShopCostValue.Text = "0";
            // The selection is cleared before the items are removed, so the selection handlers see
            // index -1.
            NPCShopItemsListBox.SelectedIndex = -1;
            NPCShopEquipmentListBox.SelectedIndex = -1;
            NPCShopItemsListBox.Items.Clear();
            NPCShopEquipmentListBox.Items.Clear();
        }

        private void NPCShopItemsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NPCShopItemsListBox.SelectedIndex >= 0)
            {
                // Shop lists hold bare names, so the selected value is looked up directly.
                Item itemSelected = itemList[playerCharacter.GetItemWithName(NPCShopItemsListBox.SelectedValue.ToString())];
                String shopDescripString = GetSelectedItemDescription(itemSelected);
                NPCShopItemDescription.Text = shopDescripString;
                if (NPCShopBuySellButton.Content.ToString() == "Buy")
                {
                    // The buy price is value × multiplier, rounded by Convert.ToInt32 to the
                    // nearest whole number, with ties going to the even number. For example, 5 ×
                    // 1.5 = 7.5 gives 8, and 3 × 1.5 = 4.5 gives 4.
                    int itemCost = Convert.ToInt32(itemSelected.GetItemValue() * currentMap.GetNPCEventAtLocation(currentPos).GetShopPriceIncrease());
                    NPCShopCostValue.Text = itemCost.ToString();
                }
                else if (NPCShopBuySellButton.Content.ToString() == "Sell")
                {
                    // Selling pays the plain item value, without the shop multiplier.
                    NPCShopCostValue.Text = itemSelected.GetItemValue().ToString();
                }
            }
        }
        private void NPCShopEquipmentListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NPCShopEquipmentListBox.SelectedIndex >= 0)
            {
                // The equipment pricing matches the item pricing above.
                Equipment equipmentSelected = equipmentList[playerCharacter.GetEquipmentWithName(NPCShopEquipmentListBox.SelectedValue.ToString())];
                String shopDescripString = GetSelectedEquipmentDescription(equipmentSelected);
                NPCShopItemDescription.Text = shopDescripString;
                if (NPCShopBuySellButton.Content.ToString() == "Buy")
                {
                    int itemCost = Convert.ToInt32(equipmentSelected.GetItemValue() * currentMap.GetNPCEventAtLocation(currentPos).GetShopPriceIncrease());
                    NPCShopCostValue.Text = itemCost.ToString();
                }
                else if (NPCShopBuySellButton.Content.ToString() == "Sell")
                {
                    NPCShopCostValue.Text = equipmentSelected.GetItemValue().ToString();
                }
            }
        }

        private void NPCShopBuySellButton_Click(object sender, RoutedEventArgs e)
        {
            // The action follows the button label set when the shop was opened, and the open tab
            // decides whether an item or equipment is traded.
            if (NPCShopBuySellButton.Content.ToString() == "Buy")
            {
                // Purchase
                if (NPCShopTabControl.SelectedItem == NPCShopItemTab)
                {
                    if (NPCShopItemsListBox.SelectedIndex >= 0)
                    {
                        Item itemSelected = itemList[playerCharacter.GetItemWithName(NPCShopItemsListBox.SelectedValue.ToString())];
                        int itemCost = Convert.ToInt32(itemSelected.GetItemValue() * currentMap.GetNPCEventAtLocation(currentPos).GetShopPriceIncrease());
                        // A purchase needs currency at least equal to the cost, so an exact amount
                        // is enough.
                        if (playerCharacter.GetCurrentCurrencyAmount() >= itemCost)
                        {
                            // One unit is bought per click, and the character is saved after each
                            // purchase.
                            playerCharacter.AddItem(playerCharacter.GetItemWithName(itemSelected.GetItemName()), 1);
                            playerCharacter.RemoveCurrency(itemCost);
                            NPCShopItemDescription.Text = "Purchased " + itemSelected.GetItemName() + ".";
                            SavePlayerCharacter();
                        }
                        else
                        {
                            NPCShopItemDescription.Text = "You can't afford to purchase " + itemSelected.GetItemName() + ".";
                        }
                    }
                }
                else if (NPCShopTabControl.SelectedItem == NPCShopEquipmentTab)
                {
                    if (NPCShopEquipmentListBox.SelectedIndex >= 0)
                    {
                        Equipment equipmentSelected = equipmentList[playerCharacter.GetEquipmentWithName(NPCShopEquipmentListBox.SelectedValue.ToString())];
                        int itemCost = Convert.ToInt32(equipmentSelected.GetItemValue() * currentMap.GetNPCEventAtLocation(currentPos).GetShopPriceIncrease());
                        if (playerCharacter.GetCurrentCurrencyAmount() >= itemCost)
                        {
                            playerCharacter.AddEquipment(playerCharacter.GetEquipmentWithName(equipmentSelected.GetItemName()), 1);
                            playerCharacter.RemoveCurrency(itemCost);
                            NPCShopItemDescription.Text = "Purchased " + equipmentSelected.GetItemName() + ".";
                            SavePlayerCharacter();
                        }
                        else
                        {
                            NPCShopItemDescription.Text = "You can't afford to purchase " + equipmentSelected.GetItemName() + ".";
                        }
                    }
                }

            }
            else if (NPCShopBuySellButton.Content.ToString() == "Sell")
            {
                // Sell either the whole set, if equipment no longer in inventory, unequip
                if (NPCShopTabControl.SelectedItem == NPCShopItemTab && NPCShopItemsListBox.SelectedIndex >= 0)
                {
                    // Selling removes one unit per click and pays the plain value.
                    Item itemSelected = itemList[playerCharacter.GetItemWithName(NPCShopItemsListBox.SelectedValue.ToString())];
                    int itemCost = itemSelected.GetItemValue();
                    if (playerCharacter.GetItemQuantity(playerCharacter.GetItemWithName(itemSelected.GetItemName())) > 0)
                    {
                        playerCharacter.RemoveItem(playerCharacter.GetItemWithName(itemSelected.GetItemName()));
                        playerCharacter.AddCurrency(itemCost);
                        NPCShopItemDescription.Text = "You sold " + itemSelected.GetItemName() + " for " + itemCost + " coins.";
                        // if you sold all of them, remove
                        if (playerCharacter.GetItemQuantity(playerCharacter.GetItemWithName(itemSelected.GetItemName())) < 1)
                        {
                            // Once none are left, the name is removed from the sell list and the
                            // selection is cleared.
                            NPCShopItemsListBox.Items.Remove(itemSelected.GetItemName());
                            NPCShopItemsListBox.SelectedIndex = -1;
                        }
                        SavePlayerCharacter();
                    }
                    else
                    {
                        NPCShopItemDescription.Text = "You don't have that.";
                    }
                }
                else if (NPCShopTabControl.SelectedItem == NPCShopEquipmentTab && NPCShopEquipmentListBox.SelectedIndex >= 0)
                {
                    Equipment equipmentSelected = equipmentList[playerCharacter.GetEquipmentWithName(NPCShopEquipmentListBox.SelectedValue.ToString())];
                    int equipCost = equipmentSelected.GetItemValue();
                    if (playerCharacter.GetEquipmentQuantity(playerCharacter.GetEquipmentWithName(equipmentSelected.GetItemName())) > 0)
                    {
                        playerCharacter.RemoveEquipment(playerCharacter.GetEquipmentWithName(equipmentSelected.GetItemName()));
                        playerCharacter.AddCurrency(equipCost);
                        NPCShopItemDescription.Text = "You sold " + equipmentSelected.GetItemName() + " for " + equipCost + " coins.";
                        // if you sold all of them, remove
                        if (playerCharacter.GetEquipmentQuantity(playerCharacter.GetEquipmentWithName(equipmentSelected.GetItemName())) < 1)
                        {
                            // Remove from equipped if doing so
                            if (playerCharacter.IsEquipped(equipmentSelected))
                            {
                                // Selling the last copy of an equipped piece also unequips it, so
                                // no slot keeps an item the player no longer owns.
                                playerCharacter.Unequip(equipmentSelected);
                            }
                            NPCShopEquipmentListBox.Items.Remove(equipmentSelected.GetItemName());
                            NPCShopEquipmentListBox.SelectedIndex = -1;
                        }
                        SavePlayerCharacter();
                    }
                    else
                    {
                        NPCShopItemDescription.Text = "You don't have that.";
                    }

                }
                UpdateCharacterGrid();
            }
            UpdateCharacterGrid();
        }

        // Shop ends

        // Inventory handling
        // Below here, inventory stuff

        private void DropItemButton_Click(object sender, RoutedEventArgs e)
        {
            // The open inventory tab decides whether an item or equipment is dropped.
            if (InventoryTabControl.SelectedItem == ItemTab)
            {
                if (ItemListBox.SelectedIndex >= 0)
                {
                    String tempString = ItemListBox.SelectedValue.ToString();
                    // The name after the first space is used, as in the selection handlers.
                    tempString = tempString.Substring(tempString.IndexOf(' ') + 1);
                    Item itemRemoved = itemList[playerCharacter.GetItemWithName(tempString)];
                    if (playerCharacter.GetItemQuantity(itemRemoved) > 0)
                    {
                        playerCharacter.RemoveItem(playerCharacter.GetItemWithName(itemRemoved.GetItemName()));
                        AddMessageToChatBox("Dropped a " + itemRemoved.GetItemName(), systemMessageColor);
                        // Dropping refreshes the lists but does not save; the change is written at
                        // the next save point.
                        UpdateInventoryGrid();
                    }
                }
            }
            else if (InventoryTabControl.SelectedItem == EquipmentTab)
            {
                if (EquipmentListBox.SelectedIndex >= 0)
                {
                    String tempString = EquipmentListBox.SelectedValue.ToString();
                    tempString = tempString.Substring(tempString.IndexOf(' ') + 1);
                    Equipment equipmentRemoved = equipmentList[playerCharacter.GetEquipmentWithName(tempString)];
                    if (playerCharacter.GetEquipmentQuantity(equipmentRemoved) > 0)
                    {
                        // The last copy of an equipped piece cannot be dropped. With two copies,
                        // one of which is equipped, a drop still succeeds.
                        if (playerCharacter.GetEquipmentQuantity(equipmentRemoved) == 1 && playerCharacter.IsEquipped(equipmentRemoved))
                        {
                            AddMessageToChatBox("You can't drop an equipped item", systemMessageColor);
                        }
                        else
                        {
                            playerCharacter.RemoveEquipment(playerCharacter.GetEquipmentWithName(equipmentRemoved.GetItemName()));
                            AddMessageToChatBox("Dropped a " + equipmentRemoved.GetItemName(), systemMessageColor);
                            UpdateInventoryGrid();
                        }
                    }
                }
            }
        }

        // UI end
        // Out of combat skill methods below

        private void CharacterUseSkillButton_Click(object sender, RoutedEventArgs e)
        {
            // Out-of-combat skills always target the player, as both caster and target.
            if (CharacterSkillComboBox.SelectedIndex >= 0)
            {
                Skill skillReferenced = skillList[playerCharacter.GetSkillWithName(CharacterSkillComboBox.SelectedValue.ToString())];

                // The magic check happens here because UseSkill subtracts the cost without
                // checking it.
                if (skillReferenced.GetSkillCost() <= playerCharacter.GetCurrentMagic())
                {
                    AddMessageToChatBox(UseSkill(skillReferenced, playerCharacter, playerCharacter), systemMessageColor);
                    UpdateCharacterGrid();
                }
                else
                {
                    AddMessageToChatBox("You do not have enough magic to use " + skillReferenced.GetSkillName(), systemMessageColor);
                }


            }
        }
        // End OOC skill methods

        // Above here, eventhandlers and respective methods
        // Below here, UI methods and flow of the game

        private void PopulateItemComboBox()
        {
            // The combat item box holds bare names and only gains entries here. PlayerTurn removes
            // an item's name once its count reaches zero.
            for (int i = 0; i < itemList.Length; i++)
            {
                if (itemList[i] != null && playerCharacter.HasItem(i))
                {
                    String itemName = itemList[i].GetItemName();
                    if (!ItemComboBox.Items.Contains(itemName))
                    {
                        ItemComboBox.Items.Add(itemName);
                    }
                }
            }
        }

        private void RemoveItemFromComboBox(int itemNum)
        {
            // Removes by the item's display name, which is the form the box stores.
            String itemName = itemList[itemNum].GetItemName();
            ItemComboBox.Items.Remove(itemName);
        }

        private void RemoveItemFromComboBox(String itemName)
        {
            ItemComboBox.Items.Remove(itemName);
        }

        private void PopulateSkillComboBox()
        {
            // Every known skill is listed, whether or not the player has enough magic. PlayerTurn
            // checks the cost when the skill is chosen.
            for (int i = 0; i < skillList.Length; i++)
            {
                if (skillList[i] != null && playerCharacter.IsSkillKnown(i))
                {
                    String skillName = skillList[i].GetSkillName();
                    if (!SkillComboBox.Items.Contains(skillName))
                    {
                        SkillComboBox.Items.Add(skillName);
                    }
                }
            }
        }
        public void StartCombat(AICharacter[] encounterIn)
        {
            // Setup the comp team
            compTeam = new AICharacter[0];
            // The team is rebuilt from an empty array, one opponent at a time. DetermineTurnOrder
            // below needs compTeam filled first.
            for (int i = 0; i < encounterIn.Length; i++)
            {
                AddToCompTeam(encounterIn[i]);
            }

            // Setup the passed variables
            currentTurn = 0;
            // A command left over from an earlier fight is cleared so it cannot act on the first
            // turn.
            playerCommand = null;
            // The turn order is built once here. It is rebuilt only when turnOrderChanged is set.
            DetermineTurnOrder();
            playerAlive = true;
            turnOrderChanged = false;
            ranAway = false;
            AddMessageToChatBox(playerCharacter.GetName() + " has entered combat!", combatMessageColor);
            // Get a selected Comp Unless one already exists
            if (selectedComp == null)
            {
                // selectedComp is set to null at the end of every fight, so a new fight normally
                // starts targeting the first opponent.
                selectedCompPosition = 0;
                selectedComp = compTeam[selectedCompPosition];
            }
            // Populate Skill/Item combo boxes
            PopulateSkillComboBox();
            PopulateItemComboBox();
            // Setup the combat system
            UpdateCombatDisplay();
            // CombatLoop runs on its own thread, so the UI thread stays free to handle the clicks
            // the loop waits for. Every UI change from that thread goes through
            // Dispatcher.BeginInvoke.
            Thread combatThread = new Thread(new ThreadStart(CombatLoop));
            combatThread.Start();
        }
        public string GetPlayerCommand()
        {
            // Read from the combat thread while the UI thread writes the field through the combat
            // buttons.
            return playerCommand;
        }
        public void ResetPlayerCommand()
        {
            playerCommand = null;
        }

        private void UpdateCombatDisplay()
        {
            // ResetCompSide runs before DisplayCompSide, so sub slots left over from a larger team
            // are hidden again.
            UpdateCharacterGrid();
            ResetCompSide();
            DisplayCompSide();
            DisplayPlayerSide();
        }

        private void ResetCompSide()
        {
            // Every sub slot is hidden and every highlight removed; DisplayCompSide re-shows only
            // the slots the current team needs.
            MainCompCombatPortraitBorder.BorderThickness = new Thickness(0);

            SubCompACombatNameLabel.Visibility = Visibility.Collapsed;
            SubCompACombatPortrait.Visibility = Visibility.Collapsed;
            SubCompAStatusLabel.Visibility = Visibility.Collapsed;
            SubCompACombatPortraitBorder.BorderThickness = new Thickness(0);

            SubCompBCombatNameLabel.Visibility = Visibility.Collapsed;
            SubCompBCombatPortrait.Visibility = Visibility.Collapsed;
            SubCompBStatusLabel.Visibility = Visibility.Collapsed;
            SubCompBCombatPortraitBorder.BorderThickness = new Thickness(0);

            SubCompCCombatNameLabel.Visibility = Visibility.Collapsed;
            SubCompCCombatPortrait.Visibility = Visibility.Collapsed;
            SubCompCStatusLabel.Visibility = Visibility.Collapsed;
            SubCompCCombatPortraitBorder.BorderThickness = new Thickness(0);

            SubCompDCombatNameLabel.Visibility = Visibility.Collapsed;
            SubCompDCombatPortrait.Visibility = Visibility.Collapsed;
            SubCompDStatusLabel.Visibility = Visibility.Collapsed;
            SubCompDCombatPortraitBorder.BorderThickness = new Thickness(0);
        }

        private void DisplayCompSide()
        {
            // When the selected opponent is dead, the first living one becomes the selection. If
            // none is alive, the selection stays where it is.
            if (selectedComp.GetCurrentHealth() <= 0)
            {
                // Find a new comp
                for (int i = 0; i < compTeam.Length; i++)
                {
                    if (compTeam[i].GetCurrentHealth() > 0)
                    {
                        selectedComp = compTeam[i];
                        selectedCompPosition = i;
                        break;
                    }
                }
            }
            MainCompCombatNameLabel.Text = selectedComp.GetName().ToString();
            MainCompCombatPortrait.Source = selectedComp.GetPortrait();
            MainCompCombatHealthValueLabel.Text = selectedComp.GetCurrentHealth().ToString() + " / " + selectedComp.GetMaxHealth().ToString();
            MainCompCombatMagicValueLabel.Text = selectedComp.GetCurrentMagic().ToString() + " / " + selectedComp.GetMaxMagic().ToString();
            MainCompCombatStatusLabel.Text = DisplayMainStatus(selectedComp).ToString();
            // A thick border marks the character whose turn it is.
            if (selectedComp.Equals(turnOrder[currentTurn]))
            {
                MainCompCombatPortraitBorder.BorderThickness = new Thickness(5);
            }
            else
            {
                MainCompCombatPortraitBorder.BorderThickness = new Thickness(0);
            }

            // A team of n opponents fills n - 1 sub slots, in team order, skipping the selected
            // one. For example, with three opponents and comp 1 selected, slot A shows comp 0 and
            // slot B shows comp 2.
            if (compTeam.Length > 1)
            {
                int currentTeamIndex = 0;
                // Skipping the selected comp moves the index past it. Every later slot keeps that
                // offset because currentTeamIndex only increases.
                if (compTeam[0].Equals(selectedComp))
                {
                    currentTeamIndex++;
                }
                SubCompACombatNameLabel.Visibility = Visibility.Visible;
                SubCompACombatNameLabel.Text = compTeam[currentTeamIndex].GetName().ToString();
                SubCompACombatPortrait.Visibility = Visibility.Visible;
                SubCompACombatPortrait.Source = compTeam[currentTeamIndex].GetPortrait();

                // Dead opponents stay in their slot but are drawn at half opacity.
                if (compTeam[currentTeamIndex].GetCurrentHealth() <= 0)
                {
                    SubCompACombatPortrait.Opacity = 0.5;
                }
                else
                {
                    SubCompACombatPortrait.Opacity = 1;
                }
                
                SubCompAStatusLabel.Visibility = Visibility.Visible;
                // Percentages are truncated, so 0.678 health shows as 67%.
                SubCompAStatusLabel.Text = "Health: " +(int)(compTeam[currentTeamIndex].GetHealthPercent() * 100) + "%\nMagic: " + 
                    (int)(compTeam[currentTeamIndex].GetMagicPercent() * 100) + "%\n" + DisplaySubStatus(compTeam[currentTeamIndex]);
                // Dead opponents are never highlighted, even if their turn entry is current.
                if (compTeam[currentTeamIndex].Equals(turnOrder[currentTurn]) && compTeam[currentTeamIndex].GetCurrentHealth() > 0)
                {
                    SubCompACombatPortraitBorder.BorderThickness = new Thickness(5);
                }
                else
                {
                    SubCompACombatPortraitBorder.BorderThickness = new Thickness(0);
                }

                currentTeamIndex++;
                if (compTeam.Length > 2)
                {
                    // Slot B applies the same skip rule, checking whether comp 1 is the selected
                    // one.
                    if (compTeam[1].Equals(selectedComp))
                    {
                        currentTeamIndex++;
                    }
                    SubCompBCombatNameLabel.Visibility = Visibility.Visible;
                    SubCompBCombatNameLabel.Text = compTeam[currentTeamIndex].GetName().ToString();
                    SubCompBCombatPortrait.Visibility = Visibility.Visible;
                    SubCompBCombatPortrait.Source = compTeam[currentTeamIndex].GetPortrait();

                    if (compTeam[currentTeamIndex].GetCurrentHealth() <= 0)
                    {
                        SubCompBCombatPortrait.Opacity = 0.5;
                    }
                    else
                    {
                        SubCompBCombatPortrait.Opacity = 1;
                    }
                    SubCompBStatusLabel.Visibility = Visibility.Visible;
                    SubCompBStatusLabel.Text = "Health: " + (int)(compTeam[currentTeamIndex].GetHealthPercent() * 100) + "%\nMagic: " +
                    (int)(compTeam[currentTeamIndex].GetMagicPercent() * 100) + "%\n" + DisplaySubStatus(compTeam[currentTeamIndex]);
                    if (compTeam[currentTeamIndex].Equals(turnOrder[currentTurn]) && compTeam[currentTeamIndex].GetCurrentHealth() > 0)
                    {
                        SubCompBCombatPortraitBorder.BorderThickness = new Thickness(5);
                    }
                    else
                    {
                        SubCompBCombatPortraitBorder.BorderThickness = new Thickness(0);
                    }

                    currentTeamIndex++;
                    if (compTeam.Length > 3)
                    {
                        if (compTeam[2].Equals(selectedComp))
                        {
                            currentTeamIndex++;
                        }
                        SubCompCCombatNameLabel.Visibility = Visibility.Visible;
                        SubCompCCombatNameLabel.Text = compTeam[currentTeamIndex].GetName().ToString();
                        SubCompCCombatPortrait.Visibility = Visibility.Visible;
                        SubCompCCombatPortrait.Source = compTeam[currentTeamIndex].GetPortrait();

                        if (compTeam[currentTeamIndex].GetCurrentHealth() <= 0)
                        {
                            SubCompCCombatPortrait.Opacity = 0.5;
                        }
                        else
                        {
                            SubCompCCombatPortrait.Opacity = 1;
                        }
                        SubCompCStatusLabel.Visibility = Visibility.Visible;
                        SubCompCStatusLabel.Text = "Health: " + (int)(compTeam[currentTeamIndex].GetHealthPercent() * 100) + "%\nMagic: " +
                        (int)(compTeam[currentTeamIndex].GetMagicPercent() * 100) + "%\n" + DisplaySubStatus(compTeam[currentTeamIndex]);
                        if (compTeam[currentTeamIndex].Equals(turnOrder[currentTurn]) && compTeam[currentTeamIndex].GetCurrentHealth() > 0)
                        {
                            SubCompCCombatPortraitBorder.BorderThickness = new Thickness(5);
                        }
                        else
                        {
                            SubCompCCombatPortraitBorder.BorderThickness = new Thickness(0);
                        }

                        currentTeamIndex++;
                        if (compTeam.Length > 4)
                        {
                            if (compTeam[3].Equals(selectedComp))
                            {
                                currentTeamIndex++;
                            }
                            SubCompDCombatNameLabel.Visibility = Visibility.Visible;
                            SubCompDCombatNameLabel.Text = compTeam[currentTeamIndex].GetName().ToString();
                            SubCompDCombatPortrait.Visibility = Visibility.Visible;
                            SubCompDCombatPortrait.Source = compTeam[currentTeamIndex].GetPortrait();

                            if (compTeam[currentTeamIndex].GetCurrentHealth() <= 0)
                            {
                                SubCompDCombatPortrait.Opacity = 0.5;
                            }
                            else
                            {
                                SubCompDCombatPortrait.Opacity = 1;
                            }
                            SubCompDStatusLabel.Visibility = Visibility.Visible;
                            SubCompDStatusLabel.Text = "Health: " + (int)(compTeam[currentTeamIndex].GetHealthPercent() * 100) + "%\nMagic: " +
                            (int)(compTeam[currentTeamIndex].GetMagicPercent() * 100) + "%\n" + DisplaySubStatus(compTeam[currentTeamIndex]);
                            if (compTeam[currentTeamIndex].Equals(turnOrder[currentTurn]) && compTeam[currentTeamIndex].GetCurrentHealth() > 0)
                            {
                                SubCompDCombatPortraitBorder.BorderThickness = new Thickness(5);
                            }
                            else
                            {
                                SubCompDCombatPortraitBorder.BorderThickness = new Thickness(0);
                            }
                        }
                    }
                }
            }
        }

        private void DisplayPlayerSide()
        {
            PlayerCombatNameLabel.Text = playerCharacter.GetName();
            PlayerCombatPortrait.Source = playerCharacter.GetPortrait();
            PlayerCombatHealthValueLabel.Text = playerCharacter.GetCurrentHealth().ToString() + " / " + playerCharacter.GetMaxHealth().ToString();
            PlayerCombatMagicValueLabel.Text = playerCharacter.GetCurrentMagic().ToString() + " / " + playerCharacter.GetMaxMagic().ToString();
            PlayerCombatStatusLabel.Text = DisplayMainStatus(playerCharacter).ToString();
            if (playerCharacter.Equals(turnOrder[currentTurn]))
            {
                PlayerCombatPortraitBorder.BorderThickness = new Thickness(5);
            }
            else
            {
                PlayerCombatPortraitBorder.BorderThickness = new Thickness(0);
            }
        }

        private String DisplaySubStatus(GameCharacter characterIn)
        {
            // Short codes fit the small sub slots: C covered, D defending, MD± and PD± for defence
            // changes, and P poisoned.
            String statusString = "";
            if (characterIn.IsCovered())
            {
                statusString += "C ";
            }
            if (characterIn.IsDefending())
            {
                statusString += "D ";
            }
            if (characterIn.GetMDefenseChange() != 0)
            {
                if (characterIn.GetMDefenseChange() > 0)
                {
                    statusString += "MD+ ";
                }
                else
                {
                    statusString += "MD- ";
                }
            }
            if (characterIn.GetPDefenseChange() != 0)
            {
                if (characterIn.GetPDefenseChange() > 0)
                {
                    statusString += "PD+ ";
                }
                else
                {
                    statusString += "PD- ";
                }
            }
            if (characterIn.IsPoisoned())
            {
                statusString += "P ";
            }
            return statusString;
        }

        private String DisplayMainStatus(GameCharacter characterIn)
        {
            // The main slots use full sentences with percentages. For example, a -0.2 magic
            // defence change reads "M.Def Down by 20%".
            String statusString = "";
            if (characterIn.IsCovered())
            {
                statusString += "Covered by " + characterIn.GetCoveredBy().GetName() + "\n";
            }
            if (characterIn.IsCovering())
            {
                statusString += "Covering " + characterIn.GetCharacterCovered().GetName() + "\n";
            }
            if (characterIn.IsDefending())
            {
                statusString += "Defending \n";
            }
            if (characterIn.GetMDefenseChange() != 0)
            {
                if (characterIn.GetMDefenseChange() > 0)
                {
                    statusString += "M.Def Up by " + characterIn.GetMDefenseChange() * 100 + "% \n";
                }
                else if (characterIn.GetMDefenseChange() < 0)
                {
                    statusString += "M.Def Down by " + characterIn.GetMDefenseChange() * -100 + "% \n";
                }
            }
            if (characterIn.GetPDefenseChange() != 0)
            {
                if (characterIn.GetPDefenseChange() > 0)
                {
                    statusString += "P.Def Up by " + characterIn.GetPDefenseChange() * 100 + "% \n";
                }
                else if (characterIn.GetPDefenseChange() < 0)
                {
                    statusString += "P.Def Down by " + characterIn.GetPDefenseChange() * -100 + "% \n";
                }
            }
            if (characterIn.IsPoisoned())
            {
                statusString += "Poisoned \n";
            }
            return statusString;
        }

        // Main loop
        public void CombatLoop()
        {
            // Draws the starting state. Each later iteration redraws after the turn.
            Dispatcher.BeginInvoke(new ThreadStart(() => { UpdateCombatDisplay(); }));

            // Each iteration is one character's turn, and ContinueCombat is checked before each
            // one.
            while (ContinueCombat())
            {
                // Clear Defending
                GameCharacter currentCharacter = turnOrder[currentTurn];
                // A quick check for empty compTeam
                if (!compTeam.Contains(selectedComp))
                {
                    // If the selection is not one of this fight's opponents, the first opponent is
                    // targeted.
                    selectedComp = compTeam[0];
                }
                if (currentCharacter.IsDefending())
                {
                    Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(currentCharacter.GetName() + " is no longer defending.", combatMessageColor); }));
                    // Defending is cleared at the start of the defender's own next turn, so it
                    // protects against every attack made in between.
                    currentCharacter.SetDefending(false);
                }
                // On the player's turn
                if (currentCharacter == playerCharacter && playerCharacter.GetCurrentHealth() > 0)
                {
                    Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(playerCharacter.GetName() + "'s turn!", combatMessageColor); }));
                    // PlayerTurn blocks this thread until the player gives a valid command.
                    PlayerTurn();
                }
                // On a comp's turn
                else
                {
                    // Any entry that is not the living player is treated as an opponent.
                    AICharacter currentComp = (AICharacter)currentCharacter;
                    if (currentComp.GetCurrentHealth() > 0)
                    {
                        // An opponent's move is queued onto the UI thread and is not waited for;
                        // the one-second pause below gives it time to run.
                        Dispatcher.BeginInvoke(new ThreadStart(() => { CompTurn(currentComp); }));
                    }
                }
                // Redetermine turn order if necessary
                if (turnOrderChanged)
                {
                    // The order is rebuilt from the living characters when a skill set the flag.
                    // currentTurn keeps its number, and IncrementTurn then moves it on.
                    DetermineTurnOrder();
                    turnOrderChanged = false;
                }
                // after turn is over, do poison damage if necessary, AFTER DEFENDING IS REMOVED
                if (currentCharacter.IsPoisoned())
                {
                    // Poison deals 5% of max health, truncated, with a minimum of 1. For example,
                    // 100 max gives 5, 30 gives 1, and 10 gives 0, raised to 1.
                    int poisonDamage = (int)(currentCharacter.GetMaxHealth() * 0.05);
                    if (poisonDamage <= 0)
                    {
                        poisonDamage = 1;
                    }
                    Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(currentCharacter.GetName() + " takes " + poisonDamage + " damage from posion.", combatMessageColor); }));
                    int characterNewHealth = currentCharacter.GetCurrentHealth() - poisonDamage;
                    currentCharacter.SetCurrentHealth(characterNewHealth);
                    if (currentCharacter.GetCurrentHealth() <= 0)
                    {
                        Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(currentCharacter.GetName() + " has died from poison!", combatMessageColor); }));
                        // A poison death clears that character's statuses and cover, and clamps
                        // its health at 0.
                        ResolveDeath(currentCharacter);
                    }
                }
                Dispatcher.BeginInvoke(new ThreadStart(() => { UpdateCombatDisplay(); }));
                // The turn moves on even when the current character was skipped because it was
                // dead.
                IncrementTurn();
                // One second between turns paces the combat messages and leaves time for the
                // queued UI work.
                System.Threading.Thread.Sleep(1000);
            }
            // Determine who won
            if (playerAlive)
            {
                // Escaping takes priority: a player who ran away gets no rewards.
                if (ranAway)
                {
                    Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox("You ran away!", systemMessageColor); }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new ThreadStart(() => { UpdateCharacterGrid(); AddMessageToChatBox("You win!", systemMessageColor); }));
                    // Rewards run on this thread, before compTeam is set to null below, because
                    // they read the defeated team.
                    GiveCombatRewards(playerCharacter);
                }
            }
            // Player lost, some stats, hp/magic etc are recovered, some exp is lost
            else if (!playerAlive)
            {
                Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox("You lose...", systemMessageColor); }));
                // After a defeat, statuses are cleared, health and magic are fully restored, and
                // half the current experience is lost, rounded down in the player's favour. For
                // example, 301 loses 150.
                ResolveDeath(playerCharacter);
                playerCharacter.SetCurrentHealth(playerCharacter.GetMaxHealth());
                playerCharacter.SetCurrentMagic(playerCharacter.GetMaxMagic());
                playerCharacter.RemoveExperience(playerCharacter.GetCurrentExperience() / 2);
            }
            // Sets the game back to pre combat mode
            playerCharacter.SetDefending(false);
            // Clearing the selection makes the next fight start on its first opponent.
            selectedComp = null;
            compTeam = null;
            playerCharacter.SetRanAway(false);
            ranAway = false;
            // Going back to map mode also saves the character through SwitchMode.
            Dispatcher.BeginInvoke(new ThreadStart(() => { ResetCompSide(); UpdateCharacterGrid(); SwitchMode(); }));
        }

        public void GiveCombatRewards(PlayerCharacter playerCharacterIn)
        {
            // Experience is awarded before currency.
            AwardExperience(playerCharacterIn);
            AwardCurrency(playerCharacterIn);
        }
        public void AwardCurrency(PlayerCharacter playerCharacterIn)
        {
            int totalCurrencyReward = 0;
            // Every opponent's carried currency is summed; on a win all of them are dead. For
            // example, 5 and 12 give 17 coins.
            for (int i = 0; i < compTeam.Length; i++)
            {
                totalCurrencyReward += compTeam[i].GetCurrencyCarried();
            }
            playerCharacter.AddCurrency(totalCurrencyReward);
            Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(playerCharacter.GetName() + " finds " + totalCurrencyReward + " coins!", systemMessageColor); }));
        }

        public void AwardExperience(PlayerCharacter playerCharacterIn)
        {

            int experienceReward = 0;
            int levelBonusEx = 0;
            int totalExperienceReward = 0;
            // Each opponent gives 100 plus 10 per level it has above the player,
            // clamped to the range 0 to 200. For example, a level-3 opponent against a level-5
            // player gives 100 - 20 = 80. An opponent ten or more levels below gives 0.
            for (int i = 0; i < compTeam.Length; i++)
            {
                levelBonusEx = (compTeam[i].GetLevel() - playerCharacter.GetLevel()) * 10;
                experienceReward = 100 + levelBonusEx;
                if (experienceReward > 200)
                {
                    experienceReward = 200;
                }
                else if (experienceReward < 0)
                {
                    experienceReward = 0;
                }
                totalExperienceReward += experienceReward;
            }
            playerCharacter.AddExperience(totalExperienceReward);
            Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(playerCharacter.GetName() + " earns " + totalExperienceReward + " experience points!", systemMessageColor); }));
            // One level check runs per win. The level-up itself runs on the UI thread, together
            // with the panel refresh.
            if (playerCharacter.CheckForLevel())
            {
                // Use LevelUpDetails as string for AddMessageToChatBox
                Dispatcher.BeginInvoke(new ThreadStart(() => { AddMessageToChatBox(LevelUp(playerCharacter), systemMessageColor); UpdateCharacterGrid(); }));
            }
        }

        private String LevelUp(PlayerCharacter playerCharacterIn)
        {
            // The level rises first, so the template line for the new level is the one that gets
            // read.
            playerCharacterIn.IncreaseLevel();
            String tempLevelUpString = playerCharacterIn.GetName() + " is now level " + playerCharacterIn.GetLevel() + "!\n";
            // Reaching level 3 reads the third line of the class template. The first line holds
            // the level-1 starting stats used at creation.
            String statIncreases = GetLevelUpDetails(playerCharacterIn.GetLevel());
            String[] tokenArray = statIncreases.Split(',');
            int strInInt = Convert.ToInt32(tokenArray[1]);
            if (strInInt > 0)
            {
                tempLevelUpString += "Strength increases by " + strInInt + ".\n";
            }
            int staInInt = Convert.ToInt32(tokenArray[2]);
            if (staInInt > 0)
            {
                tempLevelUpString += "Stamina increases by " + staInInt + ".\n";
            }
            int aglInInt = Convert.ToInt32(tokenArray[3]);
            if (aglInInt > 0)
            {
                tempLevelUpString += "Agility increases by " + aglInInt + ".\n";
            }
            int intInInt = Convert.ToInt32(tokenArray[4]);
            if (intInInt > 0)
            {
                tempLevelUpString += "Intelligence increases by " + intInInt + ".\n";
            }
            int fthInInt = Convert.ToInt32(tokenArray[5]);
            if (fthInInt > 0)
            {
                tempLevelUpString += "Faith increases by " + fthInInt + ".\n";
            }
            int prsInInt = Convert.ToInt32(tokenArray[6]);
            if (prsInInt > 0)
            {
                tempLevelUpString += "Persona increases by " + prsInInt + ".\n";
            }
            // Token 7 names a skill learned at this level, or "NONE".
            if (!tokenArray[7].Equals("NONE"))
            {
                playerCharacterIn.AddSkill(tokenArray[7]);
                tempLevelUpString += playerCharacterIn.GetName() + " learns " + tokenArray[7] + "!";
            }
            // The stat increases are applied after the message is built, in the order Str, Sta,
            // Agl, Int, Fth, Prs.
            playerCharacterIn.LevelUp(strInInt, staInInt, aglInInt, intInInt, fthInInt, prsInInt);
            return tempLevelUpString;
        }
       
        private String GetLevelUpDetails(int levelIn)
        {
            try
            {

                // The class picks the template file, and line levelIn of that file is returned.
                // Any exception returns an empty string.
                String fileToLoad = "GameData/";
                if (playerCharacter.GetPlayerClass() == PlayerClass.Fighter)
                {
                    fileToLoad += "FighterLevelTemplate.txt";
                }
                else if (playerCharacter.GetPlayerClass() == PlayerClass.Rogue)
                {
                    fileToLoad += "RogueLevelTemplate.txt";
                }
                else if (playerCharacter.GetPlayerClass() == PlayerClass.Cleric)
                {
                    fileToLoad += "ClericLevelTemplate.txt";
                }
                else if (playerCharacter.GetPlayerClass() == PlayerClass.Wizard)
                {
                    fileToLoad += "WizardLevelTemplate.txt";
                }
                Uri configURI = new Uri(fileToLoad, UriKind.RelativeOrAbsolute);
                StreamReader reader = new StreamReader(Application.GetResourceStream(configURI).Stream);
                String currentLine = "";
                // Reads levelIn lines, so the last one read is line number levelIn, counting from
                // 1.
                for (int i = 0; i < levelIn; i++)
                {
                    currentLine = reader.ReadLine();
                }
                return currentLine;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
            return "";
        }
        // No passed parameters since can solely be used during ongoing battle (for now)
        private static void IncrementTurn()
        {
            // The turn wraps round after the last entry. With three entries the order is 0, 1, 2,
            // 0.
            currentTurn++;
            if (currentTurn > turnOrder.Length - 1)
            {
                currentTurn = 0;
            }
        }

        private static void RedetermineTurnOrder()
        {
            // Rebuilds the order and then points currentTurn back at the same character. If that
            // character is no longer in the new order, currentTurn keeps its old number.
            GameCharacter currentCharacter = turnOrder[currentTurn];
            DetermineTurnOrder();
            for (int i = 0; i < turnOrder.Length; i++)
            {
                if (turnOrder[i].Equals(currentCharacter))
                {
                    currentTurn = i;
                    return;
                }
            }
        }
        // Builds the turn order from the living characters
        private static void DetermineTurnOrder()
        {
            // The array is sized to the living opponents plus the player if alive, so dead
            // characters leave the order when it is rebuilt.
            int LivingCompTeamCount = 0;
            for (int i = 0; i < compTeam.Length; i++)
            {
                if (compTeam[i].GetCurrentHealth() > 0)
                {
                    LivingCompTeamCount++;
                }
            }
            // If player dead at thisstage, total array length of living comp team
            int turnOrderLength = 0;
            if (playerCharacter.GetCurrentHealth() > 0)
            {
                turnOrderLength = 1;
            }
            // Each living character takes one slot, filled in the agility scan below.
            turnOrder = new GameCharacter[turnOrderLength + LivingCompTeamCount];
            int totalLivingCount = 0;
            // Agility is scanned from CharStat.MAX_VALUE (100) down to 1, so faster characters act
            // first and the player goes before opponents of equal agility. A character whose
            // agility falls outside 1 to 100 never gets a slot, and its entry in the array stays
            // null.
            for (int j = CharStat.MAX_VALUE; j > 0; j--)
            {
                // For example, with player agility 12 and opponents at 15 and 12, the order is the
                // 15 opponent, the player, then the 12 opponent.
                if (playerCharacter.GetAgility() == j && playerCharacter.GetCurrentHealth() > 0)
                {
                    turnOrder[totalLivingCount] = playerCharacter;
                    totalLivingCount++;
                    System.Console.WriteLine("Adding " + playerCharacter.GetName());
                }

                for (int i = 0; i < compTeam.Length; i++)
                {
                    if (compTeam[i].GetAgility() == j && compTeam[i].GetCurrentHealth() > 0)
                    {
                        turnOrder[totalLivingCount] = compTeam[i];
                        totalLivingCount++;
                        System.Console.WriteLine("Adding " + compTeam[i].GetName());

                    }
                }
            }
        }

        // Handles with the player command
        private void PlayerTurn()
        {
            // Clicks made before this turn started are discarded.
            ResetPlayerCommand();
            String command = GetPlayerCommand();
            // This thread polls every 100 ms until a valid command arrives.
            while (command == null)
            {
                // The check runs on the UI thread because it reads combo boxes. The variable
                // command is shared by this lambda and the loop, so the UI thread's write is what
                // ends the wait.
                Dispatcher.BeginInvoke(new ThreadStart(() =>
                {
                    command = GetPlayerCommand();
                    // A skill command needs a selected skill that the player has enough magic for.
                    // Otherwise it is cancelled and the wait goes on.
                    if (command == "S")
                    {
                        if (SkillComboBox.SelectedIndex < 0)
                        {
                            command = null;
                            ResetPlayerCommand();
                        }
                        else
                        {
                            int skillSelected = playerCharacter.GetSkillWithName(SkillComboBox.SelectedValue.ToString());
                            // CanUseSkill decides affordability from the skill's index.
                            if (!playerCharacter.CanUseSkill(skillSelected))
                            {
                                command = null;
                                ResetPlayerCommand();
                                AddMessageToChatBox("You do not have enough magic to use " + SkillComboBox.SelectedValue.ToString(), systemMessageColor);
                            }
                        }
                    }
                    if (command == "I")
                    {
                        // An item command with nothing selected is cancelled the same way.
                        if (ItemComboBox.SelectedIndex < 0)
                        {
                            command = null;
                            ResetPlayerCommand();
                        }
                    }
                }));
                // A 100 ms pause between checks keeps the loop from spinning.
                System.Threading.Thread.Sleep(100);
            }
            String turnDoneMessage = "";
            // The chosen action is queued on the UI thread and is not waited for. CombatLoop goes
            // on to poison and its one-second pause while it runs.
            Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                if (command == "F")
                {
                    GameCharacter target = selectedComp;
                    if (target != null)
                    {
                        turnDoneMessage = FightCommand(playerCharacter, target);
                    }
                    else
                    {
                        AddMessageToChatBox(selectedComp.GetName(), systemMessageColor);
                        turnDoneMessage = null;
                    }
                }
                else if (command == "S")
                {
                    // The skill and item are read again from the combo boxes when the command
                    // runs.
                    int skillToUse = playerCharacter.GetSkillWithName(SkillComboBox.SelectedValue.ToString());
                    turnDoneMessage = SkillCommand(playerCharacter, skillToUse);
                }
                else if (command == "I")
                {
                    int itemToUse = playerCharacter.GetItemWithName(ItemComboBox.SelectedValue.ToString());
                    turnDoneMessage = ItemCommand(itemToUse);
                }
                else if (command == "D")
                {
                    turnDoneMessage = DefendCommand(playerCharacter);
                }
                else if (command == "R")
                {
                    // RunCommand sets the character's ran-away flag, which ContinueCombat sees at
                    // its next check.
                    ranAway = RunCommand();
                    if (ranAway)
                    {
                        turnDoneMessage = null;
                    }
                    else
                    {
                        turnDoneMessage = "Could not escape!";
                    }
                }
                // All command results go into the chat in combat colour.
                AddMessageToChatBox(turnDoneMessage, combatMessageColor);
                if (command == "I")
                {
                    int thisItem = playerCharacter.GetItemWithName(ItemComboBox.SelectedValue.ToString());
                    // When the last unit has been used, its name is removed from the combat item
                    // box.
                    if (playerCharacter.GetItemQuantity(thisItem) < 1)
                    {
                        RemoveItemFromComboBox(thisItem);
                        ItemQuantityLabel.Text = playerCharacter.GetItemQuantity(thisItem).ToString();
                    }
                    else ItemQuantityLabel.Text = playerCharacter.GetItemQuantity(thisItem).ToString();
                }
            }));
        }
        // Checks two things, player health above zero, comp team total health above zero
        private static Boolean ContinueCombat()
        {
            // Escaping is checked first, then the player's death, then whether any opponent is
            // still alive.
            Boolean continueLoop = true;
            if (playerCharacter.GetRanAway())
            {
                continueLoop = false;
            }
            else if (playerCharacter.GetCurrentHealth() <= 0)
            {
                // playerAlive is set false only here; StartCombat sets it true at the start of
                // each fight.
                playerAlive = false;
                continueLoop = false;
            }
            else
            {
                if (LivingCompCount() < 1)
                {
                    continueLoop = false;
                }
            }
            return continueLoop;
        }
        public static int LivingCompCount()
        {
            int livingTotal = 0;
            // Opponents at 0 health or below count as dead.
            for (int i = 0; i < compTeam.Length; i++)
            {
                if (compTeam[i].GetCurrentHealth() > 0)
                {
                    livingTotal++;
                }
            }
            return livingTotal;
        }
        // DEFEND command
        public static String DefendCommand(GameCharacter current)
        {
            // Defending halves physical damage in FightCommand and in physical skills and items.
            // CombatLoop clears it at the start of the defender's next turn.
            current.SetDefending(true);
            String defendString = current.GetName() + " is defending!";
            return defendString;
        }

        // FIGHT (basic attack) command
        public static String FightCommand(GameCharacter attacker, GameCharacter defenderIn)
        {
            // Process defender into a covering actor if applicable
            String attackString = "";
            // A covered target is swapped for the character covering it, who takes the hit in its
            // place.
            GameCharacter defender = defenderIn;
            if (defenderIn.GetCoveredBy() != null)
            {
                defender = defenderIn.GetCoveredBy();
                attackString += defender.GetName() + " steps in front of " + defenderIn.GetName() + " to take the attack!\n";
            }
            // Determine the base damage
            int damage = 0;
            // The base damage is min plus a roll from 0 to one less than max - min. For example,
            // min 4 and max 8 give 4 to 7 before bonuses.
            int damageVar = attacker.GetMaxDamage() - attacker.GetMinDamage();
            damage = attacker.GetMinDamage() + rnd.Next(0, damageVar);
            // Add the strength factor
            int strFactor = attacker.GetStrength() / 4;
            // Strength adds a quarter of its value, truncated: strength 12 adds 3.
            damage += strFactor;
            // Check the physical defense of the defender and reduce accordingly
            if (defender.GetPDefenseChange() < 0)
            {
                // A physical debuff raises the damage by its fraction before any reduction is
                // applied.
                int pDefenseAddition = (int)(damage * -defender.GetPDefenseChange());
                damage += pDefenseAddition;
            }
            // Check if defender defending and reduce accordingly
            if (defender.IsDefending())
            {
                // Defending removes half, truncated toward zero.
                int defensiveDamageAdjustment = (int)(damage * 0.5);
                damage -= defensiveDamageAdjustment;
            }
            // Take off armor and take off stamina
            int armorReduction = (int)(damage * (defender.GetArmor()));
            // Worked example: 9 damage against armor 0.25 loses 2 and leaves 7. Stamina 10 then
            // removes 2, leaving 5, and a +0.2 buff removes 1, leaving 4.
            damage -= armorReduction;
            int staminaFactor = defender.GetStamina() / 5;
            damage -= staminaFactor;
            // Check for positive physical def change and decrease accordingly
            if (defender.GetPDefenseChange() > 0)
            {
                // Physical buffs apply last, after armor and stamina.
                int pDefenseReduction = (int)(damage * (defender.GetPDefenseChange()));
                damage -= pDefenseReduction;
            }
            // Validate the damage so it doesn't overflow
            if (damage < 0)
            {
                // Damage never goes below 0, so an attack can miss entirely but never heal.
                damage = 0;
            }
            // Construct final attack message
            attackString += attacker.GetName() + " deals " + damage + " damage to " + defender.GetName() + "!\n";
            // Reduce defender's current health by damage dealt
            int defenderCurHealth = defender.GetCurrentHealth() - damage;
            // Health may go below zero here; ResolveDeath then clamps it to 0.
            defender.SetCurrentHealth(defenderCurHealth);
            if (defenderCurHealth <= 0) // Enemy dies
            {
                attackString += attacker.GetName() + " has defeated " + defender.GetName() + "!";
                ResolveDeath(defender);
            }
            return attackString;
        }

        public static void ResolveDeath(GameCharacter character)
        {
            // Death clears defending, poison and both defence changes, so a dead character shows
            // no statuses.
            character.SetDefending(false);
            character.SetPoisoned(false);
            character.SetMDefenseChange(0);
            character.SetPDefenseChange(0);
            // If either character is covered or cover, remove all cover.
            if (character.IsCovered() || character.IsCovering())
            {
                // Cover is removed in both directions, so no living character keeps covering or
                // being covered by the dead one.
                RemoveCover(character);
            }
            // Only want integer deal with 0 or greater numbers
            if (character.GetCurrentHealth() < 0)
            {
                // Health is clamped to zero for display and for the health checks.
                character.SetCurrentHealth(0);
            }
        }


        public static void RemoveCover(GameCharacter character)
        {
            // Both sides of the cover link are cleared, the coverer's flag and pointer as well as
            // the covered character's pointer.
            if (character.IsCovered())
            {
                character.GetCoveredBy().SetCovering(false);
                character.GetCoveredBy().SetCharacterCovered(null);
                character.SetCoveredBy(null);
            }
            // A covering character releases the one it covered.
            if (character.IsCovering())
            {
                character.GetCharacterCovered().SetCoveredBy(null);
                character.SetCharacterCovered(null);
                character.SetCovering(false);
            }
        }

        // SKILL command
        public static String SkillCommand(GameCharacter caster, int skillToUse)
        {
            String skillString = "";
            Skill skillReferenced = skillList[skillToUse];
            // Beneficial skills target the caster. Any other skill targets selectedComp.
            if (skillReferenced.IsBeneficial())
            {
                skillString = UseSkill(skillReferenced, caster, caster);
            }
            else
            {
                // selectedComp is the target whatever the caster is.
                GameCharacter target = selectedComp;
                if (target != null)
                {
                    skillString = UseSkill(skillReferenced, caster, target);
                }
                else
                {
                    skillString = "ERROR IN TARGETING";
                    return null;
                }
            }
            return skillString;
        }

        public static String UseSkill(Skill skillToUse, GameCharacter caster, GameCharacter targetIn)
        {
            // Get the basic skill action string
            String skillString = "";
            // Works out one skill use. It takes the magic cost, sets up cover for the skill named
            // "Cover", applies damage or healing, then poison and defence effects, and returns the
            // combined message lines.
            skillString += caster.GetName() + " is using " + skillToUse.GetSkillName() + " on " + targetIn.GetName() + ".";
            GameCharacter target = targetIn;

            // Reduce the skill user's magic accordingly
            int usersMagic = caster.GetCurrentMagic() - skillToUse.GetSkillCost();
            // The cost is subtracted without checking; callers check affordability first.
            caster.SetCurrentMagic(usersMagic);
            // Process cover
            if (skillToUse.GetSkillName().Equals("Cover"))
            {
                // Cover is recognised only by the exact skill name "Cover".
                caster.SetCovering(true);
                caster.SetCharacterCovered(targetIn);
                targetIn.SetCoveredBy(caster);
            }

            // If it does damage
            if (skillToUse.isDamaging())
            { // Substitute for cover
                // Only physical damage is redirected to a coverer; magic skills hit the chosen
                // target.
                if (!skillToUse.IsMagic() && targetIn.IsCovered())
                {
                    target = targetIn.GetCoveredBy();
                    skillString += "\n" + target.GetName() + " steps in front of " + targetIn.GetName() + " to take the attack!";
                }
                int damageDealt = 0;
                int normalValue = skillToUse.GetNumValue();
                // The roll runs from 90% up to just below 110% of the skill value. For example, 20
                // gives 18 to 21, and 5 gives lower 4, upper 5, so always 4.
                int lowerValue = (int)(normalValue * 0.9);
                int upperValue = (int)(normalValue * 1.1);
                int variance = upperValue - lowerValue;
                damageDealt += rnd.Next(variance) + lowerValue;
                // Depending on whether magic, use intelligence or strength
                if (skillToUse.IsMagic())
                {
                    // Increase the damage based on the user's intelligence
                    int intFactor = caster.GetIntelligence() / 4;
                    // Intelligence adds a quarter of its value to magic damage.
                    damageDealt += intFactor;
                    // Check the magic defense of the defender and reduce accordingly
                    if (target.GetMDefenseChange() < 0)
                    {
                        // A magic debuff raises damage before the faith reduction.
                        int mDefenseAddition = (int)(damageDealt * -target.GetMDefenseChange());
                        damageDealt += mDefenseAddition;
                    }
                    // Decrease the damage based on the target's faith
                    int fthFactor = target.GetFaith() / 5;
                    // Faith removes a fifth of its value. Magic ignores defending and armor.
                    damageDealt -= fthFactor;
                    // Check for positive magic def change and decrease accordingly
                    if (target.GetMDefenseChange() > 0)
                    {
                        // Magic buffs apply last.
                        int mDefenseReduction = (int)(damageDealt * (target.GetMDefenseChange()));
                        damageDealt -= mDefenseReduction;
                    }
                }
                else
                {
                    // Increase the damage based on the user's strength
                    int strFactor = caster.GetStrength() / 4;
                    // Physical skills follow the FightCommand steps, but start from the skill's
                    // value instead of a weapon roll.
                    damageDealt += strFactor;
                    if (target.GetPDefenseChange() < 0)
                    {
                        int pDefenseAddition = (int)(damageDealt * -target.GetPDefenseChange());
                        System.Console.WriteLine("  PDefense- adds: " + pDefenseAddition);
                        damageDealt += pDefenseAddition;
                    }
                    // Check if defender defending and reduce accordingly
                    if (target.IsDefending())
                    {
                        // Defending halves physical skill damage.
                        int defensiveDamageAdjustment = (int)(damageDealt * 0.5);
                        damageDealt -= defensiveDamageAdjustment;
                    }
                    // Check the armor and reduce accordingly
                    int armorReduction = (int)(damageDealt * target.GetArmor());
                    // Armor removes its fraction of the damage.
                    damageDealt -= armorReduction;
                    // Decrease the damage based on their stamina
                    int staFactor = target.GetStamina() / 5;
                    // Stamina removes a fifth of its value.
                    damageDealt -= staFactor;
                    // Check for positive physical def change and decrease accordingly
                    if (target.GetPDefenseChange() > 0)
                    {
                        // Physical buffs apply last.
                        int pDefenseReduction = (int)(damageDealt * (target.GetPDefenseChange()));
                        damageDealt -= pDefenseReduction;
                    }
                }
                // Validate the damage so it doesn't overflow
                if (damageDealt < 0)
                {
                    damageDealt = 0;
                }
                // Construct final skill message
                skillString += "\n" + caster.GetName() + " deals " + damageDealt + " points of damage to " + target.GetName() + "!";
                // Reduce target's current health by damage dealt
                int targetCurHealth = target.GetCurrentHealth() - damageDealt;
                // The damage lands on the coverer when one stepped in.
                target.SetCurrentHealth(targetCurHealth);
                if (targetCurHealth <= 0) // Enemy dies
                {
                    skillString += "\n" + caster.GetName() + " has defeated " + target.GetName() + "!";
                    ResolveDeath(target);


                }
            }
            // Else if healing skill
            else if (skillToUse.IsHealing())
            {
                int healingAmount = 0;
                int normalValue = skillToUse.GetNumValue();
                // The same 90% to 110% roll as damage.
                int lowerValue = (int)(normalValue * 0.9);
                int upperValue = (int)(normalValue * 1.1);
                int variance = upperValue - lowerValue;
                healingAmount += rnd.Next(variance) + lowerValue;
                if (skillToUse.IsMagic())
                {
                    // Increase the healing based on the user's faith
                    int fthFactor = caster.GetFaith() / 4;
                    // Magic healing adds a quarter of the caster's faith.
                    healingAmount += fthFactor;
                }
                else
                {
                    // Increase the healing based on the user's stamina
                    int staFactor = caster.GetStamina() / 4;
                    // Non-magic healing adds a quarter of the caster's stamina.
                    healingAmount += staFactor;
                }
                // Increase the healing no matter what, on the target's stamina
                int staFactor2 = target.GetStamina() / 5;
                // The target's own stamina adds a fifth in both cases. For example, value 20,
                // faith 16 and target stamina 10 heal 24 to 27.
                healingAmount += staFactor2;

                // Construct final skill message
                skillString += "\n" + caster.GetName() + " recovers " + healingAmount + " points of health to " + target.GetName() + "!";
                // Restore target's current health by healing amount
                int targetCurHealth = target.GetCurrentHealth() + healingAmount;
                // Health is capped at the maximum. The message shows the amount before the cap.
                if (targetCurHealth > target.GetMaxHealth())
                {
                    targetCurHealth = target.GetMaxHealth();
                }
                target.SetCurrentHealth(targetCurHealth);
            }
            // Poision handling
            if (skillToUse.GetPoisonEffect() > 0)
            {
                // The poison chance is caster intelligence ÷ target persona ÷ 2. For example, 20
                // and 10 give 1.0, a sure hit, while 10 and 20 give 0.25. Persona 0 makes the
                // double division infinite, so the poison always lands.
                double poisonChance = (double)caster.GetIntelligence() / (double)target.GetPersona() / 2;
                if (rnd.NextDouble() < poisonChance)
                {
                    target.SetPoisoned(true);
                    skillString += "\n" + target.GetName() + " has been poisoned!";
                }
                else
                {
                    skillString += "\n" + target.GetName() + " resisted the poison.";
                }
            }
            else if (skillToUse.GetPoisonEffect() < 0)
            {
                // A negative poison value cures the target with no roll.
                target.SetPoisoned(false);
                skillString += "\n" + target.GetName() + "'s poison has been removed.";
            }
            // Defense handling for both physical and magic
            if (skillToUse.GetPDefenseChange() != 0)
            {
                if (skillToUse.GetPDefenseChange() < 0)
                {
                    // Debuffs roll with the same formula as poison.
                    double chance = (double)caster.GetIntelligence() / (double)target.GetPersona() / 2;
                    if (rnd.NextDouble() < chance)
                    {
                        // A new defence change replaces the old one rather than adding to it.
                        target.SetPDefenseChange(skillToUse.GetPDefenseChange());
                        skillString += "\n" + target.GetName() + "'s physical defense has been reduced by " + skillToUse.GetPDefenseChange() * -100 + "%!";
                    }
                    else
                    {
                        skillString += "\nPhysical defense reduction failed.";
                    }
                }
                else
                {
                    // Buffs always succeed.
                    target.SetPDefenseChange(skillToUse.GetPDefenseChange());
                    skillString += "\n" + target.GetName() + "'s physical defense has been increased by " + skillToUse.GetPDefenseChange() * 100 + "%!";

                }
            }
            // Magic defence changes follow the same rules as physical ones.
            if (skillToUse.GetMDefenseChange() != 0)
            {
                if (skillToUse.GetMDefenseChange() < 0)
                {
                    // The magic debuff roll uses the same intelligence ÷ persona ÷ 2 chance.
                    double chance = (double)caster.GetIntelligence() / (double)target.GetPersona() / 2;
                    if (rnd.NextDouble() < chance)
                    {
                        target.SetMDefenseChange(skillToUse.GetMDefenseChange());
                        skillString += "\n" + target.GetName() + "'s magical defense has been reduced by " + skillToUse.GetMDefenseChange() * -100 + "%!";
                    }
                    else
                    {
                        skillString += "\nMagical defense reduction failed.";
                    }
                }
                else
                {
                    target.SetMDefenseChange(skillToUse.GetMDefenseChange());
                    skillString += "\n" + target.GetName() + "'s magical defense has been increased by " + skillToUse.GetMDefenseChange() * 100 + "%!";

                }
            }
            return skillString;
        }

        // ITEM command
        public static String ItemCommand(int itemToUse)
        {
            String itemString = "";
            int item = itemToUse;
            Item itemReferenced = itemList[item];
            GameCharacter target = null;

            // Beneficial items target the player; any other item targets selectedComp.
            if (itemReferenced.IsBeneficial())
            {
                target = playerCharacter;
            }
            else
            {
                target = selectedComp;
                if (target == null)
                {
                    return null;
                }
            }
            // The use is worked out first, and one unit is removed afterwards.
            itemString = UseItem(itemReferenced, target);
            // Removing the unit here means the combat item box must be updated by the caller.
            playerCharacter.RemoveItem(item);

            return itemString;

        }

        public static String UseItem(Item itemToUse, GameCharacter targetIn)
        {
            String itemString = "";
            // The message names the player as the user whatever the target.
            itemString += playerCharacter.GetName() + " uses " + itemToUse.GetItemName();
            // Target logic

            if (targetIn.Equals(playerCharacter))
            {
                // Self-use ends the sentence with no "on" clause.
                itemString += ".";
            }
            else
            {
                itemString += " on " + targetIn.GetName() + ".";
            }

            // Damage

            GameCharacter target = targetIn;
            if (itemToUse.IsDamaging())
            {
                // Cover if applicable
                if (!itemToUse.IsMagic() && targetIn.IsCovered())
                {
                    // Non-magic item damage is also redirected to a coverer.
                    target = targetIn.GetCoveredBy();
                    itemString += "\n" + target.GetName() + " steps in front of " + targetIn.GetName() + " to take the attack!";
                }
                int damageDealt = 0;
                // Item damage is flat. There is no roll and no user stat bonus.
                damageDealt = itemToUse.GetNumValue();
                if (itemToUse.IsMagic())
                {
                    // Decrease the damage based on their faith
                    int fthFactor = target.GetFaith() / 5;
                    // Magic item damage loses a fifth of the target's faith. For example, 30
                    // damage against faith 15 becomes 27.
                    damageDealt -= fthFactor;
                    // Check for positive magic def change and decrease accordingly
                    if (target.GetMDefenseChange() > 0)
                    {
                        // A magic buff then removes its fraction: 27 × 0.1 removes 2, leaving 25.
                        int mDefenseReduction = (int)(damageDealt * (target.GetMDefenseChange()));
                        damageDealt -= mDefenseReduction;
                    }
                }
                else
                {
                    // Check if defender defending and reduce accordingly
                    if (target.IsDefending())
                    {
                        // Physical item damage is halved by defending.
                        int defensiveDamageAdjustment = (int)(damageDealt * 0.5);
                        damageDealt -= defensiveDamageAdjustment;
                    }
                    // Check the armor and reduce accordingly
                    int armorReduction = (int)(damageDealt * target.GetArmor());
                    // Armor removes its fraction of physical item damage.
                    damageDealt -= armorReduction;
                    // Decrease the damage based on their stamina
                    int staFactor = target.GetStamina() / 5;
                    // Stamina removes a fifth of its value.
                    damageDealt -= staFactor;
                    // Check for positive physical def change and decrease accordingly
                    if (target.GetPDefenseChange() > 0)
                    {
                        int pDefenseReduction = (int)(damageDealt * (target.GetPDefenseChange()));
                        damageDealt -= pDefenseReduction;
                    }
                }
                // Validate the damage so it doesn't overflow
                if (damageDealt < 0)
                {
                    damageDealt = 0;
                }
                // Construct final skill message
                itemString += "\nThe " + itemToUse.GetItemName() + " deals " + damageDealt + " points of damage to " + target.GetName();
                // Reduce target's current health by damage dealt
                int targetCurHealth = target.GetCurrentHealth() - damageDealt;
                target.SetCurrentHealth(targetCurHealth);
                if (targetCurHealth <= 0) // Enemy dies
                {
                    itemString += "\n" + playerCharacter.GetName() + " has defeated " + target.GetName() + "!";
                    ResolveDeath(target);
                }

            }
            // Heal
            else if (itemToUse.IsHealing())
            {
                // Healing always applies to playerCharacter, whatever the target.
                int healingAmount = itemToUse.GetNumValue();
                System.Console.WriteLine("Base heal of " + healingAmount);
                if (itemToUse.IsMagic())
                {
                    // Increase the healing based on the user's faith
                    int fthFactor = playerCharacter.GetFaith() / 5;
                    // Magic healing adds a fifth of the player's faith.
                    healingAmount += fthFactor;
                }
                else
                {
                    // Increase the healing based on the user's stamina
                    int staFactor = playerCharacter.GetStamina() / 5;
                    // Non-magic healing adds a fifth of the player's stamina. For example, 30 with
                    // stamina 12 heals 32.
                    healingAmount += staFactor;
                }
                // Construct final skill message
                itemString += "\n" + itemToUse.GetItemName() + " restores " + healingAmount + " points of health to " + playerCharacter.GetName() + ".";
                // Restore target's current health by healing amount
                int targetCurHealth = playerCharacter.GetCurrentHealth() + healingAmount;
                // Healing is capped at max health.
                if (targetCurHealth > playerCharacter.GetMaxHealth())
                {
                    targetCurHealth = playerCharacter.GetMaxHealth();
                }
                playerCharacter.SetCurrentHealth(targetCurHealth);
            }
            if (itemToUse.GetPoisonEffect() > 0)
            {
                // Item effects resist on persona alone: the chance is 1 - persona /
                // CharStat.MAX_VALUE × 0.5. For example, 40 persona gives 0.8. Even 100 persona
                // still leaves 0.5.
                double poisonChance = 1 - ((double)target.GetPersona() / (double)CharStat.MAX_VALUE * 0.5);
                if (rnd.NextDouble() < poisonChance)
                {
                    target.SetPoisoned(true);
                    itemString += "\n" + target.GetName() + " has been poisoned!";
                }
                else
                {
                    itemString += "\n" + target.GetName() + " resists the poison.";
                }
            }
            if (itemToUse.GetPoisonEffect() < 0)
            {
                // Cure effects need no roll.
                target.SetPoisoned(false);
                itemString += "\n" + target.GetName() + "'s poison has been removed.";
            }
            // Defense handling for both physical and magic
            if (itemToUse.GetPDefenseChange() != 0)
            {
                if (itemToUse.GetPDefenseChange() < 0)
                {
                    // Item debuffs roll with the same persona-only chance as poison.
                    double chance = 1 - ((double)target.GetPersona() / (double)CharStat.MAX_VALUE * 0.5);
                    if (rnd.NextDouble() < chance)
                    {
                        target.SetPDefenseChange(itemToUse.GetPDefenseChange());
                        itemString += "\n" + target.GetName() + "'s physical defense has been reduced by " + itemToUse.GetPDefenseChange() * -100 + "%!";
                    }
                    else
                    {
                        itemString += "\nPhysical defense reduction failed.";
                    }
                }
                else
                {
                    target.SetPDefenseChange(itemToUse.GetPDefenseChange());
                    itemString += "\n" + target.GetName() + "'s physical defense has been increased by " + itemToUse.GetPDefenseChange() * 100 + "%!";
                }
            }
            if (itemToUse.GetMDefenseChange() != 0)
            {
                if (itemToUse.GetMDefenseChange() < 0)
                {
                    double chance = 1 - ((double)target.GetPersona() / (double)CharStat.MAX_VALUE * 0.5);
                    if (rnd.NextDouble() < chance)
                    {
                        target.SetMDefenseChange(itemToUse.GetMDefenseChange());
                        itemString += "\n" + target.GetName() + "'s magical defense has been reduced by " + itemToUse.GetMDefenseChange() * -100 + "%!";
                    }
                    else
                    {
                        itemString += "\nMagical defense reduction failed.";
                    }
                }
                else
                {
                    target.SetMDefenseChange(itemToUse.GetMDefenseChange());
                    itemString += "\n" + target.GetName() + "'s magical defense has been increased by " + itemToUse.GetMDefenseChange() * 100 + "%!";
                }
            }

            return itemString;
        }

        // RUN command
        public static Boolean RunCommand()
        {
            // Try to find an average speed
            int totalCompSpeed = 0;
            // Only living opponents count toward the average speed.
            for (int i = 0; i < compTeam.Length; i++)
            {
                if (compTeam[i].GetCurrentHealth() > 0)
                {
                    totalCompSpeed += compTeam[i].GetAgility();
                }
            }
            // Integer division truncates the average. At least one opponent is alive whenever the
            // player can act.
            int avgCompSpeed = totalCompSpeed / LivingCompCount();
            // Compare that to player's agility to determine how likely player is to escape
            double runChance = ((double)playerCharacter.GetAgility() / (double)avgCompSpeed) / 1.5;
            // Generate a random number and ran away if it's below that threshold
            double randNumber = rnd.NextDouble();
            // Escape chance is player agility ÷ average opponent agility ÷ 1.5. For example, 12
            // against 10 and 14 (average 12) gives 0.67, and agility 24 gives 1.33, a sure escape.
            if (randNumber < runChance)
            {
                // Both flags are set; ContinueCombat reads the character's flag.
                ranAway = true;
                playerCharacter.SetRanAway(true);
                return true;
            }
            else
            {
                System.Console.WriteLine("Could not run away!");
                return false;
            }
        }

        private void CompTurn(AICharacter currentComp)
        {
            String compTurnAction = "";
            // Runs on the UI thread, dispatched from CombatLoop. MakeMove decides and performs the
            // opponent's action and returns its message.
            AddMessageToChatBox(currentComp.GetName() + "'s turn!", combatMessageColor);
            compTurnAction = currentComp.MakeMove();
            AddMessageToChatBox(compTurnAction, combatMessageColor);
        }

        // Add Comps and player to the combat array
        private static void AddToCompTeam(AICharacter compToAdd)
        {
            // The team grows by one slot per opponent, copying the existing entries and putting
            // the new one last.
            AICharacter[] tempCompTeam = new AICharacter[compTeam.Length + 1];
            for (int i = 0; i < compTeam.Length; i++)
            {
                tempCompTeam[i] = compTeam[i];
            }
            tempCompTeam[compTeam.Length] = compToAdd;
            compTeam = tempCompTeam;
        }

        // Setters and getters
        public void SetRanAway(Boolean runIn)
        {
            // Sets the static ranAway flag, which CombatLoop reads when a fight ends.
            ranAway = runIn;
        }
        // End basic game methods

        // Chat box methods
        // Send The Message
        private void SendTypedMessage()
        {
            String messageToSend = ChatBox.Text;
            // Empty text is ignored and the box keeps its contents. Otherwise AddMessageToChatBox
            // shows the text and clears the box.
            if (messageToSend.Length != 0)
            {
                AddMessageToChatBox(messageToSend, Colors.Black);
            }
        }

        // Add a message to the chat box with a certain color
        public void AddMessageToChatBox(String messageIn, Color colorIn)
        {
            // Must be called on the UI thread, which is why every call from CombatLoop goes
            // through the Dispatcher.
            TextBox newMessage = new TextBox();
            newMessage.Text = messageIn;
            newMessage.Width = ChatMessages.Width;
            newMessage.TextWrapping = TextWrapping.Wrap;
            newMessage.Background = new SolidColorBrush(Colors.White);
            // The brush is transparent and the message box read-only, so messages look like plain
            // chat lines.
            newMessage.Background.Opacity = 0;
            newMessage.IsReadOnly = true;
            newMessage.Foreground = new SolidColorBrush(colorIn);
            newMessage.BorderBrush = new SolidColorBrush(Colors.Transparent);
            ChatMessages.Children.Add(newMessage);
            // The typing box is cleared on every call, not only when a typed message is sent.
            ChatBox.Text = "";
            ChatViewer.UpdateLayout();
            // UpdateLayout runs first, so ActualHeight includes the new message and the viewer
            // scrolls to the bottom.
            ChatViewer.ScrollToVerticalOffset(ChatMessages.ActualHeight);
        }
        // End chat box methods
    }
}
