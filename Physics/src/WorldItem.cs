/*
 * Base node of a scene tree: each item is also the list of its children, and most operations act
 * on the item and then recurse into those children. Motion is position-Verlet, with velocity held
 * only as pos minus oldpos; DUpdate integrates, clamps to world bounds, then runs the OnUpdate
 * hook. Tile collisions start on a static item: CollideVsTile(DynObj, Cell) hands that item and
 * its direct children to the moving item's shape-specific CollideVsTile. Contacts end in
 * ReportCollisionVsWorld, which shifts pos and adjusts oldpos to bounce and slide. Show revives
 * the first hidden item found, so hidden items get reused.
 */
namespace Physics
{
    using System;
    using System.Collections.Generic;

    public class WorldItem : List<WorldItem>
    {

        #region Members

        /// <summary>
        /// Read by Circle's bit-tile response as the magnitude of the rebuilt velocity.
        /// </summary>
        public double speed = 0;

        /// <summary>
        /// Show sets this to 200; TakeAwayOneLife lowers it without a lower bound.
        /// </summary>
        public int Life = 1;

        /// <summary>
        /// Holds a World, distinct from the protected Root, which is the topmost WorldItem set by
        /// Add.
        /// </summary>
        public World root;

        protected bool delete = false;

        /// <summary>
        /// Set by Add: Parent is the direct container, and Root is the topmost ancestor as known
        /// when the child was added.
        /// </summary>
        protected WorldItem Root;
        protected WorldItem Parent;

        /// <summary>
        ///  true if instance is to be deleted on entering the next frame
        /// </summary>
        public bool Delete
        {
            get { return delete; }
            set { delete = value; }
        }

        protected World world;
        public World World
        {
            get
            {
                return world;
            }
            set
            {
                world = value;
            }
        }

        /// <summary>
        /// Shared by every instance: incremented on construction and Show, decremented by Hide,
        /// which Destroy calls, so it is only a running tally and Destroy on an already hidden item
        /// lowers it again.
        /// </summary>
        public static int VisibleItems = 0;

        public bool Visible = true;

        public byte color_r, color_g, color_b;
        /// <summary>
        /// When false, the four-argument ReportCollisionVsWorld does nothing; the five-argument
        /// overload uses its own argument instead.
        /// </summary>
        public bool workoff = true;

        #region Cannonized
        public int Rotate;
        public ObjPoint pos;
        public ObjPoint oldpos;
        public ObjPoint statpos;
        #endregion
        #endregion
        //-----------------------------------------------------------------------------
        #region Methodes

        public WorldItem()
        {
            // Each item gets its own points; the AABB and Circle constructors copy into them.
            pos = new ObjPoint();
            oldpos = new ObjPoint();
            statpos = new ObjPoint();

            // Counted as visible because Visible starts true.
            VisibleItems++;
        }

        /// <summary>
        /// Tile kind, which AABB and Circle switch on to choose a response.
        /// </summary>
        public WorldObj Obj;
        /// <summary>
        /// The tile last handed to CollideVsTile; Circle's ResolveTile and ProjCircleFull read it.
        /// </summary>
        public WorldItem StatObj;

        //-------------------------------------------------------------------------

        //-------------------------------------------------------------------------

        #region Visible and Destroy

        public virtual void OnHide()
        {
        }

        public virtual void Hide()
        {
            // OnHide runs before Visible is cleared, so the hook still sees the item as visible.
            OnHide();
            this.Visible = false;
            VisibleItems--;
        }

        public virtual void HideAll()
        {
            // Unlike Hide, this leaves VisibleItems unchanged, and it hides the whole subtree.
            OnHide();
            this.Visible = false;
            foreach (WorldItem childItem in this)
                childItem.HideAll();
        }


        public virtual void OnShow()
        {
        }

