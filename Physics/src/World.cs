/*
 * Keeps a tree of worlds, each a list of child worlds plus a group of cells and several object
 * groups, and drives them through update, collision, rendering, mouse input, moving, stretching
 * and teardown. Add links each child to its parent and to the topmost world. Objects passed to the
 * Add...Obj methods are given relative to the world's minimum corner and are shifted into absolute
 * coordinates. Each tick, Update advances the world's own objects, then updates its cells and
 * hands each cell the top world, so the cell's static objects collide with that world's moving
 * objects and particles. Particles come from pools filled by AddParticles and AddParticles2 and
 * are released in bursts by ShowParticles.
 */
namespace Physics
{
  /// <summary>
  /// Kinds of world object; CreateObj builds only aabb, circle, ornament and dummy, and returns
  /// null for every other value.
  /// </summary>
  public enum WorldObj : int
  {
   
  aabb = 0, 
  circle = 1,
  ornament = 2, 
  particle = 3, 
  button = 4,
  dummy = 5,
  cursor = 6,
  editor = 7, 
  bit = 8, 
  brick = 9, 
  explosion = 10,
  bound = 11,
  prize = 12
  }

  /// <summary>
  /// A world is itself a list of child worlds, so each recursive method below walks the cells and
  /// then this list.
  /// </summary>
  public class World : System.Collections.Generic.List<World>
  {
    /// <summary>
    /// Per-instance generator that supplies the random offsets and velocities for the particle
    /// bursts.
    /// </summary>
    private System.Random random = new System.Random();

    /// <summary>
    /// Cleared at the start of each Update; nothing in this class sets it back to true.
    /// </summary>
    public bool active;

    /// <summary>
    /// Set only by Add; a world that was never added to another has both Root and Parent null.
    /// </summary>
    protected World Root, Parent;

    protected bool delete = false;

    //static items of the world
    public World Cells;
    /// <summary>
    /// Each group is reached through the first object added to it, and later objects go to that
    /// object's Add; a null field means the group is empty. Cells follows the same pattern with
    /// worlds.
    /// </summary>
    public WorldItem StaticObjects, OrnamentObjects, DynamicObjects;
    public WorldItem Particles, Particles2, TemporaryObjects, cursor;
    public Editor editor;

    public string filename = "";

    /// <summary>
    /// Bounds of the world: Xmin and Ymin are the origin for relative object positions, and the
    /// ...ToCell methods test all four inclusively.
    /// </summary>
    public double Xmin, Xmax, Ymin, Ymax;
    public bool RootCell;

    /// <summary>
    /// Shared by every world; Update uses it together with freeze and also uses it to decide
    /// whether ornaments run.
    /// </summary>
    public static bool edit_mode = false;

    public bool next, prev, reload;

    public bool destroy, freeze;

    /// <summary>
    /// Runs the OnDestroy hook first, then tears down the cells, the children, and every object
    /// group including both particle pools. Each field is nulled, and finally Delete is set. The
    /// child list itself is not cleared.
    /// </summary>
    public virtual void Destroy()
    {
      OnDestroy();
      if (Cells != null)
      {
        Cells.Destroy();
        Cells.Clear();
        Cells = null;
      }
      foreach (World item in this)
        item.Destroy();
      if (OrnamentObjects != null)
      {
        OrnamentObjects.Destroy();
        OrnamentObjects.Clear();
        OrnamentObjects = null;
      }
      if (StaticObjects != null)
      {
        StaticObjects.Destroy();
        StaticObjects.Clear();
        StaticObjects = null;
      }
      if (DynamicObjects != null)
      {
        DynamicObjects.Destroy();
        DynamicObjects.Clear();
        DynamicObjects = null;
      }
      if (TemporaryObjects != null)
      {
        TemporaryObjects.Destroy();
        TemporaryObjects.Clear();
        TemporaryObjects = null;
      }
      if (Particles != null)
      {
        Particles.Destroy();
        Particles.Clear();
        Particles = null;
      }
      if (Particles2 != null)
      {
        Particles2.Destroy();
        Particles2.Clear();
        Particles2 = null;
      }
      editor = null;
      // This is the only place in the class where Delete is set to true.
      this.Delete = true;
    }

    public virtual void OnDestroy()
    { }

