/*
 * Particle is an AABB physics item drawn by a Red8 brush on a canvas, parked off-screen at (-100,
 * -100) while unused. OnShow sizes and colours the brush, OnUpdate spends one Life per call and
 * hides the particle when Life runs out or it falls past y 620, and OnRender copies the position
 * to the brush. Init swaps in a fresh brush. HideParticle has no brush; its Init only initialises
 * contained items.
 */
using System;
using Physics;

namespace OnlineGame
{
    public class Particle : AABB
    {
        public OnlineGame.Drawing.Red8 geombrush;
        private System.Windows.Controls.Canvas canvas;
        private double oldposx = 0;
        private double oldposy = 0;

        public Particle() { }
        public Particle(System.Windows.Controls.Canvas canvas)
        {
            this.canvas = canvas;
            R = 0.5f;

            geombrush = new OnlineGame.Drawing.Red8();
            geombrush.Size(6, 6);
            canvas.Children.Add(geombrush);
            // Off-screen parking keeps a brush that is on the canvas from showing before the first
            // render.
            geombrush.X = -100;
            geombrush.Y = -100;
            geombrush.Update();
        }
        public override void OnShow()
        {
            geombrush.Visibility = System.Windows.Visibility.Visible;
            // Radii below 4 are raised to 4, so the brush is at least 8 by 8.
            if (r < 4) r = 4;
            geombrush.Size((float)r * 2, (float)r * 2);

            // Only black, yellow, green and red are mapped; any other RGB leaves the brush colour
            // as it was.
            if (color_r == 0 && color_g == 0 && color_b == 0)
            {
                this.geombrush.Color = System.Windows.Media.Colors.Black;
            }
            if (color_r == 255 && color_g == 255 && color_b == 0)
            {
                this.geombrush.Color = System.Windows.Media.Colors.Yellow;
            }
            else if (color_r == 0 && color_g == 255 && color_b == 0)
            {
                this.geombrush.Color = System.Windows.Media.Colors.Green;
            }
            else if (color_r == 255 && color_g == 0 && color_b == 0)
            {
                this.geombrush.Color = System.Windows.Media.Colors.Red;
            }


        }
        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            Life--;

            // Leaving the canvas through its bottom ends the particle as well as running out of
            // Life.
            if (Life <= 0 || pos.y > 620)
            {
                this.Hide();
                geombrush.X = -100;
                geombrush.Y = -100;
                geombrush.Update();
            }
            else
            {
                // Spin follows horizontal motion: moving from x 100 to 120 gives rotation -= (100
                // - 120) / 10, raising it by 2.
                if (oldposx != pos.x) geombrush.rotation -= (float)((oldposx - pos.x) / 10);
                oldposx = pos.x;
                oldposy = pos.y;
                // Collapsing at Life 1 hides the brush one update before Hide runs.
                if (Life <= 1) geombrush.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public override void OnDestroy()
        {
            geombrush.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Init takes the old brush off the canvas and builds a new one, so calling it twice still
        /// leaves one brush.
        /// </summary>
        public override void Init()
        {
            canvas.Children.Remove(geombrush);
            geombrush = new OnlineGame.Drawing.Red8();
            geombrush.Size(6, 6);
            canvas.Children.Add(geombrush);
            geombrush.X = -100;
            geombrush.Y = -100;
            geombrush.Update();

            // Each WorldItem enumerated from this particle is initialised too.
            foreach (WorldItem r in this)
            {
                r.Init();
            }
        }
        public override void OnRender()
        {
            // Truncates to whole pixels.
            geombrush.X = (int)pos.x;
            geombrush.Y = (int)pos.y;
            geombrush.Update();
        }

    }

    public class HideParticle : AABB
    {
        public HideParticle() { }
        public HideParticle(System.Windows.Controls.Canvas canvas)
        {
        }
        /// <summary>
        /// Only forwards Init to each contained WorldItem.
        /// </summary>
        public override void Init()
        {
            
            foreach (WorldItem r in this)
            {
                r.Init();
            }
        }

    }
}
