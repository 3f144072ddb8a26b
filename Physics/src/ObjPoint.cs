/*
 * Mutable x, y pair that items hold as pos, oldpos and statpos.
 */
namespace Physics
{
    public class ObjPoint
    {

        public ObjPoint()
        {

        }
        public double x, y;
    }
}
