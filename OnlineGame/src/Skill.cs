/*
 * Stores one skill's fixed definition: cost, whether it is magical, damaging or healing, its heal
 * or damage amount, poison effect, defense modifiers and whether it helps its target. Values are
 * set once by the constructor and only read afterward; IsUsableOutOfCombat is the one getter that
 * derives its result.
 */
namespace OnlineGame
{
    public class Skill
    {
        private string skillName;
        private int skillCost;

        //skills can be magical or physical
        private bool magical;

        //skills can be attacking and/or healing
        private bool damaging;
        private bool healing;

        //poison multiplier: -1 is removal of poison, 0 doesn't do anything, 1 is a poisonous attack
        private int poisonEffect;

        //defense modifiers
        private float pDefenseChange;
        private float mDefenseChange;

        //the amount healed or damaged
        private int numValue;       

        //damaging skills are not beneficial
        private bool isBeneficial;

        //null constructor
        public Skill()
        {

        }

        /// <summary>
        /// Argument order differs from field order: the amount comes before the beneficial flag,
        /// and the two defense modifiers come last.
        /// </summary>
        public Skill(string nameIn, int costIn, bool isMagicIn, bool damagingIn, bool healingIn, int numValueIn, bool beneficialIn, 
            int poisonEffectIn, float pDefenseModifierIn, float mDefenseModifierIn)
        {
            skillName = nameIn;
            skillCost = costIn;
            magical = isMagicIn;
            damaging = damagingIn;
            healing = healingIn;
            numValue = numValueIn;
            isBeneficial = beneficialIn;
            poisonEffect = poisonEffectIn;
            pDefenseChange = pDefenseModifierIn;
            mDefenseChange = mDefenseModifierIn;
        }

        //getters

        public string GetSkillName()
        { return skillName; }

        public int GetSkillCost()
        { return skillCost; }

        public bool IsMagic()
        { return magical; }

        public int GetNumValue()
        { return numValue; }

        public bool IsHealing()
        { return healing; }

        public bool isDamaging()
        { return damaging; }

        public bool IsBeneficial()
        { return isBeneficial; }

        public bool IsUsableOutOfCombat()
        {
            if (isBeneficial == true)
            {
                // A beneficial skill qualifies only if it heals or removes poison, changes no
                // defense and deals no damage. A cure with poison effect -1 and both modifiers 0
                // returns true, while a heal that also sets a 0.1 defense change returns false.
                if ((healing == true || poisonEffect < 0) && pDefenseChange == 0 && mDefenseChange == 0 && damaging == false)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetPoisonEffect()
        { return poisonEffect; }

        public float GetPDefenseChange()
        { return pDefenseChange; }

        public float GetMDefenseChange()
        { return mDefenseChange; }

    }
}
