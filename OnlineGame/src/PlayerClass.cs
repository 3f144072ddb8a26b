using System;
using System.Linq;

namespace OnlineGame
{
    public enum NPCEventType{Dialog, Quest, Shop};

    public enum PlayerClass{Fighter, Rogue, Cleric, Wizard};

    /// <summary>
    /// Inventories are quantity arrays indexed in step with MainPage.itemList and equipmentList, so
    /// those lists must be loaded before construction.
    /// </summary>
    public class PlayerCharacter : GameCharacter
    {
        //min damage for unarmed attacks
        public const int unarmedMinDamage = 1;

        //max damage for unarmed attacks
        public const int unarmedMaxDamage = 4;

        //experience needed to level
        public const int experienceToLevel = 500;

        //their class type
        protected PlayerClass classType;

        //their current map
        protected GameMap currentMap;

        //their current position on the map
        protected Position currentPosition;

        //their equipment
        protected Armor equippedBody;
        protected Armor equippedShield;
        protected Weapon equippedWeapon;

        //their currency
        private int currentCurrency;

        //experience used to level
        private int currentExperience;

        //their inventory of items and equipment, starting blank, availability handled by size
        protected int[] itemInventory;
        protected int[] equipmentInventory;

        //setup a null character class
        public PlayerCharacter()
        {
            characterName = "Blank";
            classType = PlayerClass.Fighter;
            level = 0;
            strength = new CharStat(1);
            stamina = new CharStat(1);
            agility = new CharStat(1);
            intelligence = new CharStat(1);
            faith = new CharStat(1);
            persona = new CharStat(1);

            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            currentCurrency = 0;
            currentExperience = 0;

            // With nothing equipped, the character gets 0 armor and unarmed damage of 1 to 4.
            DetermineArmorValue();
            DetermineDamageValue();

        }

        //basic construct; used when building a new character to be added to traits above
        public PlayerCharacter(string nameIn, PlayerClass classTypeIn, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn)
            : this(nameIn, classTypeIn, 1, strIn, stmIn, aglIn, intIn, fthIn, prsIn, 0, 50)
        {
        }

        //full constructor used for save situation to load from a file
        public PlayerCharacter(string name, PlayerClass classTypeIn, int levelIn, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn, int expIn, int currencyIn)
        {
            //trait setups
            characterName = name;
            classType = classTypeIn;
            level = levelIn;
            strength = new CharStat(strIn);
            stamina = new CharStat(stmIn);
            agility = new CharStat(aglIn);
            intelligence = new CharStat(intIn);
            faith = new CharStat(fthIn);
            persona = new CharStat(prsIn);

            currentExperience = expIn;
            currentCurrency = currencyIn;

            //combat setups
            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            defending = false;
            poisoned = false;

            covering = false;
            coveredBy = null;
            characterCovered = null;

            pDefenseChange = 0;
            mDefenseChange = 0;

            // Sized from the global skill list, unlike AI characters, which always get maxSkills slots.
            skillsKnown = new bool[MainPage.skillList.Length];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }

            itemInventory = new int[MainPage.itemList.Length];
            equipmentInventory = new int[MainPage.equipmentList.Length];

            for (int i = 0; i < itemInventory.Length; i++)
            {
                itemInventory[i] = 0;
            }

            for (int i = 0; i < equipmentInventory.Length; i++)
            {
                equipmentInventory[i] = 0;
            }

            DetermineDamageValue();
            DetermineArmorValue();
        }

        //gets current map
        public GameMap GetCurrentMap()
        { return currentMap; }

        //sets current map
        public void SetCurrentMap(GameMap mapIn)
        { currentMap = mapIn; }
        
        //gets current position on the map
        public Position GetCurrentPosition()
        { return currentPosition; }

        public void SetCurrentPosition(Position posIn)
        { currentPosition = posIn; }
        
        //adds experience for defeated encounters
        public void AddExperience(int totalExperienceReward)
        { currentExperience += totalExperienceReward; }

        //removes experience for extenuating circumstances
        public void RemoveExperience(int experienceRemoved)
        {
            // Experience is clamped at 0; removing 80 from 50 leaves 0.
            if (currentExperience >= experienceRemoved)
            {
                currentExperience -= experienceRemoved;
            }
            else
            {
                //no such thing as negative experience
                currentExperience = 0;
            }
        }

