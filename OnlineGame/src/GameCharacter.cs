/*
 * Holds the stats and combat state shared by player and computer characters. The parameterized
 * constructor clamps six stats through CharStat and derives max health and magic from stamina,
 * intelligence and level; both pools start full. It also sizes skillsKnown to MainPage.skillList,
 * so flag i refers to skill i. Covering is tracked by two references set separately on each side,
 * plus an independent flag. CanUseSkill combines the known flag with the magic cost and is the
 * test AICharacter's skill scanners rely on.
 */
using System;
using System.Windows.Media.Imaging;

namespace OnlineGame
{
    public class GameCharacter
    {
        protected String characterName;
        protected BitmapImage portrait;
        protected BitmapImage characterIcon;
        /// <summary>
        /// Each stat is clamped to CharStat's 1 to 100 range when built by the parameterized
        /// constructor.
        /// </summary>
        protected CharStat strength, stamina, agility, intelligence, faith, persona;
        protected int currentHealth, maxHealth, currentMagic, maxMagic, level, minDamage, maxDamage;
        protected double armor;
        /// <summary>
        /// AICharacter only casts a defense raise on a character whose value here is 0 or below.
        /// </summary>
        protected float pDefenseChange, mDefenseChange;
        protected bool ranAway, defending, poisoned, covering;
        /// <summary>
        /// The two halves of a covering pair: coveredBy is set on the protected character and
        /// characterCovered on the protector, each through its own setter.
        /// </summary>
        protected GameCharacter coveredBy, characterCovered;
        /// <summary>
        /// skillsKnown[i] is true when this character knows MainPage.skillList[i]; the two arrays
        /// share indices and length.
        /// </summary>
        protected bool[] skillsKnown;

        /// <summary>
        /// Leaves every field at its default: stats are 0 rather than clamped to 1, and skillsKnown
        /// is null until something assigns it.
        /// </summary>
        public GameCharacter()
        {
            
        }

        /// <summary>
        /// Level is assigned before DetermineMaxHealth and DetermineMaxMagic read it. Example: a
        /// stamina of 150 is stored as 100, giving a base of 200 health before the level bonus.
        /// MainPage.skillList must already exist, because its length sizes skillsKnown; every skill
        /// starts unknown.
        /// </summary>
        public GameCharacter(String name, int levelIn, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn)
        {
            characterName = name;

            strength = new CharStat(strIn);
            stamina = new CharStat(stmIn);
            agility = new CharStat(aglIn);
            intelligence = new CharStat(intIn);
            faith = new CharStat(fthIn);
            persona = new CharStat(prsIn);
            level = levelIn;

            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            defending = false;
            poisoned = false;
            covering = false;
            coveredBy = null;
            characterCovered = null;
            pDefenseChange = 0f;
            mDefenseChange = 0f;

            skillsKnown = new bool[MainPage.skillList.Length];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }
        }

        public BitmapImage GetPortrait()
        {
            return this.portrait;
        }

        public void SetPortrait(BitmapImage portraitIn)
        {
            this.portrait = portraitIn;
        }

        public BitmapImage GetIcon()
        {
            return this.characterIcon;
        }

        public void SetIcon(BitmapImage iconIn)
        {
            this.characterIcon = iconIn;
        }

        protected int DetermineMaxHealth()
        {
            // Example: stamina 50 at level 3 gives 100 plus 100 × 0.3 = 30, so 130. The level
            // bonus is truncated to a whole number.
            int first = 2 * stamina.stat; //+2 hp per stamina
            float second = (2 * stamina.stat) * (0.1f * level); //+10% of hp per level
            int total = first + (int)second;
            return total;
        }

        //calculates the max magic for a character
        protected int DetermineMaxMagic()
        {
            // Each part is truncated separately. Example: intelligence 33 at level 1 gives 49.5 →
            // 49 and 4.95 → 4, so 53; intelligence 40 at level 2 gives 60 + 12 = 72.
            float first = 1.5f * intelligence.stat; //+1.5 magic per intelligence
            float second = (1.5f * intelligence.stat) * (0.1f * level); //+10% magic per leve
            int total = (int)first + (int)second;
            return total;
        }

        //returns the character's armor rating
        public double GetArmor()
        {
            return this.armor;
        }

        //sets the character's armor rating
        public void SetArmor(double armorIn)
        {
            this.armor = armorIn;
        }

        //gets the character's minimum damage roll
        public int GetMinDamage()
        {
            return this.minDamage;
        }

        //gets the character's maximum damage roll
        public int GetMaxDamage()
        {
            return this.maxDamage;
        }

        //sets the character's damange rolls
        public void SetDamage(int minDamageIn, int maxDamageIn)
        {
            // maxDamage is raised to minDamage whenever it is not larger, so (5, 3) gives a range
            // of 5 to 5. minDamage itself is stored unchecked.
            this.minDamage = minDamageIn;
            if (maxDamageIn <= minDamageIn)
                this.maxDamage = minDamageIn;
            else
                this.maxDamage = maxDamageIn;
        }

        //returns the character's name
        public String GetName()
        {
            return characterName;
        }