    /// <summary>
    /// Like Destroy, but it keeps Particles and Particles2, erases the children after the object
    /// groups rather than destroying them, and leaves Delete unset. The world can therefore be
    /// refilled and keep its particle pools.
    /// </summary>
    public virtual void Erase()
    {
      OnDestroy();
      if (Cells != null)
      {
        Cells.Destroy();
        Cells.Clear();
        Cells = null;
      }
      if (OrnamentObjects != null)
      {
        OrnamentObjects.Destroy();
        OrnamentObjects.Clear();
        OrnamentObjects = null;
      }
      if (StaticObjects != null)
      {
        StaticObjects.Destroy();
        StaticObjects.Clear();
        StaticObjects = null;
      }
      if (DynamicObjects != null)
      {
        DynamicObjects.Destroy();
        DynamicObjects.Clear();
        DynamicObjects = null;
      }
      if (TemporaryObjects != null)
      {
        TemporaryObjects.Destroy();
        TemporaryObjects.Clear();
        TemporaryObjects = null;
      }
      foreach (World item in this)
        item.Erase();
      editor = null;
    }

    public bool Delete
    {
      get { return delete; }
      set
      {
        delete = value;
      }
    }

    /// <summary>
    /// The child's Root is this world if this world has no Root, and otherwise this world's Root.
    /// Every world below the top therefore shares one Root that refers to the topmost world.
    /// </summary>
    public void Add(World childItem)
    {
      childItem.Parent = this;
      if (Root == null)
        childItem.Root = this;
      else
        childItem.Root = this.Root;
      base.Add(childItem);
    }

    static bool IsDeleted(World item)
    {
      return item.delete;
    }

    /// <summary>
    /// Plain worlds start with all bounds at zero until SetSize, Stretch or Move changes them.
    /// </summary>
    public World() { Delete = false; }

    /// <summary>
    /// The object's position is taken as relative to this world's minimum corner. With Xmin 100 and
    /// pos.x 5, the object ends up at x 105.
    /// </summary>
    public virtual void AddStaticObj(WorldItem Object)
    {
      Object.World = this;
      Object.pos.x += Xmin;
      Object.pos.y += Ymin;
      if (StaticObjects == null)
        StaticObjects = Object;
      else
        StaticObjects.Add(Object);
    }

    public virtual void AddOrnamentObj(WorldItem Object)
    {
      Object.World = this;
      Object.pos.x += Xmin;
      Object.pos.y += Ymin;
      if (OrnamentObjects == null)
        OrnamentObjects = Object;
      else
        OrnamentObjects.Add(Object);
    }

    /// <summary>
    /// Unlike the object adders, this sets neither Parent nor World. Cells after the first become
    /// children of the first cell through Add, which points their Parent at it.
    /// </summary>
    public virtual void AddCell(World World)
    {
      if (Cells == null)
        Cells = World;
      else
        Cells.Add(World);
    }

    /// <summary>
    /// oldpos gets the same shift as pos, so the difference between them is unchanged by placement.
    /// </summary>
    public virtual void AddDynamicObj(WorldItem Object)
    {
      Object.World = this;
      Object.pos.x += Xmin;
      Object.pos.y += Ymin;
      Object.oldpos.x += Xmin;
      Object.oldpos.y += Ymin;
      if (DynamicObjects == null)
        DynamicObjects = Object;
      else
        DynamicObjects.Add(Object);
    }

    /// <summary>
    /// Pool entry: the object is hidden, placed at the origin with no motion, and given fixed
    /// physics values. ShowParticles later positions and reveals it, so the incoming position is
    /// discarded.
    /// </summary>
    public virtual void AddParticles(WorldItem Object)
    {
      Object.World = this;
      Object.Hide();
      Object.R = 1;
      Object.pos.x = 0;
      Object.pos.y = 0;
      Object.oldpos.x = 0;
      Object.oldpos.y = 0;
      Object.Life = 200;
      Object.Grav = 0.05f;
      Object.Drag = 0.999f;
      Object.Bounce = 0.3f;
      Object.Friction = 0.8f;
      if (Particles == null)
        Particles = Object;
      else
        Particles.Add(Object);
    }

    public virtual void AddParticles2(WorldItem Object)
    {
      Object.World = this;
      Object.Hide();
      Object.R = 1;
      Object.pos.x = 0;
      Object.pos.y = 0;
      Object.oldpos.x = 0;
      Object.oldpos.y = 0;
      // Entries in the second pool get Life 50, against 200 in the first pool; every other setting
      // matches.
      Object.Life = 50;
      Object.Grav = 0.05f;
      Object.Drag = 0.999f;
      Object.Bounce = 0.3f;
      Object.Friction = 0.8f;
      if (Particles2 == null)
        Particles2 = Object;
      else
        Particles2.Add(Object);
    }