        //get current experience accrued
        public int GetCurrentExperience()
        { return currentExperience; }

        //bool function to check for leveling by checking if current exp > exp needed to level
        public bool CheckForLevel()
        {
            // Only one level is reported at a time; 1200 experience needs repeated level-ups.
            if (currentExperience >= experienceToLevel)
            { return true; }

            return false;
        }

        //adds level to player's total
        public void IncreaseLevel()
        {
            // Leftover experience carries over: 620 becomes 120.
            level += 1;
            
            //player always has leftover experience rolled over
            currentExperience -= experienceToLevel;
        }

        //levels player up by the given stat increases
        public void LevelUp(int strIncrease, int stmIncrease, int aglIncrease, int intIncrease, int fthIncrease, int prsIncrease)
        {
            // Stats are added to and rebuilt, then health and magic are fully restored from the
            // new maximums.
            strength = new CharStat(strength.stat + strIncrease);
            agility = new CharStat(agility.stat + aglIncrease);
            stamina = new CharStat(stamina.stat + stmIncrease);
            intelligence = new CharStat(intelligence.stat + intIncrease);
            faith = new CharStat(faith.stat + fthIncrease);
            persona = new CharStat(persona.stat + prsIncrease);

            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;

            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;
        }

        public bool GetRanAway()
        { return ranAway; }

        public void SetRanAway(bool ranAwayIn)
        { ranAway=ranAwayIn; }

        //retrieves current currency amount
        public int GetCurrentCurrencyAmount()
        { return currentCurrency; }

        //adds currency as rewards, start battle, etc
        public void AddCurrency(int currencyToAdd)
        { currentCurrency += currencyToAdd; }

        //removes currency from inventory as a result of extenunating circumstances
        public void RemoveCurrency(int currencyToRemove)
        { currentCurrency -= currencyToRemove; }

        //retrieves current equipment inventory
        public int[] GetEquipmentInventory()
        { return equipmentInventory; }

        //adds new equipment to inventory
        public void AddEquipment(int equipIndex, int amount)
        {
            // An index of -1 from a failed name lookup throws IndexOutOfRangeException.
            equipmentInventory[equipIndex] += amount;
        }

        //removes current equipment from inventory if being sold or dropped
        public void RemoveEquipment(int equipIndex)
        {
            // The count is not checked and can go below zero.
            equipmentInventory[equipIndex] -= 1;
        }

        //checks for quantity of equipment in inventory
        public int GetEquipmentQuantity(int equipIndex)
        { return equipmentInventory[equipIndex]; }

        /// <summary>
        /// Matching is by name, so any equipment with the same name counts as the same slot; an
        /// unknown name throws.
        /// </summary>
        public int GetEquipmentQuantity(Equipment equipmentIn)
        { return GetEquipmentQuantity(GetEquipmentWithName(equipmentIn.GetItemName())); }

        //checks to see if there is at least 1 of a given equip
        public bool HasEquipment(int equipIndex)
        {
            if (equipmentInventory[equipIndex] > 0)
            { return true; }

            return false;
        }

        //checks to see if there is at least 1 of a given equip
        public bool HasEquipment(string equipNameIn)
        { return (HasEquipment(GetEquipmentWithName(equipNameIn))); }