        /// <summary>
        /// Revives this item if it is hidden. Otherwise it offers the request to each child
        /// depth-first and stops at the first that accepts, so one call revives at most one item.
        /// The radius goes into r directly, leaving xw and yw as they were. oldpos is offset so the
        /// start velocity is (-rnd_x, rnd_y): rnd_x=2, rnd_y=3 gives (-2, 3).
        /// </summary>
        public virtual bool Show(double x, double y, double rnd_x, double rnd_y, byte r, byte g, byte b, int rad)
        {
            if (!Visible)
            {
                color_r = r;
                color_g = g;
                color_b = b;
                this.r = rad;
                Life = 200;
                pos.x = x;
                pos.y = y;
                oldpos.x = pos.x + rnd_x;
                oldpos.y = pos.y - rnd_y;
                Visible = true;
                VisibleItems++;
                OnShow();
                return true;
            }
            else
            {
                foreach (WorldItem childItem in this)
                    if (childItem.Show(x, y, rnd_x, rnd_y, r, g, b, rad))
                        return true;
                return false;
            }

        }
        /// <summary>
        /// Same as the overload above, but it keeps the current radius.
        /// </summary>
        public virtual bool Show(double x, double y, double rnd_x, double rnd_y, byte r, byte g, byte b)
        {
            if (!Visible)
            {
                color_r = r;
                color_g = g;
                color_b = b;
                Life = 200;
                pos.x = x;
                pos.y = y;
                oldpos.x = pos.x + rnd_x;
                oldpos.y = pos.y - rnd_y;
                Visible = true;
                VisibleItems++;
                OnShow();
                return true;
            }
            else
            {
                foreach (WorldItem childItem in this)
                    if (childItem.Show(x, y, rnd_x, rnd_y, r, g, b))
                        return true;
                return false;
            }

        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Children are destroyed first, then the item is flagged for deletion, then each direct
        /// child is hidden again, and finally this item is hidden. Each direct child thus goes
        /// through Hide twice, once inside its own Destroy.
        /// </summary>
        public virtual void Destroy()
        {
            OnDestroy();
            foreach (WorldItem childItem in this)
                childItem.Destroy();
            Delete = true;
            foreach (WorldItem childItem in this)
                childItem.Hide();
            this.Hide();
        }


        #region Hierarchy

        // this works with not only child but also with grand-child
        public void Add(WorldItem childItem)
        {
            // Root becomes this item when it has none, else this item's Root: after A.Add(B) and
            // B.Add(C), both B and C have Root A. Children added before their parent was attached
            // keep the older root. This method hides List.Add, so calls through a List<WorldItem>
            // reference reach the base Add and set neither field.
            childItem.Parent = this;

            if (Root == null)
                childItem.Root = this;
            else
                childItem.Root = this.Root;
            base.Add(childItem);
        }

        private static bool IsDeleted(WorldItem item)
        {
            return item.delete;
        }
        #endregion

        #endregion
        //-----------------------------------------------------------------------------
        #region Objects Vars

        #region Phisics var


        protected double grav;
        public double Grav
        {
            get
            {
                return grav;
            }
            set
            {
                grav = value;
            }
        }
        protected double drag;
        public double Drag
        {
            get
            {
                return drag;
            }
            set
            {
                drag = value;
            }
        }
        protected double bounce;
        public double Bounce
        {
            get
            {
                return bounce;
            }
            set
            {
                bounce = value;
            }
        }
        protected double friction;
        public double Friction
        {
            get
            {
                return friction;
            }
            set
            {
                friction = value;
            }
        }

        public double xw, yw;
        public double XW
        {
            get
            {
                return xw;
            }
            set
            {
                xw = value;
            }
        }
        public double YW
        {
            get
            {
                return yw;
            }
            set
            {
                yw = value;
            }
        }
        protected double r;
        public double R
        {
            get
            {
                return r;
            }
            set
            {
                // Extents follow the radius at twice its value; writing r directly, as Show and
                // Stretch do, skips this.
                r = value;
                yw = r * 2;
                xw = r * 2;
            }
        }
        protected double sx, sy, signx, signy;

        /// <summary>
        /// Velocity is implied: after SetVector(10, 10, 7, 12) it is (3, -2).
        /// </summary>
        public virtual void SetVector(int x0, int y0, int x1, int y1)
        {
            pos.x = x0;
            pos.y = y0;
            oldpos.x = x1;
            oldpos.y = y1;
        }

        #endregion

        public bool fliph, flipv;

        #endregion

        //===========================================================================================================
        #region Methods WorldItem
        public virtual void DUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            // Bounds are clamped right after integration, so OnUpdate sees the corrected position.
            if (!Delete && Visible)
            {
                IntegrateVerlet();
                CollideVsWorldBounds();
                OnUpdate(time, elapsedTime);
            }
            // Hidden children are skipped together with their whole subtree. Deleted but visible
            // children are still visited, and their own check skips only them.
            foreach (WorldItem childItem in this)
                if (childItem.Visible)
                    childItem.DUpdate(time, elapsedTime);
        }

