namespace OnlineGame
{
    /// <summary>
    /// A group of opponents that a map can throw at the player, with its share of the map's
    /// encounters.
    /// </summary>
    public class Encounter
    {
        private AICharacter[] opponentList;
        private float encounterChance;

        public Encounter(AICharacter[] opponentListIn, float encounterChanceIn)
        {
            opponentList = opponentListIn;
            encounterChance = encounterChanceIn;
        }

        public float GetEncounterChance()
        { return encounterChance; }

        /// <summary>
        /// The same opponents are met each time, so they are handed over restored: full health
        /// and magic, and no status left from an earlier fight.
        /// </summary>
        public AICharacter[] GetOpponentList()
        {
            for (int i = 0; i < opponentList.Length; i++)
            {
                MainPage.ResolveDeath(opponentList[i]);
                opponentList[i].SetCurrentHealth(opponentList[i].GetMaxHealth());
                opponentList[i].SetCurrentMagic(opponentList[i].GetMaxMagic());
            }
            return opponentList;
        }
    }
}
