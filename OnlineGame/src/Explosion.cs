/*
 * A short-lived blast circle tagged WorldObj.explosion, drawn as one red brush at 60% opacity. A
 * fire ball places it at its own position and registers it as a temporary world object. Each
 * update grows the radius until the blast destroys itself. OnRender copies the radius and position
 * into the brush, so the growth is visible. Every shape-collision handler empties the hit object's
 * life and shows two particle bursts. World-bound contacts are ignored.
 */
using System;
using System.Collections.Generic;
using Physics;
using System.Windows.Controls;
using OnlineGame.Drawing;
using System.Windows.Media;

namespace OnlineGame
{
    /// <summary>
    /// Growing blast from a fire ball. Anything it touches loses all its life.
    /// </summary>
    public class Explosion: Circle
   {
        public CircleBrush geombrush;

        Canvas canvas;
        Game game;

        public Explosion(){
            // Only the tag is set here. Canvas and brush stay null, so only the two-argument
            // constructor gives a drawable blast.
            Obj = WorldObj.explosion;
        }

        public Explosion(Canvas canvas, Game game)
        {
            this.game = game;
            this.canvas = canvas;
            Obj = WorldObj.explosion;

            R = 5;

            geombrush = new CircleBrush();
            geombrush.Radius = (float)r;
            geombrush.Color = Colors.Red;
            geombrush.child.SetValue(Canvas.OpacityProperty, 0.6);
            // Off screen until the first OnRender moves it to the blast position.
            geombrush.X = -100;
            geombrush.Y = -100;
            geombrush.Update();
            canvas.Children.Add(geombrush);

        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            // The radius grows 3 per frame from 5 and the blast is destroyed past 45, after about
            // 14 frames.
            R += 3; 
            // R is raised before the check, so the update that takes it from 44 to 47 is the one
            // that destroys the blast.
            if (R > 45) this.Destroy();
            // Re-set every frame.
            workoff = true;
        }

        public override void OnDestroy()
        {
            // Unlike balls, the brush is removed from the canvas, not just hidden.
            canvas.Children.Remove(geombrush);
        }

        public override void OnRender()
        {
            // The brush radius is copied from r every render because OnUpdate changes only R.
            geombrush.Radius = (float)r;
            geombrush.X = (int)pos.x;
            geombrush.Y = (int)pos.y;
            geombrush.Update();
        }


        public override void CollisionOnAxis()
        {
            // Each collision axis handler acts the same: the hit object loses all its life and two
            // particle bursts appear.
            StatObj.TakeAwayAllLife();
            World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
            // The second burst is sized by the hit object's XW / 3, truncated to int. For example,
            // XW 30 gives 10.
            World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW / 3));
        }

        public override void CollisionOnAxisX()
        {
            StatObj.TakeAwayAllLife();
            World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
            World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW / 3));
        }

        public override void CollisionOnAxisY()
        {
            StatObj.TakeAwayAllLife();
            World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
            World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW / 3));
        }

        public override void DiagonalCollision()
        {
            StatObj.TakeAwayAllLife();
            World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
            World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW / 3));
        }

        /// <summary>
        /// World edges have no effect on the blast.
        /// </summary>
        public override void CollidingWorldWithXmin()
        {
        }

        public override void CollidingWorldWithXmax()
        {
        }

        public override void CollidingWorldWithYmin()
        {
        }

        public override void CollidingWorldWithYmax()
        {
        }
    }
}
