/*
 * Circle body. Against a tile it measures overlap on each axis with r in place of a half-width. It
 * then classifies the centre as before, within or beyond the tile on x and likewise on y. From
 * those codes, ProjCircleFull pushes along an axis or away from the nearest corner. Bit tiles
 * first have their velocity rebuilt from the speed field. Every push ends in WorldItem's shared
 * bounce-and-friction response, followed by a hook for that case.
 */
namespace Physics
{
    using System;

    //-------------------------------------------------------------------------
    // Ball

    public class Circle : WorldItem
    {
        #region Constructor

        /// <summary>
        /// Extents become twice the radius, as in the R setter, though the tile tests here use r
        /// directly.
        /// </summary>
        public Circle(ObjPoint pos, ObjPoint oldpos, double r)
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
            this.Drag = 0.9999989867210388;
            this.Bounce = 1;
            this.Friction = 0;
        }

        /// <summary>
        /// Default radius 10, so xw and yw are 20.
        /// </summary>
        public Circle()
            : base()
        {
            this.r = 10;
            this.xw = r * 2;
            this.yw = r * 2;
            this.Grav = 0;
            this.Drag = 0.9999989867210388;
            this.Bounce = 1;
            this.Friction = 0;
        }
        #endregion
        #region Collision Methods

        public override void CollideVsTile(WorldItem StatObj)
        {
            if ((Visible) && (StatObj.Visible))
            {
                // A tile from another world is first checked against that world's rectangle; if
                // the circle lies outside it on either axis, only its children are tested.
                if (this.World != StatObj.World)
                {
                    if (((this.pos.x - this.xw) > StatObj.World.Xmax) | ((this.pos.x + this.xw) < StatObj.World.Xmin))
                    {
                        foreach (WorldItem childItem in this)
                            childItem.CollideVsTile(StatObj);
                        return;
                    }
                    else if (((this.pos.y - this.yw) > StatObj.World.Ymax) | ((this.pos.y + this.yw) < StatObj.World.Ymin))
                    {
                        foreach (WorldItem childItem in this)
                            childItem.CollideVsTile(StatObj);
                        return;
                    }
                }
                StatObj.World.active = true;
                // StatObj must be set before ResolveTile, which reads the tile through this field
                // rather than a parameter.
                this.StatObj = StatObj;
                BeforeCollideVsTile();

                double tileX = StatObj.pos.x;
                double tileY = StatObj.pos.y;
                double tileXW = StatObj.xw;
                double tileYW = StatObj.yw;

                double distX = this.pos.x - tileX;
                // This first pass treats the circle as a box with half-width r; corner regions are
                // refined later in ProjCircleFull.
                double overlapX = tileXW + this.r - Math.Abs(distX);

                if (0 < overlapX)
                {
                    double distY = this.pos.y - tileY;
                    double overlapY = tileYW + this.r - Math.Abs(distY);

                    if (0 < overlapY)
                    {
                        double x = 0;
                        double y = 0;

                        // Region codes are -1 or 1 when the centre lies beyond the tile's edge on
                        // that side, and 0 when it is within the tile's span. Example: a tile at
                        // (0,0) with xw=yw=10 and a circle at (12,0) with r=5 give overlapX=3,
                        // x=1, y=0: a plain push right by 3.
                        if (distX < -tileXW)
                        {
                            x = -1;
                        }
                        else if (tileXW < distX)
                        {
                            x = 1;
                        }

                        if (distY < -tileYW)
                        {
                            y = -1;
                        }
                        else if (tileYW < distY)
                        {
                            y = 1;
                        }
                        ResolveTile(overlapX, overlapY, x, y);


                    }
                }
            }
            foreach (WorldItem childItem in this)
                childItem.CollideVsTile(StatObj);
        }

        /// <summary>
        /// aabb and brick tiles go straight to projection; other tile kinds are ignored.
        /// </summary>
        public virtual void ResolveTile(double x, double y, double oH, double oV)
        {
            switch (StatObj.Obj)
            {
                case WorldObj.aabb:
                case WorldObj.brick:
                    ProjCircleFull(x, y, oH, oV);
                    break;
                // Normal Bit
                case WorldObj.bit:
                    // For a bit tile the velocity is rebuilt. oldpos is placed speed units from
                    // pos at angle atan(StatObj.xw / horizontal offset), so pos - oldpos points
                    // the opposite way with magnitude speed; a speed of 0 stops the circle. x is
                    // strictly positive in this branch.
                    if (pos.x < StatObj.pos.x)
                    {
                        x = StatObj.pos.x - pos.x;
                        y = StatObj.xw;
                        this.oldpos.x = pos.x + Math.Cos(Math.Atan(y / x)) * speed;
                        // A centre left of the tile's left edge keeps its height. Otherwise pos.y
                        // and oldpos.y both grow by XW, which moves the circle without altering
                        // its velocity.
                        if (pos.x < StatObj.pos.x - StatObj.XW)
                            this.oldpos.y = pos.y + Math.Sin(Math.Atan(y / x)) * speed;
                        else
                        {
                            this.oldpos.y = pos.y + Math.Sin(Math.Atan(y / x)) * speed + StatObj.XW;
                            pos.y += StatObj.XW;
                        }
                    }
                    else
                    {
                        x = pos.x - StatObj.pos.x;
                        y = StatObj.xw;
                        // A zero offset becomes 0.2 so that y / x stays finite.
                        if (x == 0)
                            x = 0.2;
                        this.oldpos.x = pos.x + Math.Cos(3.14f - Math.Atan(y / x)) * speed;

                        this.oldpos.y = pos.y + Math.Sin(3.14f - Math.Atan(y / x)) * speed;


                        if (pos.x > StatObj.pos.x + StatObj.XW)
                            this.oldpos.y = pos.y + Math.Sin(Math.Atan(y / x)) * speed;
                        else
                        {
                            this.oldpos.y = pos.y + Math.Sin(Math.Atan(y / x)) * speed + StatObj.XW;
                            pos.y += StatObj.XW;
                        }
                    }
                    // Projection then runs with the recomputed offset and xw in place of the
                    // overlaps, and with oV fixed at -1. With oH 0, this pushes by -StatObj.xw on
                    // y.
                    ProjCircleFull(x, y, oH, -1);
                    break;
            }
        }

