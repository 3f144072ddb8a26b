/*
 * Equipment is the base for equippable items and gives a default name and a value of 0. Weapon
 * adds a damage range and a two-handed flag, all set once by its constructor and exposed through
 * getters.
 */
using System;

namespace OnlineGame
{
    public class Equipment : BaseItem
    {
        public Equipment()
        {
            itemName = "ERROR";
            itemValue = 0;
        }
    }

    public class Weapon : Equipment
    {
        int minDamage, maxDamage;
        bool twoHanded;

        /// <summary>
        /// Equipment's constructor runs first, and its name and value are then overwritten here.
        /// minDamage and maxDamage are stored as given, without being ordered.
        /// </summary>
        public Weapon(String weaponNameIn, int weaponValueIn, int minDamageIn, int maxDamageIn, bool twoHandedIn)
        {
            itemName = weaponNameIn;
            itemValue = weaponValueIn;
            minDamage = minDamageIn;
            maxDamage = maxDamageIn;
            twoHanded = twoHandedIn;
        }

        public int GetWeaponMaxDamage()
        {
            return this.maxDamage;
        }

        public int GetWeaponMinDamage()
        {
            return this.minDamage;
        }

        public bool IsTwoHanded()
        {
            return this.twoHanded;
        }
    }
}