        public virtual void OnStretch(double sx, double sy)
        {
        }

        public virtual void Stretch(double sx, double sy)
        {
            // Positions scale about the origin. r follows sx only, while xw and yw scale
            // separately: sx=2, sy=0.5 turns r=10 into 20 and halves yw.
            this.pos.x *= sx;
            this.pos.y *= sy;
            this.oldpos.x *= sx;
            this.oldpos.y *= sy;
            this.r *= sx;
            this.xw *= sx;
            this.yw *= sy;
            OnStretch(sx, sy);
            foreach (WorldItem childItem in this)
                childItem.Stretch(sx, sy);
        }

        public virtual void Move(double dx, double dy)
        {
            // Both points shift together, so velocity is unchanged.
            pos.x += dx;
            pos.y += dy;
            oldpos.x += dx;
            oldpos.y += dy;
            foreach (WorldItem childItem in this)
                childItem.Move(dx, dy);
        }

        /// <summary>
        /// Runs hooks only, with no integration or collision; children are filtered as in DUpdate.
        /// </summary>
        public virtual void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            if (!Delete && Visible)
            {
                OnUpdate(time, elapsedTime);
            }
            foreach (WorldItem childItem in this)
                if (childItem.Visible)
                    childItem.Update(time, elapsedTime);
        }