    /// <summary>
    /// Copies only the four bounds from the given world; no objects, cells, or links are copied.
    /// </summary>
    public World(World world)
    {
      this.Xmin = world.Xmin;
      this.Ymin = world.Ymin;
      this.Xmax = world.Xmax;
      this.Ymax = world.Ymax;
      Delete = false;
    }

    /// <summary>
    /// Releases three particles from the first pool, each with x and y drawn from [-3, 3). The
    /// spawn point is jittered by twice that, up to 6 units, and the velocity is half of it, up to
    /// 1.5. For example, x = 2 gives an offset of 4 and a velocity of 1. AddParticles must have run
    /// first, because Particles is used without a null check.
    /// </summary>
    public virtual void ShowParticles(int posX, int posY, byte r, byte g, byte b, int rad)
    {
      double x = (random.NextDouble() - 0.5) * 6;
      double y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX + x * 2, posY + y * 2, x / 2, y / 2, r, g, b, rad);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX + x * 2, posY + y * 2, x / 2, y / 2, r, g, b, rad);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX + x * 2, posY + y * 2, x / 2, y / 2, r, g, b, rad);
    }

    /// <summary>
    /// Releases three particles from the exact given point, with the full [-3, 3) values as
    /// velocity and a fixed radius of 4.
    /// </summary>
    public virtual void ShowParticles(int posX, int posY, byte r, byte g, byte b)
    {
      double x = (random.NextDouble() - 0.5) * 6;
      double y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX, posY, x, y, r, g, b, 4);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX, posY, x, y, r, g, b, 4);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles.Show(posX, posY, x, y, r, g, b, 4);
    }

    /// <summary>
    /// Releases six particles from the second pool at the exact point, with velocities in [-3, 3)
    /// and no radius argument. AddParticles2 must have run first.
    /// </summary>
    public virtual void ShowParticles2(int posX, int posY, byte r, byte g, byte b)
    {
      double x = (random.NextDouble() - 0.5) * 6;
      double y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
      x = (random.NextDouble() - 0.5) * 6;
      y = (random.NextDouble() - 0.5) * 6;
      Particles2.Show(posX, posY, x, y, r, g, b);
    }

    /// <summary>
    /// Only the bounds change; objects already added keep their positions. To carry objects along,
    /// use Stretch or Move instead.
    /// </summary>
    public virtual void SetSize(int Xmin, int Ymin, int Xmax, int Ymax)
    {
      this.Xmin = Xmin;
      this.Ymin = Ymin;
      this.Xmax = Xmax;
      this.Ymax = Ymax;
    }

    /// <summary>
    /// Bounds, objects and nested cells are all scaled by kx horizontally and ky vertically, so
    /// they keep matching the bounds of their world.
    /// </summary>
    public virtual void Stretch(double kx, double ky)
    {
      this.Xmin *= kx;
      this.Ymin *= ky;
      this.Xmax *= kx;
      this.Ymax *= ky;
      if (StaticObjects != null)
        StaticObjects.Stretch(kx, ky);
      if (OrnamentObjects != null)
        OrnamentObjects.Stretch(kx, ky);
      if (DynamicObjects != null)
        DynamicObjects.Stretch(kx, ky);
      if (Particles != null)
        Particles.Stretch(kx, ky);
      if (Cells != null)
        Cells.Stretch(kx, ky);
      foreach (World item in this)
        item.Stretch(kx, ky);
    }

    /// <summary>
    /// Shifts the bounds, then the static, ornament, dynamic, and first particle groups, then the
    /// cells and children, all by the same offset.
    /// </summary>
    public virtual void Move(double dx, double dy)
    {
      this.Xmin += dx;
      this.Ymin += dy;
      this.Xmax += dx;
      this.Ymax += dy;
      if (StaticObjects != null)
        StaticObjects.Move(dx, dy);
      if (OrnamentObjects != null)
        OrnamentObjects.Move(dx, dy);
      if (DynamicObjects != null)
        DynamicObjects.Move(dx, dy);
      if (Particles != null)
        Particles.Move(dx, dy);
      if (Cells != null)
        Cells.Move(dx, dy);
      foreach (World item in this)
        item.Move(dx, dy);
    }

    /// <summary>
    /// Placed like a dynamic object, with both pos and oldpos shifted by the minimum corner.
    /// </summary>
    public virtual void AddTemporaryObj(WorldItem Object)
    {
      Object.World = this;
      Object.pos.x += Xmin;
      Object.pos.y += Ymin;
      Object.oldpos.x += Xmin;
      Object.oldpos.y += Ymin;
      if (TemporaryObjects == null)
        TemporaryObjects = Object;
      else
        TemporaryObjects.Add(Object);
    }

    /// <summary>
    /// The object is kept by the first world whose bounds hold it, edges included; if it lies
    /// outside, the children are tried until one takes it, so an object on the shared edge of two
    /// cells is kept once, and an object no world contains is dropped.
    /// </summary>
    public virtual void AddOrnamentObjToCell(WorldItem Object)
    {
      if (Object.pos.x <= Xmax && Object.pos.x >= Xmin && Object.pos.y <= Ymax && Object.pos.y >= Ymin)
      {
        Object.World = this;
        if (OrnamentObjects == null)
          OrnamentObjects = Object;
        else
          OrnamentObjects.Add(Object);
      }
      else
      {
        World before = Object.World;
        foreach (World item in this)
          if (Object.World == before)
            item.AddOrnamentObjToCell(Object);
      }
    }

    /// <summary>
    /// Uses the same inclusive-bounds rule as AddOrnamentObjToCell, but adds the object to
    /// StaticObjects. Positions are taken as already absolute, so no offset is applied.
    /// </summary>
    public virtual void AddStaticObjToCell(WorldItem Object)
    {
      if (Object.pos.x <= Xmax && Object.pos.x >= Xmin && Object.pos.y <= Ymax && Object.pos.y >= Ymin)
      {
        Object.World = this;
        if (StaticObjects == null)
          StaticObjects = Object;
        else
          StaticObjects.Add(Object);
      }
      else
      {
        // Once a child accepts the object, Object.World changes and the remaining children are
        // skipped. If none accepts, the object is in no group.
        World before = Object.World;
        foreach (World item in this)
          if (Object.World == before)
            item.AddStaticObjToCell(Object);
      }
    }

    /// <summary>
    /// The top-level tick. It advances the world's own groups and collides static objects with its
    /// own dynamic objects, then runs both OnUpdate hooks. It then updates the cells, passing this
    /// world so they collide against its objects. Children in this world's own list are not updated
    /// here.
    /// </summary>
    public virtual void Update(System.TimeSpan time, System.TimeSpan elapsedTime)
    {
      active = false;
      // Work is skipped only when the world is frozen and edit mode is on at the same time.
      if (!freeze || !edit_mode)
      {
        if (DynamicObjects != null)
          DynamicObjects.DUpdate(time, elapsedTime);
        if (TemporaryObjects != null)
          TemporaryObjects.DUpdate(time, elapsedTime);
        if (Particles != null)
          Particles.DUpdate(time, elapsedTime);
        if (Particles2 != null)
          Particles2.DUpdate(time, elapsedTime);
        if (StaticObjects != null)
        {
          StaticObjects.Update(time, elapsedTime);
          // A null world argument is passed here, while the cell update passes the top world.
          if (DynamicObjects != null)
            StaticObjects.CollideVsTile(DynamicObjects, null);
        }
        //editor items
        if (OrnamentObjects != null && edit_mode)
        {
          // Ornaments are updated and collided with dynamic objects only while edit mode is on.
          OrnamentObjects.Update(time, elapsedTime);
          if (DynamicObjects != null)
            OrnamentObjects.CollideVsTile(DynamicObjects, null);
        }

        OnUpdate();
        OnUpdate(time, elapsedTime);
      }
      // Cells are updated even when this world's own work was skipped by freeze.
      if (Cells != null)
        Cells.Update(time, elapsedTime, this);
    }

    /// <summary>
    /// Tick for a cell. It advances its own dynamic, temporary, and first particle groups, but not
    /// Particles2. Its static objects collide with the four moving groups of the given world, not
    /// with the cell's own objects.
    /// </summary>
    public virtual void Update(System.TimeSpan time, System.TimeSpan elapsedTime, World World)
    {
      active = false;
      if (!freeze || !edit_mode)
      {
        if (DynamicObjects != null)
          DynamicObjects.DUpdate(time, elapsedTime);
        if (TemporaryObjects != null)
          TemporaryObjects.DUpdate(time, elapsedTime);
        if (Particles != null)
          Particles.DUpdate(time, elapsedTime);
        if (StaticObjects != null)
        {
          StaticObjects.Update(time, elapsedTime);
          if (World.DynamicObjects != null)
            StaticObjects.CollideVsTile(World.DynamicObjects, World);
          if (World.TemporaryObjects != null)
            StaticObjects.CollideVsTile(World.TemporaryObjects, World);
          if (World.Particles != null)
            StaticObjects.CollideVsTile(World.Particles, World);
          if (World.Particles2 != null)
            StaticObjects.CollideVsTile(World.Particles2, World);
        }
        OnUpdate();
        OnUpdate(time, elapsedTime);
      }

      if (Cells != null)
        Cells.Update(time, elapsedTime, World);
      // The same top world is passed down the whole subtree, so every nested cell collides against
      // it.
      foreach (World item in this)
        item.Update(time, elapsedTime, World);
    }

    public virtual void OnUpdate()
    { }

    public virtual void OnUpdate(System.TimeSpan time, System.TimeSpan elapsedTime)
    { }

    /// <summary>
    /// Cells, particles, ornaments, static objects, and children are drawn first. Then the OnRender
    /// hook runs, and dynamic and temporary objects come last.
    /// </summary>
    public virtual void Render()
    {
      if (Cells != null)
        Cells.Render();
      if (Particles != null)
        Particles.Render();
      if (Particles2 != null)
        Particles2.Render();
      if (OrnamentObjects != null)
        OrnamentObjects.Render();
      if (StaticObjects != null)
        StaticObjects.Render();
      foreach (World item in this)
        item.Render();
      OnRender();
      if (DynamicObjects != null)
        DynamicObjects.Render();
      if (TemporaryObjects != null)
        TemporaryObjects.Render();
    }

    public virtual void OnRender()
    { }

    /// <summary>
    /// pos and oldpos are set to the same point, so the cursor and editor carry no leftover motion
    /// after a jump.
    /// </summary>
    public void SetCursorPos(int x, int y)
    {
      if (cursor != null)
        cursor.SetVector(x, y, x, y);
      if (editor != null)
        editor.SetVector(x, y, x, y);
    }

    public void MoveCursor(double dx, double dy)
    {
      if (cursor != null)
        cursor.Move(dx, dy);
      if (editor != null)
        editor.Move(dx, dy);
    }

    /// <summary>
    /// Ornament and Dummy receive this world in their constructors, while AABB and Circle do not.
    /// Callers must handle the null return for other kinds.
    /// </summary>
    public WorldItem CreateObj(WorldObj type)
    {
      switch (type)
      {
        case WorldObj.aabb: return new AABB();
        case WorldObj.circle: return new Circle();
        case WorldObj.ornament: return new Ornament(this);
        case WorldObj.dummy: return new Dummy(this);
      }
      return null;
    }

    public virtual void EditMode(bool on)
    { }

    public virtual void Load()
    { }

    public virtual void Save()
    { }

    /// <summary>
    /// Returns the flag as set elsewhere; this class itself never changes reload, next, or prev.
    /// </summary>
    public bool Reload()
    {
      return reload;
    }

    public bool Next()
    {
      return next;
    }

    public bool Prev()
    {
      return prev;
    }

    public virtual void Unfreeze()
    {
      freeze = false;
    }

    /// <summary>
    /// Unlike Unfreeze, this also clears freeze in every cell and child, recursively.
    /// </summary>
    public virtual void UnfreezeAll()
    {
      freeze = false;
      if (Cells != null)
        Cells.UnfreezeAll();
      foreach (World item in this)
        item.UnfreezeAll();
    }

    /// <summary>
    /// The event is forwarded to the cells, to the static and dynamic groups (without its
    /// arguments), and then to each child.
    /// </summary>
    public virtual void MouseLeftButtonUp(object sender, System.EventArgs e)
    {
      if (Cells != null)
        Cells.MouseLeftButtonUp(sender, e);
      if (StaticObjects != null)
        StaticObjects.MouseLeftButtonUp();
      if (DynamicObjects != null)
        DynamicObjects.MouseLeftButtonUp();
      foreach (World item in this)
        item.MouseLeftButtonUp(sender, e);
    }
  }
}
