/*
 * A Circle subtype that adds no state or behaviour of its own.
 */
namespace Physics
{
    public class Editor : Circle
    {
        #region Constructor
        public Editor()
        {
        }

        #endregion

    }
}
