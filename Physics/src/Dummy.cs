/*
 * Inert item of kind dummy. Its render, update hook and both collision methods do nothing, so its
 * children get no tile tests through it. The inherited DUpdate still moves it by IntegrateVerlet.
 */
namespace Physics
{
    using System;

    public class Dummy : WorldItem
    {

        #region Constructor
        public Dummy()
        {
            Obj = WorldObj.dummy;
        }

        public Dummy(World world)
        {
            this.world = world;
            Obj = WorldObj.dummy;
        }
        #endregion


        public override void OnRender()
        {

        }
        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
        }

        #region Collision and World.

        public override void CollideVsTile(WorldItem StatObj)
        {
        }
        #region CollideVsWorldBounds
        public override void CollideVsWorldBounds()
        {
        }
        #endregion

        #endregion
    }
}
