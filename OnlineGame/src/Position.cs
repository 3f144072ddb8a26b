namespace OnlineGame
{
    /// <summary>
    /// Grid coordinate; the constructor and the public fields skip the clamping that the X and Y
    /// setters apply.
    /// </summary>
    public struct Position
    {
        const int MAX_X = GameMap.MAP_WIDTH-1;
        const int MAX_Y = GameMap.MAP_LENGTH-1;
        const int MIN_X = 0;
        const int MIN_Y = 0;

        public int xPos;
        public int yPos;

        //basic constructor
        public Position(int xIn, int yIn)
        {
            xPos = xIn;
            yPos = yIn;
        }

        //accessors and mutators; when a set is made, the value is checked for array validity
        //if the value is out of limits it is set to 0, which is the min value
        public int X
        {
            get {return xPos;}
            set 
            {int tmpX = value;
            // Out-of-range values go to 0 rather than to the nearest edge, so 15 becomes 0, not
            // 14.
            if (tmpX < MIN_X || tmpX > MAX_X)
            {tmpX = MIN_X;}
            xPos = tmpX; }
            
        }

        public int Y
        {
            get { return yPos; }
            set 
            {int tmpY = value;
            if (tmpY < MIN_Y || tmpY > MAX_Y)
            { tmpY = MIN_Y; }
            yPos = tmpY;}
        }
        
        //checks to see if the proposed move is inbounds, if true, move is possible; else move is not possible
        public bool moveIsInBounds(Position destination)
        {
            if (destination.X > MAX_X || destination.X < MIN_X || destination.Y > MAX_Y || destination.Y < MIN_Y)
            {
                return false;
            }

            else
            {
                return true;
            }

        }

    }
}