        /// <summary>
        /// oH and oV are the region codes from CollideVsTile. Both 0 means the centre is inside the
        /// tile's span on both axes, so it is pushed out along the smaller overlap. One 0 means the
        /// centre faces an edge, so it is pushed along the other axis. Both non-zero means a corner
        /// region, resolved by distance to that corner. Each branch calls its own hook after the
        /// response.
        /// </summary>
        public virtual void ProjCircleFull(double x, double y, double oH, double oV)
        {
            double axisDist;
            if (oH == 0)
            {
                if (oV == 0)
                {
                    // Ties go to y. The direction comes from the centre's side of the tile centre.
                    if (x < y)
                    {
                        axisDist = pos.x - StatObj.pos.x;
                        if (axisDist < 0)
                        {
                            ReportCollisionVsWorld(-x, 0, -1, 0);
                            CollisionOnAxis();
                        }
                        else
                        {
                            ReportCollisionVsWorld(x, 0, 1, 0);
                            CollisionOnAxis();
                        }
                    }
                    else
                    {
                        axisDist = pos.y - StatObj.pos.y;
                        if (axisDist < 0)
                        {
                            ReportCollisionVsWorld(0, -y, 0, -1);
                            CollisionOnAxis();
                        }
                        else
                        {
                            ReportCollisionVsWorld(0, y, 0, 1);
                            CollisionOnAxis();
                        }
                    }
                }
                else
                {
                    ReportCollisionVsWorld(0, y * oV, 0, oV);
                    CollisionOnAxisY();
                }
            }
            else if (oV == 0)
            {
                ReportCollisionVsWorld(x * oH, 0, oH, 0);
                CollisionOnAxisX();
            }
            else
            {
                // Corner example: a tile at (0,0) with xw=yw=10 and a circle at (13,14) with r=5
                // give corner (10,10), distance 5, overlap 0, so no push.
                double cornerX = StatObj.pos.x + oH * StatObj.xw;
                double cornerY = StatObj.pos.y + oV * StatObj.yw;
                axisDist = pos.x - cornerX;
                double axisDist2 = pos.y - cornerY;
                double cornerDist = Math.Sqrt(axisDist * axisDist + axisDist2 * axisDist2);
                double overlap = r - cornerDist;
                if (0<overlap)
                {
                    // A centre exactly on the corner has no direction of its own, so the diagonal
                    // (oH, oV)/√2 is used as the normal.
                    if (cornerDist == 0)
                    {
                        axisDist = oH / Math.Sqrt(2);
                        axisDist2 = oV / Math.Sqrt(2);
                    }
                    else
                    {
                        axisDist /= cornerDist;
                        axisDist2 /= cornerDist;
                    }
                    ReportCollisionVsWorld(axisDist * overlap, axisDist2 * overlap, axisDist, axisDist2);
                    DiagonalCollision();
                }
            }
        }


        /// <summary>
        /// Bounds use r, with one side per axis and min first. Here the response runs before the
        /// hook, and there is no Visible check.
        /// </summary>
        public override void CollideVsWorldBounds()
        {
            double overlap = this.World.Xmin - (this.pos.x - r);
            if (0<overlap)
            {
                ReportCollisionVsWorld(overlap, 0, 1, 0, true);
                CollidingWorldWithXmin();
            }
            else
            {
                overlap = this.pos.x + r - this.World.Xmax;
                if (0<overlap)
                {
                    ReportCollisionVsWorld(-overlap, 0, -1, 0, true);
                    CollidingWorldWithXmax();
                }
            }
            overlap = this.World.Ymin - (this.pos.y - r);
            if (0<overlap)
            {
                ReportCollisionVsWorld(0, overlap, 0, 1, true);
                CollidingWorldWithYmin();
            }
            else
            {
                overlap = this.pos.y + r - this.World.Ymax;
                if (0<overlap)
                {
                    ReportCollisionVsWorld(0, -overlap, 0, -1, true);
                    CollidingWorldWithYmax();
                }
            }
        }

        #endregion

    }
}
