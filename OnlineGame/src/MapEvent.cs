/*
 * Empty base type that lets move and NPC events share one map grid.
 */
namespace OnlineGame
{
    public class MapEvent
    {

        public MapEvent()
        {
            
        }
    }
}
