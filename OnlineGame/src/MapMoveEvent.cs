using System.Linq;

namespace OnlineGame
{
    /// <summary>
    /// Moves the player to another map; only the ID and position are set, and mapToMoveTo is never
    /// assigned here.
    /// </summary>
    public class MapMoveEvent : MapEvent
    {
        //the map's unique identifier to refer directly to move entities to it
        //this also serves as part of the path to the Image files
        private string mapIDToMoveTo;
        
        //the destination map for this move event; can be defined at runtime from the list of maps,
        //or created in-place
        private GameMap mapToMoveTo;

        //where the player character is moving to
        private Position posToMoveTo;

        //basic move event
        public MapMoveEvent(string mapIDToMoveToIn, Position posToMoveToIn)
        {
            mapIDToMoveTo = mapIDToMoveToIn;
            posToMoveTo = posToMoveToIn;
        }

        public string GetMapIDToMoveTo()
        { return mapIDToMoveTo; }

        public Position GetPositionToMoveTo()
        { return posToMoveTo; }


    }
}
