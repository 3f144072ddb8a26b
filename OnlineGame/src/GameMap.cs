using System;
using System.Windows.Media.Imaging;

namespace OnlineGame
{
    /// <summary>
    /// Fixed 15 x 10 tile map indexed [x, y]; walkability and events are separate grids of the same
    /// size.
    /// </summary>
    public class GameMap
    {
        public const int MAP_WIDTH = 15;
        public const int MAP_LENGTH = 10;

        //max vertical spot is 9
        //max horizontal spot is 14  

        //the format of the map grid is such that the length of the rows going top
        //to bottom on the map is the same as its length in miles in-game

        //unique name to reference it when calling it in the map move event
        private string mapID;

        //gamemap uses bool grid to determine which spaces can be walked through
        private bool[,] mapMoveGrid = new bool[MAP_WIDTH, MAP_LENGTH];

        //gamemap uses grid to determine Events which can be triggered when a PlayerCharacter reaches a given space
        private MapEvent[,] mapEventGrid = new MapEvent[MAP_WIDTH,MAP_LENGTH];

        //the background image is the visual of the entire level, chopped into
        //spaces that match the move grid
        private BitmapImage background;

        //the list of possible encounters on this map
        private Encounter[] encounterList;

        //encounter rate based on number of steps
        private float encounterRate;

        //no-argument constructor for debugging
        public GameMap()
        {
            for (int i = 0; i < MAP_WIDTH; i++)
            {
                for (int j = 0; j < MAP_LENGTH; j++)
                {
                    mapMoveGrid[i, j] = true;
                    mapEventGrid[i, j] = null;
                }
            }
            encounterRate = 0;
            encounterList = new Encounter[0];

            // A relative Uri resolves against the application package.
            background = new BitmapImage(new Uri("Images/testblock.jpg", UriKind.Relative));


        }

        //fully-operational constructor to build maps using designer-created map footprints and encounter details, along with a page image
        public GameMap(BitmapImage backgroundIn, bool[,] moveGridIn, string mapIDIn, float encounterRateIn, Encounter[] encounterListIn)
        {
            mapID = mapIDIn;
            encounterRate = encounterRateIn;
            background = backgroundIn;
            encounterList = encounterListIn;

            // A grid with the wrong size is discarded and every cell becomes walkable, so a bad
            // layout loads without error.
            if ((moveGridIn.GetLength(0) == mapMoveGrid.GetLength(0)) && (moveGridIn.GetLength(1) == mapMoveGrid.GetLength(1)))
            { mapMoveGrid = moveGridIn; }
            else
            {
                {
                    //if map is not set up with correct array dims create default map
                    for (int i = 0; i < MAP_WIDTH; i++)
                    {
                        for (int j = 0; j < MAP_LENGTH; j++)
                        {
                            mapMoveGrid[i, j] = true;
                        }
                    }
                }
            }

            // Events always start empty; they are added afterwards through the Add methods.
            for (int i = 0; i < MAP_WIDTH; i++)
            {
                for (int j = 0; j < MAP_LENGTH; j++)
                {
                    mapEventGrid[i, j] = null;
                }
            }

        }

        //determines whether a walkin is possible
        public bool MoveIsValid(Position destinationPos)
        {
            bool isValid = false;

            // Position's setters reset out-of-range values to 0, so this bounds check mostly
            // guards positions built directly through the public fields.
            if (destinationPos.moveIsInBounds(destinationPos))
            {
                isValid = mapMoveGrid[destinationPos.X, destinationPos.Y];
            }
            else
            {
                isValid = false;
            }
            
            return isValid;

        }

        public string GetMapID()
        { return mapID; }

        public BitmapImage GetBackground()
        { return background; }

        /// <summary>
        /// Adding to a cell replaces whatever event was there, of any kind; a cell holds at most
        /// one event.
        /// </summary>
        public void AddMapMoveEvent(MapMoveEvent eventIn, Position locationIn)
        {
            mapEventGrid[locationIn.X, locationIn.Y] = eventIn;
        }

        /// <summary>
        /// Callers must pass an in-bounds position; the typed getters return null when the cell
        /// holds a different event kind.
        /// </summary>
        public MapMoveEvent GetMapMoveEventAtLocation(Position locationIn)
        {
            if (mapEventGrid[locationIn.X, locationIn.Y] is MapMoveEvent)
            {return (MapMoveEvent)mapEventGrid[locationIn.X, locationIn.Y]; }

            else
            {return null;}

        }

        public void AddNPCEvent(NPCEvent eventIn, Position locationIn)
        {
            mapEventGrid[locationIn.X, locationIn.Y] = eventIn;
        }

        public NPCEvent GetNPCEventAtLocation(Position locationIn)
        {
            if (mapEventGrid[locationIn.X, locationIn.Y] is NPCEvent)
            { return (NPCEvent)mapEventGrid[locationIn.X, locationIn.Y]; }

            else
            { return null; }

        }

        public MapEvent GetMapEventAtLocation(Position locationIn)
        { return mapEventGrid[locationIn.X, locationIn.Y]; }

        public float GetEncounterRate()
        { return encounterRate; }

        public Encounter[] GetEncounterList()
        { return encounterList; }

    }
}
