/*
 * Holds one non-player character placed on a map: its event type, name, portrait and dialog lines.
 * It also holds shop stock and a price increase, which are supplied after construction through
 * setters. The class only stores and returns these values.
 */
using System.Windows.Media.Imaging;

namespace OnlineGame
{
    public class NPCEvent : MapEvent
    {
        private NPCEventType eventType;
        private string NPCName;
        private BitmapImage NPCPortrait;
        private string[] dialog;

        //data for shops
        private float shopPriceIncrease;
        private Item[] itemInventory;
        private Equipment[] equipmentInventory;

        //basic constructor
        public NPCEvent(NPCEventType eventTypeIn, string NPCNameIn, BitmapImage portraitIn, string[] dialogIn)
        {
            // The constructor leaves the shop data at its defaults: both inventories stay null and
            // the price increase stays zero until their setters run.
            eventType = eventTypeIn;
            dialog = dialogIn;
            NPCName = NPCNameIn;
            NPCPortrait = portraitIn;
        }

        //getters
        public NPCEventType GetNPCEventType()
        { return eventType; }

        public void SetItemInventory(Item[] inventoryIn)
        { itemInventory = inventoryIn; }

        public Item[] GetItemInventory()
        { return itemInventory; }

        public void SetEquipmentInventory(Equipment[] inventoryIn)
        { equipmentInventory = inventoryIn; }

        public Equipment[] GetEquipmentInventory()
        { return equipmentInventory; }

        public BitmapImage GetNPCPortrait()
        { return NPCPortrait; }

        public string GetNPCName()
        { return NPCName; }

        public string[] GetNPCDialog()
        { return dialog; }

        public float GetShopPriceIncrease()
        { return shopPriceIncrease; }

        public void SetShopPriceIncrease(float increaseIn)
        { shopPriceIncrease = increaseIn; }



    }
}
