/*
 * Base for items: stores a name and a value, which subclasses assign and callers read through
 * getters.
 */
using System;

namespace OnlineGame
{
    public class BaseItem
    {
        protected String itemName;
        protected int itemValue;

        public String GetItemName()
        {
            return itemName;
        }

        public int GetItemValue()
        {
            return itemValue;
        }
    }
}