        //returns an array of all of the character's stats
        public Int32[] GetStats()
        {
            // Order is strength, stamina, agility, intelligence, faith, persona.
            int[] data = { strength.stat, stamina.stat, agility.stat, intelligence.stat, faith.stat, persona.stat };
            return data;
        }

        //gets the character's level
        public int GetLevel()
        {
            return this.level;
        }

        //gets the character's max health
        public int GetMaxHealth()
        {
            return this.maxHealth;
        }

        //gets the character's current health
        public int GetCurrentHealth()
        {
            return this.currentHealth;
        }

        //sets the character's current health
        public void SetCurrentHealth(int healthIn)
        {
            // Stored as given, with no clamping to 0 or maxHealth; SetCurrentMagic behaves the
            // same way.
            this.currentHealth = healthIn;
        }

        //gets the character's health percentage
        public float GetHealthPercent()
        {
            // Float division, so a maxHealth of 0, as left by the parameterless constructor,
            // yields NaN or infinity rather than an exception.
            float percent = ((float)this.currentHealth / (float)this.maxHealth);
            return percent;
        }

        //gets the character's max magic
        public int GetMaxMagic()
        {
            return this.maxMagic;
        }

        //gets the character's current magic
        public int GetCurrentMagic()
        {
            return this.currentMagic;
        }

        //sets the character's current magic
        public void SetCurrentMagic(int magicIn)
        {
            this.currentMagic = magicIn;
        }

        //gets the character's magic percentage
        public float GetMagicPercent()
        {
            float percent = ((float)this.currentMagic / (float)this.maxMagic);
            return percent;
        }

        public int GetStrength()
        {
            return strength.stat;
        }

        public int GetStamina()
        {
            return stamina.stat;
        }

        public int GetAgility()
        {
            return agility.stat;
        }

        public int GetIntelligence()
        {
            return intelligence.stat;
        }

        public int GetFaith()
        {
            return faith.stat;
        }

        public int GetPersona()
        {
            return persona.stat;
        }

        public bool IsDefending()
        {
            return this.defending;
        }

        public void SetDefending(bool defendStatus)
        {
            this.defending = defendStatus;
        }

        public bool IsPoisoned()
        {
            return this.poisoned;
        }

        public void SetPoisoned(bool poisonStatus)
        {
            this.poisoned = poisonStatus;
        }

        public bool IsCovering()
        {
            return this.covering;
        }

        public void SetCovering(bool coveringStatus)
        {
            this.covering = coveringStatus;
        }

        public bool IsCovered()
        {
            // True whenever coveredBy is set, independent of the covering flag that IsCovering
            // returns.
            if (this.coveredBy != null)
                return true;
            else
                return false;
        }

        public GameCharacter GetCoveredBy()
        {
            return this.coveredBy;
        }

        public void SetCoveredBy(GameCharacter coveringCharacter)
        {
            this.coveredBy = coveringCharacter;
        }

        public bool IsCoveringCharacter()
        {
            // Tests the characterCovered reference, not the covering flag.
            if (this.characterCovered != null)
                return true;
            else
                return false;
        }

        public GameCharacter GetCharacterCovered()
        {
            return this.characterCovered;
        }

        public void SetCharacterCovered(GameCharacter coveredCharacter)
        {
            this.characterCovered = coveredCharacter;
        }

        public float GetPDefenseChange()
        {
            return this.pDefenseChange;
        }

        public void SetPDefenseChange(float changeIn)
        {
            this.pDefenseChange = changeIn;
        }

        public float GetMDefenseChange()
        {
            return this.mDefenseChange;
        }

        public void SetMDefenseChange(float changeIn)
        {
            this.mDefenseChange = changeIn;
        }

        public bool[] GetSkillsKnown()
        {
            // Returns the array itself, so changes made by the caller alter this character's known
            // skills.
            return this.skillsKnown;
        }

        public void RemoveSkill(int skillNum)
        {
            this.skillsKnown[skillNum] = false;
        }

        public void AddSkill(int skillNum)
        {
            this.skillsKnown[skillNum] = true;
        }

        public bool AddSkill(String skillNameIn)
        {
            // Marks the first non-null skill whose name equals the argument exactly (ordinal,
            // case-sensitive) and returns true. Returns false and changes nothing when no name
            // matches.
            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetSkillName().Equals(skillNameIn))
                    {
                        AddSkill(i);
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsSkillKnown(int skillNum)
        {
            bool isKnown = skillsKnown[skillNum];
            return isKnown;
        }

        public bool IsSkillKnown(string skillNameIn)
        {
            // The name must exist in skillList; otherwise GetSkillWithName returns -1, which is
            // not a valid index.
            bool isKnown = skillsKnown[GetSkillWithName(skillNameIn)];
            return isKnown;
        }

        public int GetSkillWithName(String skillNameIn)
        {
            // Returns the lowest matching index, or -1.
            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetSkillName().Equals(skillNameIn))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        public bool CanUseSkill(int skillIn)
        {
            // The known flag is checked first, so the cost lookup only happens for known skills.
            // Current magic equal to the cost is enough: magic 10 covers a cost of 10.
            if (!IsSkillKnown(skillIn))
                return false;
            else if (GetCurrentMagic() < MainPage.skillList[skillIn].GetSkillCost())
                return false;
            else
                return true;
        }
    }
}
