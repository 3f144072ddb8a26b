namespace OnlineGame
{
    /// <summary>
    /// A usable item of GameData/Items.txt. Like a skill it only holds its flags and numbers; the
    /// combat and inventory code applies them.
    /// </summary>
    public class Item : BaseItem
    {
        private bool usableOutOfCombat;

        //items can be attacking and/or healing
        private bool damaging;
        private bool healing;

        private bool magical;

        //the amount healed or damaged
        private int numValue;

        //Items.txt has no poison column, so an item neither poisons nor cures
        private int poisonEffect = 0;

        //defense modifiers
        private float pDefenseChange;
        private float mDefenseChange;

        public Item(string nameIn, int valueIn, bool usableOutOfCombatIn, bool damagingIn, bool healingIn, int quantityIn,
            bool isMagicIn, bool canBeSoldBackIn, int numValueIn, float pDefenseChangeIn, float mDefenseChangeIn)
        {
            itemName = nameIn;
            itemValue = valueIn;
            usableOutOfCombat = usableOutOfCombatIn;
            damaging = damagingIn;
            healing = healingIn;
            // quantity and canBeSoldBack are kept by Items.txt but read by no part of the game
            magical = isMagicIn;
            numValue = numValueIn;
            pDefenseChange = pDefenseChangeIn;
            mDefenseChange = mDefenseChangeIn;
        }

        //getters

        public bool IsUsableOutOfCombat()
        { return usableOutOfCombat; }

        public bool IsDamaging()
        { return damaging; }

        public bool IsHealing()
        { return healing; }

        public bool IsMagic()
        { return magical; }

        public int GetNumValue()
        { return numValue; }

        public int GetPoisonEffect()
        { return poisonEffect; }

        public float GetPDefenseChange()
        { return pDefenseChange; }

        public float GetMDefenseChange()
        { return mDefenseChange; }

        /// <summary>
        /// As with skills, damaging items are not beneficial, and neither are items that lower a
        /// defense; the rest are used on the player.
        /// </summary>
        public bool IsBeneficial()
        { return !damaging && pDefenseChange >= 0 && mDefenseChange >= 0; }
    }
}
