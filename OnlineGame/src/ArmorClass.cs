using System.Linq;

namespace OnlineGame
{
    public enum ArmorType{Body, Shield};

    /// <summary>
    /// Protection is a flat float; body armor and shield values add together into the wearer's
    /// armor.
    /// </summary>
    public class Armor : Equipment
    {
        //armor protects against damage by an amount subtracted from the damage value
        float protectionValue;

        //the slot the armor takes up
        ArmorType armorType;

        //armor constructor
        public Armor(string armorNameIn, int armorValueIn, float protectionValueIn, ArmorType armorTypeIn)
        {
            itemName = armorNameIn;
            itemValue = armorValueIn;

            protectionValue = protectionValueIn;
            armorType = armorTypeIn;

        }

        //gets protective value
        public float GetProtectionValue()
        { return protectionValue; }

        //gets type of armor
        public ArmorType GetArmorType()
        { return armorType; }
    }
}