        public virtual void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
        }

        public virtual void Action(int action)
        {
            if (!Delete && Visible)
            {
                OnAction(action);
            }
            // Every child is visited; each checks its own Delete and Visible.
            foreach (WorldItem childItem in this)
                childItem.Action(action);
        }

        public virtual void OnAction(int action)
        {
        }

        public virtual void Render()
        {
            if (!Delete && Visible)
            {
                OnRender();
            }

            // Children render whatever this item's state; each applies its own check.
            foreach (WorldItem childItem in this)
                childItem.Render();
        }

        public virtual void OnRender()
        {
        }

        public virtual void Shutdown()
        {
        }

        public virtual void Save(string filename)
        {
        }

        public virtual void Load(string filename)
        {
        }

        #endregion
        //===========================================================================================================
        #region CollisionSystem core
        public virtual void IntegrateVerlet()
        {
            if (Visible)
            {
                // Each step adds drag times the last displacement, then gravity on y, not scaled
                // by drag. Example: pos.y 10, oldpos.y 8, drag 1, Grav 0.5 give pos.y 12.5 and
                // oldpos.y 10.
                double drag = Drag;
                double zeroDragGravity = Grav;
                double oldposx = oldpos.x;
                double oldposy = oldpos.y;
                oldpos.x = pos.x;
                oldpos.y = pos.y;
                pos.x += drag * pos.x - drag * oldposx;
                pos.y += drag * pos.y - drag * oldposy + zeroDragGravity;
            }
        }

        public virtual void CollideVsWorldBounds()
        {
        }
        #region CollideVsTile
        public virtual void CollideVsTile(WorldItem StatObj)
        {
            foreach (WorldItem childItem in this)
                childItem.CollideVsTile(StatObj); // here are consequential recursives applicated to childItem

        }


        /// <summary>
        /// Called on a static item. It passes itself, if live, and each direct child to the moving
        /// item's CollideVsTile; grandchildren are not reached from here.
        /// </summary>
        public virtual void CollideVsTile(WorldItem DynObj, World Cell)
        {
            if (!Delete && Visible)
            {
                DynObj.CollideVsTile(this);
            }
            foreach (WorldItem childItem in this)
                DynObj.CollideVsTile(childItem);
        }
        #endregion
        /// <summary>
        /// Contact response. Velocity is split into its part along the unit normal (dx, dy) and the
        /// remainder. Only when the item moves into the surface (vDotD &lt; 0) is oldpos shifted by
        /// (1+Bounce) times the normal part plus Friction times the tangential part. Example:
        /// v=(3,-4), normal (0,1), Bounce 1, Friction 0.5: the normal part -4 becomes +4 and the
        /// tangential 3 becomes 1.5. The push (px, py) moves both points, so it corrects position
        /// without adding velocity.
        /// </summary>
        public virtual void ReportCollisionVsWorld(double px, double py, double dx, double dy)
        {
            if (!workoff)
                return; //workoff

            double vx = pos.x - oldpos.x;
            double vy = pos.y - oldpos.y;
            double vDotD = vx * dx + vy * dy;
            double vxp = vDotD * dx;
            double vyp = vDotD * dy;
            double vxn = vx - vxp;
            double vyn = vy - vyp;
            double invBounceVDotD, bounceVVxp, bounceVVyp, frictionVxn, frictionVyn, frictionFactor;
            if (vDotD < 0)
            {
                frictionFactor = Friction;
                invBounceVDotD = (1 + Bounce);
                frictionVxn = vxn * frictionFactor;
                frictionVyn = vyn * frictionFactor;
                bounceVVxp = vxp * invBounceVDotD;
                bounceVVyp = vyp * invBounceVDotD;
            }
            else
            {
                bounceVVyp = 0;
                frictionVyn = 0;
                frictionVxn = 0;
                bounceVVxp = 0;
                invBounceVDotD = 0;
            }
            pos.x += px;
            pos.y += py;
            oldpos.x = oldpos.x + px + bounceVVxp + frictionVxn;
            oldpos.y = oldpos.y + py + bounceVVyp + frictionVyn;
        }

        /// <summary>
        /// Same response, gated by the argument instead of the field; callers passing true always
        /// get it.
        /// </summary>
        public virtual void ReportCollisionVsWorld(double px, double py, double dx, double dy, bool workoff)
        {

            if (!workoff)
                return;

            double vx = pos.x - oldpos.x;
            double vy = pos.y - oldpos.y;
            double vDotD = vx * dx + vy * dy;
            double vxp = vDotD * dx;
            double vyp = vDotD * dy;
            double vxn = vx - vxp;
            double vyn = vy - vyp;
            double invBounceVDotD, bounceVVxp, bounceVVyp, frictionVxn, frictionVyn, frictionFactor;
            if (vDotD < 0)
            {
                frictionFactor = Friction;
                invBounceVDotD = (1 + Bounce);
                frictionVxn = vxn * frictionFactor;
                frictionVyn = vyn * frictionFactor;
                bounceVVxp = vxp * invBounceVDotD;
                bounceVVyp = vyp * invBounceVDotD;
            }
            else
            {
                bounceVVyp = 0;
                frictionVyn = 0;
                frictionVxn = 0;
                bounceVVxp = 0;
                invBounceVDotD = 0;
            }
            pos.x += px;
            pos.y += py;
            oldpos.x = oldpos.x + px + bounceVVxp + frictionVxn;
            oldpos.y = oldpos.y + py + bounceVVyp + frictionVyn;
        }
        #endregion
        //===========================================================================================================
        #region Shutdown and Loads
        public virtual void Init()
        {

        }
        public virtual void SetColor(byte r, byte g, byte b)
        {
        }
        public virtual void MouseLeftPuttonDown()
        {
        }
        public virtual void OnMouseLeftButtonUp()
        {
        }
        /// <summary>
        /// Hook first, then each child in list order.
        /// </summary>
        public virtual void MouseLeftButtonUp()
        {
            OnMouseLeftButtonUp();
            foreach (WorldItem childItem in this)
                childItem.MouseLeftButtonUp();
        }

        #endregion
        //===========================================================================================================
        #region Fire! specific virtual functions
        public virtual void TakeAwayOneLife()
        {
            Life--;
        }
        public virtual void TakeAwayAllLife()
        {
            Life = 0;
        }
        /// <summary>
        /// Circle calls this after recording StatObj and before measuring overlap; AABB does not
        /// call it.
        /// </summary>
        public virtual void BeforeCollideVsTile()
        {

        }
        public virtual void CollisionOnAxis()
        {
        }
        public virtual void CollisionOnAxisX()
        {
        }

        public virtual void CollisionOnAxisY()
        {
        }

        public virtual void DiagonalCollision()
        {
        }

        public virtual void CollidingWorldWithXmin()
        {
        }
        public virtual void CollidingWorldWithXmax()
        {
        }
        public virtual void CollidingWorldWithYmin()
        {
        }
        public virtual void CollidingWorldWithYmax()
        {
        }
        #endregion
        //===========================================================================================================
    }

    #endregion
}
