/*
 * Decorative item of kind ornament with fixed 30-by-30 extents. Its collision methods do nothing,
 * so tile tests stop at it and never reach its children. The inherited DUpdate still integrates
 * its motion. Its only per-frame work is adding elapsed seconds to a float accumulator.
 */
namespace Physics
{
    using System;

    public class Ornament :WorldItem
    {
        float accumulator = 0.0f;  //timer accumulator

        public Ornament(World world)
        {
            this.world = world;
            XW = 30;
            YW = 30;
            Obj = WorldObj.ornament;
        }

        #region Constructor
        public Ornament()
        {
            Obj = WorldObj.ornament;
            XW = 30;
            YW = 30;
        }

        #endregion
        #region Collision
        public override void CollideVsTile(WorldItem StatObj)
        {
        }
        public void ResolveTile(double x, double y, WorldItem StatObj)
        {
        }
        #region CollideVsWorldBounds
        public override void CollideVsWorldBounds()
        {
        }
        #endregion
        #endregion
        //===========================================================================================================
        #region Engine functions
        public override void OnUpdate( TimeSpan time, TimeSpan elapsedTime)
        {
            accumulator += (float)elapsedTime.TotalSeconds;
        }
        public override void OnRender()
        {

        }
        #endregion
    }
}
