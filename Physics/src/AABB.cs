/*
 * Axis-aligned box body. Against a tile it measures penetration on both axes and keeps the
 * shallower one as a push pointing away from the tile. It then passes that push, with its unit
 * normal, to the bounce-and-friction response in WorldItem. Against the world edges it clamps x
 * and y separately. The box's children are visited after it in every case, even when the box
 * itself is hidden or skipped.
 */
namespace Physics
{
    using System;

    public class AABB : WorldItem
    {
        /// <summary>
        /// Coordinates are copied into the item's own points, not kept as the passed objects.
        /// Extents become twice the radius, the same rule as the R setter; xw and yw act as
        /// half-extents in the overlap sums below.
        /// </summary>
        public AABB(ObjPoint pos, ObjPoint oldpos, double r)
            : base()
        {
            this.pos.x = pos.x;
            this.pos.y = pos.y;
            this.oldpos.x = oldpos.x;
            this.oldpos.y = oldpos.y;
            this.r = r;
            this.xw = r * 2;
            this.yw = r * 2;
            this.Grav = 0;
            // Drag scales the carried-over velocity in IntegrateVerlet. In ReportCollisionVsWorld,
            // Bounce 1 reflects the whole normal speed and Friction 0 keeps the sliding speed.
            this.Drag = 0.9999989867210388;
            this.Bounce = 1;
            this.Friction = 0;
        }

        /// <summary>
        /// r stays 0 here, so the box has no extent until XW, YW or R is set.
        /// </summary>
        public AABB()
            : base()
        {
            this.xw = 0;
            this.yw = 0;
            this.Grav = 0;
            this.Drag = 0.9999989867210388;
            this.Bounce = 1;
            this.Friction = 0;
        }
        #region Engine functions
        public override void CollideVsTile(WorldItem StatObj)
        {
            if ((Visible) && (StatObj.Visible))
            {
                // For a tile of another world, the box is first tested against that world's
                // rectangle; if it lies wholly outside on x or on y, only its children are tested.
                if (this.World != StatObj.World)
                {
                    if (((this.pos.x - this.xw) > StatObj.World.Xmax) | ((this.pos.x + this.xw) < StatObj.World.Xmin))
                    {
                        foreach (WorldItem childItem in this)
                        {
                            childItem.CollideVsTile(StatObj);
                        }
                        return;
                    }
                    else if (((this.pos.y - this.yw) > StatObj.World.Ymax) | ((this.pos.y + this.yw) < StatObj.World.Ymin))
                    {
                        foreach (WorldItem childItem in this)
                        {
                            childItem.CollideVsTile(StatObj);
                        }
                        return;
                    }
                }
                StatObj.World.active = true;
                this.StatObj = StatObj;

                double tileX = StatObj.pos.x;
                double tileY = StatObj.pos.y;
                double tileXW = StatObj.xw;
                double tileYW = StatObj.yw;
                double distX = this.pos.x - tileX;
                // Example: a box at x=10 with xw=5 and a tile at 0 with xw=8 give 8+5-10=3.
                double overlapX = tileXW + this.xw - Math.Abs(distX);

                if (0 < overlapX)
                {
                    double distY = this.pos.y - tileY;
                    double overlapY = tileYW + this.yw - Math.Abs(distY);

                    if (0 < overlapY)
                    {
                        // The shallower axis wins and the other is zeroed, with ties going to y;
                        // the sign follows the box's side of the tile centre. With overlapY=6, the
                        // example pushes (3, 0).
                        if (overlapX < overlapY)
                        {
                            if (distX < 0)
                            {
                                overlapX *= -1;
                                overlapY = 0;
                            }
                            else
                            {
                                overlapY = 0;
                            }

                        }
                        else
                        {
                            if (distY < 0)
                            {
                                overlapX = 0;
                                overlapY *= -1;
                            }
                            else
                            {
                                overlapX = 0;
                            }

                        }
                        ResolveTile(overlapX, overlapY, StatObj);
                    }
                }
            }
            foreach (WorldItem childItem in this)
            {
                childItem.CollideVsTile(StatObj);
            }
        }

        /// <summary>
        /// Divides the push by its length to get the normal, so (3, 0) gives (1, 0). Other tile
        /// kinds get no response.
        /// </summary>
        public void ResolveTile(double x, double y, WorldItem StatObj)
        {
            double unitlen;
            switch (StatObj.Obj)
            {
                case WorldObj.aabb:
                case WorldObj.bit:
                case WorldObj.brick:

                    unitlen = Math.Sqrt(x * x + y * y);
                    ReportCollisionVsWorld(x, y, x / unitlen, y / unitlen);

                    break;
            }
        }
        #region CollideVsWorldBounds
        public override void CollideVsWorldBounds()
        {
            // Only one side per axis is tested, min first. The five-argument overload is used, so
            // the workoff field does not suppress the push.
            if (Visible)
            {
                double overlap = this.World.Xmin - (this.pos.x - this.xw);
                if (0<overlap)
                {
                    CollidingWorldWithXmin();
                    ReportCollisionVsWorld(overlap, 0, 1, 0, true);
                }
                else
                {
                    overlap = this.pos.x + this.xw - this.World.Xmax;
                    if (0<overlap)
                    {
                        CollidingWorldWithXmax();
                        ReportCollisionVsWorld(-overlap, 0, -1, 0, true);
                    }
                }
                overlap = this.World.Ymin - (this.pos.y - this.yw);
                if (0<overlap)
                {
                    CollidingWorldWithYmin();
                    ReportCollisionVsWorld(0, overlap, 0, 1, true);
                }
                else
                {
                    overlap = this.pos.y + this.yw - this.World.Ymax;
                    if (0<overlap)
                    {
                        CollidingWorldWithYmax();
                        ReportCollisionVsWorld(0, -overlap, 0, -1, true);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
