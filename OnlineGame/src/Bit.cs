/*
 * A paddle that the physics world treats as an AABB tagged WorldObj.bit, which the ball code
 * checks to tell the paddle from bricks. It is drawn as a Drawing.Bit shape with a flame trail at
 * each end. Each trail is a ring of 10 circle brushes. Every update shrinks all 20 circles and
 * restarts one per ring at the paddle's current ends, with the same random jitter on both.
 * OnRender resizes and moves the paddle shape. Prize actions change only the half-width XW, which
 * both the flames and the drawn size read on their next frame.
 */
using System;
using Physics;
using OnlineGame.Drawing;
using System.Windows.Controls;
using System.Windows.Media;


namespace OnlineGame
{
    /// <summary>
    /// Paddle (bit) with a flame jet at each end. It never loses life.
    /// </summary>
    public class Bit: AABB
    {
        /// <summary>
        /// amo is static, so its value is shared by every paddle.
        /// </summary>
        public static int amo = 0;

        public Physics.World level;
        public Drawing.Bit geombrush;
        Canvas canvas;
        double rnd_x, rnd_y;
        float back_blow = 0;
        Random random = new Random();
        int i_fire = 0;
        int i_fire_right = 0;
        CircleBrush[] fire;
        CircleBrush[] fire_right;
        

        public Bit(Canvas canvas)
        {
            // This tag is what ball collision and glue code compare StatObj.Obj against to detect
            // a paddle hit.
            Obj = WorldObj.bit;
            this.canvas = canvas;
            int i;

            geombrush = new Drawing.Bit();

            // Left flame ring. Its brushes start at -100,-100 so they stay hidden until OnUpdate
            // first places them.
            fire = new CircleBrush[10];
            for (i = 0; i < 10; i++)
            {
                fire[i] = new CircleBrush();
                fire[i].Radius = 8;
                fire[i].Color = Colors.Blue;
                fire[i].X = -100;
                fire[i].Y = -100;
                fire[i].Update();
                canvas.Children.Add(fire[i]);
                fire[i].child.SetValue(Canvas.OpacityProperty, 0.4);
            }

            fire_right = new CircleBrush[10];
            for (i = 0; i < 10; i++)
            {
                fire_right[i] = new CircleBrush();
                fire_right[i].Radius = 8;
                fire_right[i].Color = Colors.Blue;
                fire_right[i].X = -100;
                fire_right[i].Y = -100;
                fire_right[i].Update();
                canvas.Children.Add(fire_right[i]);
                fire_right[i].child.SetValue(Canvas.OpacityProperty, 0.4);
            }

            // The paddle shape is added after both flame rings so it draws on top of them.
            canvas.Children.Add(geombrush);
        }

        public override void OnStretch(double sx, double sy)
        {
            // XW and YW are half-extents, so the drawn size is twice each.
            geombrush.Size((float)(XW * 2), (float)(YW * 2));
        }

        /// <summary>
        /// Prize actions: 1 widens the paddle, 2 narrows it.
        /// </summary>
        public override void OnAction(int action)
        {
            if (action == 1)
                 Enlarge();
             if (action == 2)
                 Decrease();
        }

        private void Enlarge()
        {
            
           // The half-width changes in steps of 20, within the range 40..140.
           XW+=20;
           if (XW > 140) XW = 140;
        }

        private void Decrease()
        {
            XW -= 20;
            if (XW < 40) XW = 40;
        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            int i;

            rnd_x = (random.NextDouble() - 0.5) * 6;
            rnd_y = (random.NextDouble() - 0.5) * 6;

            for (i = 0; i < 10; i++)
            {
                // A circle restarted at radius 8 is down to 2 after the 10 frames it takes the
                // ring index to come back to it.
                fire[i].Radius -= 0.6f;
            }
            i_fire++;
            if (i_fire >= 10) i_fire = 0;
            fire[i_fire].Radius = 8;
            // Each flame sits 19 pixels inside its end of the paddle, so it follows the current
            // width xw.
            fire[i_fire].X = (int)(pos.x + rnd_x-xw+19);
            fire[i_fire].Y = (int)(pos.y + rnd_y);
            fire[i_fire].Update();

            for (i = 0; i < 10; i++)
            {
                fire_right[i].Radius -= 0.6f;
            }
            i_fire_right++;
            if (i_fire_right >= 10) i_fire_right = 0;
            fire_right[i_fire_right].Radius = 8;
            // It reuses the same rnd_x and rnd_y as the left flame, so both flames jitter in step.
            fire_right[i_fire_right].X = (int)(pos.x + rnd_x+xw-19);
            fire_right[i_fire_right].Y = (int)(pos.y + rnd_y);
            fire_right[i_fire_right].Update();

            // While back_blow is negative, it climbs back toward zero by 0.5 per frame. For
            // example, -2 returns to 0 after 4 updates.
            if (back_blow < 0)
            {
                back_blow += 0.5f; 
            }
        }

        public override void OnRender()
        {
            
            // The size is set again every frame, so a width change from a prize shows without
            // waiting for OnStretch.
            geombrush.Size((float)(XW * 2), (float)(YW * 2));
            geombrush.X = (int)pos.x; 
            geombrush.Y = (int)pos.y; 
           
            geombrush.Update();

        }

        /// <summary>
        /// Empty overrides keep balls and explosions from damaging the paddle.
        /// </summary>
        public override void TakeAwayOneLife()
        {
        }

        public override void TakeAwayAllLife()
        {

        }
      

    }

}