        //finds the index of a given equip type by cycling through the list and comparing names
        public int GetEquipmentWithName(string equipNameIn)
        {
            for (int i = 0; i < MainPage.equipmentList.Length; i++)
            {
                // Null slots in the global list are skipped; the first name match wins, and -1
                // means not found.
                if (MainPage.equipmentList[i] != null)
                {
                    if (MainPage.equipmentList[i].GetItemName().Equals(equipNameIn))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        //gets current weapon
        public Weapon GetEquippedWeapon()
        { return equippedWeapon; }

        //updates current weapon
        public void SetEquippedWeapon(Weapon weaponIn)
        { equippedWeapon = weaponIn; }

        //gets body armor
        public Armor GetEquippedBodyArmor()
        { return equippedBody; }

        //gets shield
        public Armor GetEquippedShield()
        { return equippedShield; }

        //checks if equipment is equipped; if not returns false, else it returns true
        public bool IsEquipped(Equipment equipmentIn)
        {
            // Each equipped slot may be null; Equals is called on the argument, so the argument
            // itself must not be null.
            if (equipmentIn.Equals(equippedWeapon) || equipmentIn.Equals(equippedBody) || equipmentIn.Equals(equippedShield))
            { return true; }

            return false;
        }

        //equips armor in proper slot with associated effects
        public void Equip(Equipment equipIn)
        {
            // Anything that is not a Weapon is cast to Armor, so any other Equipment subtype
            // throws InvalidCastException.
            if (equipIn is Weapon)
            {
                Weapon w = (Weapon)equipIn;

                //if weapon is two-handed put shield away
                if (w.IsTwoHanded() && equippedShield != null)
                {
                    //Unequip shield
                    Unequip(equippedShield);
                }

                equippedWeapon = w;
                // Damage and armor values are cached, so every slot change must recompute them.
                DetermineDamageValue();
            }

            else
            {
                Armor a = (Armor)equipIn;

                if (a.GetArmorType() == ArmorType.Body)
                {
                    equippedBody = a;
                }
                else if (a.GetArmorType() == ArmorType.Shield)
                {
                    //if weapon is two-handed put weapon away
                    if (equippedWeapon != null && equippedWeapon.IsTwoHanded())
                    {
                        //Unequip weapon
                        Unequip(equippedWeapon);
                    }

                    equippedShield = a;
                }

                DetermineArmorValue();
            }

        }

        //unequips pieces that are being replaced by new equipment
        public void Unequip(Equipment equipIn)
        {
            // Unequipping any weapon clears the slot, even if a different weapon is equipped.
            if (equipIn is Weapon)
            {
                equippedWeapon = null;

                DetermineDamageValue();
            }

            else
            {
                Armor a = (Armor)equipIn;

                if (a.GetArmorType() == ArmorType.Body)
                {
                    equippedBody = null;
                }
                else if (a.GetArmorType() == ArmorType.Shield)
                {
                    equippedShield = null;
                }
                DetermineArmorValue();
            }
        }

        //determines damage based on weapon choice
        private void DetermineDamageValue()
        {
            if (equippedWeapon != null)
            {
                minDamage = equippedWeapon.GetWeaponMinDamage();
                maxDamage = equippedWeapon.GetWeaponMaxDamage();
            }
            else
            { 
                minDamage = unarmedMinDamage;
                maxDamage = unarmedMaxDamage;
            }
        }
        //determines armor based on items worn
        private void DetermineArmorValue()
        {
            // Armor is the plain sum of worn pieces, for example 2.5 body + 1.5 shield = 4.0.
            float protectionValue = 0.0f;

            if (equippedBody != null)
            {
                protectionValue += equippedBody.GetProtectionValue();
            }

            if (equippedShield != null)
            {
                protectionValue += equippedShield.GetProtectionValue();
            }

            armor = protectionValue;
        }

        //retrieves current item inventory
        public int[] GetItemInventory()
        { return itemInventory; }

        //add item when bought or looted
        public void AddItem(int itemIndex, int amount)
        {
            itemInventory[itemIndex] += amount;
        }

        //remove item when sold
        public void RemoveItem(int itemIndex)
        {
            // Not checked; removing an item the player lacks makes the count negative.
            itemInventory[itemIndex] -= 1;
        }

        //check item quantity of a given item index
        public int GetItemQuantity(int itemIndex)
        { return itemInventory[itemIndex]; }

        public int GetItemQuantity(Item itemIn)
        {
            return GetItemQuantity(GetItemWithName(itemIn.GetItemName()));
        }
        
        //determines if player has item type at a given location by seeing if the value is greater than 0
        public bool HasItem(int itemNum)
        {
            // An unknown name passes -1 here and throws.
            if (itemInventory[itemNum] > 0)
            { return true; }
            return false;
        }

        //determines if player has item type given a name
        public bool HasItem(string itemNameIn)
        { return (HasItem(GetItemWithName(itemNameIn))); }

        //determines if player has item type by stepping through list and comparing names
        //returns an integer that is the index number
        public int GetItemWithName(string itemNameIn)
        {
            // Name search through the global list; null slots are skipped and -1 is returned when
            // nothing matches.
            for (int i = 0; i < MainPage.itemList.Length; i++)
            {
                if (MainPage.itemList[i] != null)
                {
                    if (MainPage.itemList[i].GetItemName().Equals(itemNameIn))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        //retrieves character's class
        public PlayerClass GetPlayerClass()
        { return classType; }

    }
}
