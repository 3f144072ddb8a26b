/*
 * Checks the Physics engine directly, with no page or host. Helpers build a static AABB tile added
 * to a World, and a Circle whose velocity is implied by oldpos lying one step behind pos. The
 * tests then check single CollideVsTile calls, how cells place, move and stretch their objects,
 * and the particle pool. After each collision, velocity is read back as pos minus oldpos.
 */
using System.Linq;
using Physics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Physics rules that the brick game rests on.
    /// </summary>
    public class PhysicsTests
    {
        private static AABB Tile(World world, double x, double y, double xw, double yw, WorldObj kind)
        {
            AABB tile = new AABB();
            tile.Obj = kind;
            tile.pos.x = x;
            tile.pos.y = y;
            tile.XW = xw;
            tile.YW = yw;
            world.AddStaticObj(tile);
            return tile;
        }

        private static Circle Ball(World world, double x, double y, double vx, double vy)
        {
            Circle ball = new Circle();
            ball.World = world;
            ball.SetVector(0, 0, 0, 0);
            ball.pos.x = x; ball.pos.y = y;
            // Setting oldpos one step behind pos makes pos minus oldpos equal (vx, vy). The
            // position is set after SetVector.
            ball.oldpos.x = x - vx; ball.oldpos.y = y - vy;
            return ball;
        }

        [Theory]
        [InlineData(375, 300, 4, 0)]    // from the left
        [InlineData(425, 300, -4, 0)]   // from the right
        [InlineData(400, 275, 0, 4)]    // from above
        [InlineData(400, 325, 0, -4)]   // from below
        [InlineData(375, 275, 3, 3)]    // onto a corner
        public void ACircleBouncesOffABoxFromEachSide(double x, double y, double vx, double vy)
        {
            World world = new World();
            world.SetSize(0, 0, 800, 600);
            AABB tile = Tile(world, 400, 300, 20, 20, WorldObj.brick);
            // In each row the ball overlaps the tile. For example, at (375, 300) it is 5 from the
            // tile's left edge at 380, and the assertions below treat the ball's radius as 10.
            Circle ball = Ball(world, x, y, vx, vy);

            ball.CollideVsTile(tile);

            // Pushed out of the box and sent back the way it came.
            Assert.True(System.Math.Abs(ball.pos.x - 400) >= 20 + 10 - 1e-9 || System.Math.Abs(ball.pos.y - 300) >= 20 + 10 - 1e-9
                || (ball.pos.x - 380) * (ball.pos.x - 380) + (ball.pos.y - 280) * (ball.pos.y - 280) >= 100 - 1e-9);
            // Velocity must be reversed. For the row (375, 300, 4, 0), pos minus oldpos rounds to
            // -4 on x and 0 on y; rounding to six places absorbs floating-point error.
            Assert.Equal(-vx, System.Math.Round(ball.pos.x - ball.oldpos.x, 6));
            Assert.Equal(-vy, System.Math.Round(ball.pos.y - ball.oldpos.y, 6));
        }

        [Theory]
        [InlineData(370, -1)]
        [InlineData(430, 1)]
        public void ThePaddleSendsTheBallUpAtAnAngleFromWhereItHits(double x, int side)
        {
            World world = new World();
            world.SetSize(0, 0, 800, 600);
            AABB paddle = Tile(world, 400, 550, 60, 19, WorldObj.bit);
            // The ball moves 6 down per step from y 525 onto a paddle centred at 550. The rows hit
            // 30 left and 30 right of its centre at 400 and expect the ball to go left and right.
            Circle ball = Ball(world, x, 525, 0, 6);
            ball.speed = 6;

            ball.CollideVsTile(paddle);

            Assert.True(ball.pos.y - ball.oldpos.y < 0, "the ball goes up");
            Assert.Equal(side, System.Math.Sign(ball.pos.x - ball.oldpos.x));
        }

        [Fact]
        public void CellsPlaceMoveAndCullTheirObjects()
        {
            World level = new World();
            level.SetSize(0, 0, 800, 800);
            World cell = new World();
            cell.Xmin = 100; cell.Ymin = 200; cell.Xmax = 300; cell.Ymax = 260;
            level.AddCell(new World());
            level.AddCell(cell);
            AABB brick = Tile(cell, 50, 20, 24, 12, WorldObj.brick);
            // Coordinates given to a cell are offsets from its Xmin and Ymin: 100 + 50 = 150 and
            // 200 + 20 = 220.
            Assert.Equal(150, brick.pos.x);
            Assert.Equal(220, brick.pos.y);

            // Move shifts the cell's bounds and its objects together: Xmin goes from 100 to 140
            // and the brick from 150 to 190.
            cell.Move(40, 0);
            Assert.Equal(140, cell.Xmin);
            Assert.Equal(190, brick.pos.x);

            // A ball well outside the cell is not tested against its objects.
            Circle far = Ball(level, 600, 225, 4, 0);
            far.CollideVsTile(brick);
            Assert.Equal(4, far.pos.x - far.oldpos.x);
            // near is 30 left of the brick's centre at 190, within its half-width of 24 plus
            // radius 10, so the ball is bounced back to -4.
            Circle near = Ball(level, 160, 220, 4, 0);
            near.CollideVsTile(brick);
            Assert.Equal(-4, System.Math.Round(near.pos.x - near.oldpos.x, 6));

            // Stretched, the cell and its brick take each axis' own factor.
            level.Stretch(2, 3);
            // Each value is scaled by its axis' factor: Ymax 260 × 3 = 780, brick y 220 × 3 = 660,
            // brick x 190 × 2 = 380.
            Assert.Equal(780, cell.Ymax);
            Assert.Equal(660, brick.pos.y);
            Assert.Equal(380, brick.pos.x);
        }

        [Fact]
        public void AnObjectOnTheSharedEdgeOfTwoCellsIsKeptOnce()
        {
            World level = new World();
            World left = new World();
            left.SetSize(0, 0, 100, 100);
            World right = new World();
            right.SetSize(100, 0, 200, 100);
            level.Add(left);
            level.Add(right);

            AABB tile = new AABB();
            tile.pos.x = 100;
            tile.pos.y = 50;
            level.AddStaticObjToCell(tile);
            AABB ornament = new AABB();
            ornament.pos.x = 100;
            ornament.pos.y = 60;
            level.AddOrnamentObjToCell(ornament);

            // Both objects sit at x 100, where left ends and right begins. Each is stored only in
            // left, the first cell added.
            Assert.Same(tile, left.StaticObjects);
            Assert.Same(ornament, left.OrnamentObjects);
            Assert.Null(right.StaticObjects);
            Assert.Null(right.OrnamentObjects);
        }

        [Fact]
        public void ParticlesWaitHiddenAndShowOnlyWhileSomeAreFree()
        {
            World world = new World();
            world.SetSize(0, 0, 800, 600);
            AABB[] pool = Enumerable.Range(0, 4).Select(i => new AABB()).ToArray();
            foreach (AABB p in pool)
                world.AddParticles(p);
            // AddParticles parks each particle hidden and with Life 200.
            Assert.All(pool, p => Assert.False(p.Visible));
            Assert.All(pool, p => Assert.Equal(200, p.Life));

            world.ShowParticles(100, 100, 255, 0, 0);
            // One ShowParticles call makes three of the four visible, so the next call finds just
            // one free particle.
            Assert.Equal(3, pool.Count(p => p.Visible));
            Assert.All(pool.Where(p => p.Visible), p => Assert.Equal(255, p.color_r));

            world.ShowParticles(100, 100, 0, 255, 0);
            Assert.All(pool, p => Assert.True(p.Visible));
            // With no hidden particle left, Show returns false.
            Assert.False(world.Particles.Show(1, 1, 0, 0, 0, 0, 0, 0));

            world.Particles.DUpdate(System.TimeSpan.Zero, System.TimeSpan.Zero);
            // After a zero-length DUpdate the particles are still within 5 of the shown y of 100.
            Assert.True(pool.All(p => p.pos.y > 95 && p.pos.y < 105), "particles fall from where they were shown");
        }
    }
}
