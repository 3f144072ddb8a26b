/*
 * Defines the player ball and a demo ball as Circle physics bodies. Each draws itself on a WPF
 * Canvas as a main circle, a shadow offset by 6 and a trail of ten fading circles. The four
 * collision callbacks funnel into OnColision, which handles sticking to the paddle (bit),
 * relaunching, speed growth, sounds and tile damage. OnUpdate ages the trail each tick and
 * OnRender moves the brushes to pos. Before launch, or while glued, BeforeCollideVsTile pins the
 * ball to the paddle with pos equal to oldpos. OnMouseLeftButtonUp launches it by placing oldpos
 * speed units away from pos.
 */
using System;
using OnlineGame.Drawing;
using System.Windows.Media;
using System.Windows.Controls;
using Physics;

namespace OnlineGame
{
    /// <summary>
    /// The player ball. The fire_ball and radiation_ball flags select its power-up, and start_on
    /// and glue_on decide whether it rides the paddle.
    /// </summary>
    public class Ball: Circle
    {
        /// <summary>
        /// Shared by all Ball instances. The canvas constructor adds one, and a ball falling past y
        /// 700 subtracts one. Reaching zero or below sets game.lost_life.
        /// </summary>
        public static int balls_count = 0;
        /// <summary>
        /// Only one power-up mode is active at a time, because each mode's switch-on method clears
        /// the other flag.
        /// </summary>
        private bool fire_ball = false;
        private bool radiation_ball = false;
        Random random = new Random();

        public CircleBrush geombrush;
        public CircleBrush geombrush_shadow;
        /// <summary>
        /// A ring of ten trail circles. i_fire selects the one placed at the ball this tick, and
        /// every circle shrinks by 0.6 each tick, so older entries are smaller.
        /// </summary>
        CircleBrush[] fire;
        int i_fire = 0;
       
        Canvas canvas;
        Game game;
        /// <summary>
        /// Per-tick jitter in the range [-3, 3) that OnRender adds to the newest trail circle's
        /// position.
        /// </summary>
        double rnd_x, rnd_y;
        /// <summary>
        /// Paddle centre x minus ball x while the ball is held. Its sign chooses the launch side
        /// and its size sets the launch angle.
        /// </summary>
        double glue_dx = 0;
        /// <summary>
        /// Static, so it applies to every ball: while true, any paddle hit glues the ball to the
        /// paddle.
        /// </summary>
        public static bool glue_bit = false;
        bool glue_on = false;
        /// <summary>
        /// True until the first click. Until then BeforeCollideVsTile keeps the ball riding the
        /// paddle.
        /// </summary>
        public bool start_on = true;
        /// <summary>
        /// When set, the next paddle hit relaunches the ball straight away, using that hit's offset
        /// as glue_dx.
        /// </summary>
        public bool new_ball = false;

        WorldItem item = null;
            
        /// <summary>
        /// Sets only the radius. It creates no brushes, no canvas link and no balls_count change.
        /// </summary>
        public Ball()
        {
            R = 10;
            
        }

        public Ball(Canvas canvas, Game game)
        {
            this.game = game;
            this.canvas = canvas;
            int i;

            R = 8;

            geombrush = new CircleBrush();
            geombrush_shadow = new CircleBrush();
            geombrush.Radius = (float)r;
            geombrush_shadow.Radius = (float)r;
            geombrush_shadow.Color = Colors.Black;
            geombrush_shadow.child.SetValue(Canvas.OpacityProperty, 0.30);
            // Every brush starts parked at (-100, -100) until the first OnRender moves it to pos.
            geombrush.X = -100;
            geombrush.Y = -100;
            geombrush_shadow.X = -100;
            geombrush_shadow.Y = -100;
            geombrush_shadow.Update();
            geombrush.Update();
            // The shadow is added before the main circle, so on the Canvas the main circle is
            // drawn above it.
            canvas.Children.Add(geombrush_shadow);
            balls_count++;
            // Starting speed. Each collision adds 0.03, up to a cap of 8.
            speed = 6;
            canvas.Children.Add(geombrush);

            fire = new CircleBrush[10];

            for (i = 0; i < 10; i++)
            {
                fire[i] = new CircleBrush();
                fire[i].Radius = (float)r;
                fire[i].Color = Colors.Blue;
                fire[i].X = -100;
                fire[i].Y = -100;
                fire[i].Update();
                canvas.Children.Add(fire[i]);
                fire[i].child.SetValue(Canvas.OpacityProperty, 0.30);
            }
        }

        /// <summary>
        /// Action codes: 1 turns on fire, 2 turns on radiation, 3 grows the ball and 4 shrinks it.
        /// Any other value does nothing.
        /// </summary>
        public override void OnAction(int action)
        {
            if (action == 1) FireBallOn();
            if (action == 2) RadiationBallOn();
            if (action == 3) Enlarge();
            if (action == 4) Decrease();
        }

        /// <summary>
        /// Radius steps by 2 and is capped at 12, so 8 becomes 10, then 12, and stays 12. Trail
        /// circles take the new r only when reused in OnUpdate.
        /// </summary>
        private void Enlarge()
        {
            R += 2;
            if (R > 12) R = 12;
            geombrush.Radius = (float)r;
            geombrush_shadow.Radius = (float)r;
        }

        /// <summary>
        /// Radius steps down by 2 with a floor of 6, so 8 becomes 6 and stays 6.
        /// </summary>
        private void Decrease()
        {
            R -= 2;
            if (R < 6) R = 6;
            geombrush.Radius = (float)r;
            geombrush_shadow.Radius = (float)r;
        }

        /// <summary>
        /// Makes the trail green and more opaque (0.70). workoff is not set here;
        /// BeforeCollideVsTile sets it on each contact.
        /// </summary>
        private void RadiationBallOn()
        {
            fire_ball = false;
            radiation_ball = true;
             geombrush.Color = Colors.Green;
            
            for (int i = 0; i < 10; i++)
            {
                fire[i].Color = Colors.Green;
                fire[i].child.SetValue(Canvas.OpacityProperty, 0.70);

            }
        }

        /// <summary>
        /// Sets workoff to true and restores the trail's 0.30 opacity, which radiation mode had
        /// raised.
        /// </summary>
        private void FireBallOn()
        {
            fire_ball = true;
            radiation_ball = false;
            workoff = true;
            geombrush.Color = Colors.Orange;
            for (int i = 0; i < 10; i++)
            {
                fire[i].Color = Colors.Red;
                fire[i].child.SetValue(Canvas.OpacityProperty, 0.30);
                
            }
        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            int i;

            // If the vertical change between oldpos and pos is under 0.5, pos.y is shifted up by
            // one. This gives a near-flat path some vertical movement.
            if (Math.Abs(oldpos.y - pos.y) < 0.5) pos.y--;
            // NextDouble is in [0, 1), so subtracting 0.5 and multiplying by 6 gives [-3, 3). For
            // example, 0.9 gives 2.4.
            rnd_x = (random.NextDouble() - 0.5) * 6;
            rnd_y = (random.NextDouble() - 0.5) * 6;
            
            if (pos.y > 700)
            {
                // The ball is destroyed first, then the shared count drops. The last ball leaving
                // costs a life.
                this.Destroy();
                balls_count--;
                if (balls_count <= 0) game.lost_life = true;
            }
            else
            {
                // All circles shrink first, then the slot after i_fire (wrapping 9 to 0) is reset
                // to r. With r = 8, a circle is drawn at 8 and reaches 8 - 9 × 0.6 = 2.6 before it
                // is reused.
                for (i = 0; i < 10; i++)
                {
                    fire[i].Radius -= 0.6f;
                }
                i_fire++;
                if (i_fire >= 10) i_fire = 0;
                fire[i_fire].Radius = (float)r;
            }
        }

        /// <summary>
        /// Only the main brush radius is refreshed here. The shadow and trail keep their sizes.
        /// </summary>
        public override void OnStretch(double sx, double sy)
        {
            geombrush.Radius = (float)r;
        }
        
        public override void OnRender()
        {
            // Coordinates are truncated to int. The shadow trails by +6 on both axes.
            geombrush.X = (int)pos.x;
            geombrush.Y = (int)pos.y;
            geombrush.Update();
            geombrush_shadow.X = (int)pos.x+6;
            geombrush_shadow.Y = (int)pos.y+6;
            geombrush_shadow.Update();
            

            // Only the newest trail circle moves. The other nine stay where earlier ticks left
            // them, which forms the trail.
            fire[i_fire].X =(int)pos.x+(int)rnd_x;
            fire[i_fire].Y =(int)pos.y+(int)rnd_y;
            fire[i_fire].Update();
        }

        /// <summary>
        /// Shared handler for every collision axis. StatObj is the object hit: either the paddle
        /// (bit) or a tile.
        /// </summary>
        private void OnColision()
        {
            // For the paddle (bit), StatObj.pos is treated as its centre, and R + YW above it is
            // where the ball rests on top.
            double xx, yy;
            // Glue mode: glue_dx records the paddle offset from the previous x, so x stays at
            // oldpos.x. Setting pos.y equal to oldpos.y leaves the ball resting with no vertical
            // step. Example: paddle at y 600 with YW 5 and R 8 puts the ball at y 587.
            if (glue_bit)
                
                if (StatObj.Obj == Physics.WorldObj.bit)
                {
                    glue_on = true;
                    glue_dx = StatObj.pos.x - oldpos.x;
                    pos.x = oldpos.x = StatObj.pos.x - glue_dx;
                    pos.y = StatObj.pos.y - R - StatObj.YW;
                    oldpos.y = StatObj.pos.y - R - StatObj.YW;
                }

            // One-shot relaunch. The ball is seated on the paddle, then new_ball is cleared so
            // later hits bounce normally.
            if (new_ball)
            {
                if (StatObj.Obj == Physics.WorldObj.bit)
                {
                    glue_dx = StatObj.pos.x - oldpos.x;
                     pos.x = oldpos.x = StatObj.pos.x - glue_dx;
                    pos.y = StatObj.pos.y - R - StatObj.YW;
                    oldpos.y = StatObj.pos.y - R - StatObj.YW;
                    new_ball = false;
                    pos.x = oldpos.x = StatObj.pos.x - glue_dx;
                     // An offset of 0 becomes 1, so yy/xx never divides by zero and a centred ball
                     // takes the right-hand branch.
                     if (glue_dx == 0) glue_dx = 1;
                    // The angle is Atan(xw / |glue_dx|), so a smaller offset gives a steeper
                    // launch. Example: glue_dx 20, xw 40, speed 6 gives Atan(2) = 1.107, and
                    // oldpos is placed (+2.68, +5.37) from pos, which means the step from oldpos
                    // to pos points up and to the left.
                    if (glue_dx > 0)
                    {
                        xx = glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(Math.Atan(yy / xx)) * (speed);
                    }
                    else
                    {
                        // The ball is right of the paddle centre, so 3.14 minus the angle mirrors
                        // oldpos to the left side and the step points up and to the right.
                        xx = -glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(3.14f - Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(3.14f - Math.Atan(yy / xx)) * (speed);
                    }
                   
                }
            }
            // Every collision of any kind speeds the ball up. Going from 6 to the cap of 8 takes
            // about 67 hits at 0.03 each.
            speed += 0.03f;
            if (speed > 8) speed = 8;
            if (StatObj.Obj == Physics.WorldObj.bit) Game.PlaySound("data/sound.wma");
            
           
            if (StatObj.Obj != Physics.WorldObj.bit)
            {
                // A plain hit on a tile that will survive plays the normal sound. Fire hits play
                // the explosion sound instead.
                if (StatObj.Life > 1 && fire_ball == false) Game.PlaySound("data/sound.wma");
                if (fire_ball == true)
                {     
                    Game.PlaySound("data/explosion.wma");
                    // The Explosion object is registered with the world first and then positioned
                    // at the ball, with pos equal to oldpos.
                    item = new Explosion(canvas, game);
                    if (item != null)
                    {
                        World.AddTemporaryObj(item);
                        item.pos.x = pos.x;
                        item.oldpos.x = pos.x;
                        item.pos.y = pos.y;
                        item.oldpos.y = pos.y;
                    }
                }
                // Radiation empties the tile in one hit and clears workoff. Otherwise the tile
                // loses one life.
                if (radiation_ball)
                {
                    workoff = false;
                    StatObj.TakeAwayAllLife();
                }
                else
                    StatObj.TakeAwayOneLife();

                // A destroyed tile gets two particle bursts: one at the ball and one at the tile's
                // centre. The tile burst's last argument is XW / 3, which is 8 for the 24-wide
                // bricks.
                if (StatObj.Life == 0)
                {
                    World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
                    World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW/3));
                    Game.PlaySound("data/reducible.wma");
                }
                else
                {
                    World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
                }
            }
        }

        /// <summary>
        /// Clicks are ignored while game.loading is true. The first block releases a glued ball and
        /// the second handles the very first launch.
        /// </summary>
        public override void OnMouseLeftButtonUp()
        {
            double xx, yy;
            
            if (game.loading == false)
            {
                if (glue_on == true)
                {
                    glue_on = false;
                    // The ball is re-seated at the paddle's current x using the stored offset. Its
                    // y is still the resting height set in BeforeCollideVsTile.
                    pos.x = oldpos.x = StatObj.pos.x - glue_dx;
                    if (glue_dx == 0) glue_dx = 1;
                    if (glue_dx > 0)
                    {
                        xx = glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(Math.Atan(yy / xx)) * (speed);
                    }
                    else
                    {
                        xx = -glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(3.14f - Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(3.14f - Math.Atan(yy / xx)) * (speed);
                    }

                }
            }
            // First launch uses the glue_dx set in BeforeCollideVsTile. For example, a paddle at x
            // 300 gives glue_dx (400 - 300) / 10 = 10, so the ball launches up and to the left.
            if (game.loading == false)
            {
                if (start_on == true)
                {
                    glue_on = false;
                    start_on = false;
                    if (glue_dx == 0) glue_dx = 1;
                    if (glue_dx > 0)
                    {
                        xx = glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(Math.Atan(yy / xx)) * (speed);
                    }
                    else
                    {
                        xx = -glue_dx;
                        yy = StatObj.xw;
                        oldpos.x = pos.x + Math.Cos(3.14f - Math.Atan(yy / xx)) * (speed);
                        oldpos.y = pos.y + Math.Sin(3.14f - Math.Atan(yy / xx)) * (speed);
                    }

                }
            }

        }

        

        /// <summary>
        /// Runs before each tile check, with StatObj as the object being tested. Both held states
        /// copy the paddle position into pos and oldpos and then clamp to the world bounds.
        /// </summary>
        public override void BeforeCollideVsTile()
        {
            if (start_on==true)
            {
                if (StatObj.Obj == Physics.WorldObj.bit)
         
                {
                    // Before launch, the offset scales with the paddle's distance from x = 400. A
                    // paddle at 500 gives -10, putting the ball 10 right of the paddle centre.
                    glue_dx = (400 - StatObj.pos.x)/10;
                    pos.x = oldpos.x = StatObj.pos.x -glue_dx;
                    pos.y = StatObj.pos.y - R - StatObj.YW;
                    oldpos.y = StatObj.pos.y - R - StatObj.YW;
                   
                    CollideVsWorldBounds();
                }
            }
            if (glue_on == true)
            {
                if (StatObj.Obj == Physics.WorldObj.bit)
               
                {
                    pos.x = oldpos.x = StatObj.pos.x -glue_dx;
                    pos.y = StatObj.pos.y - R - StatObj.YW;
                    oldpos.y = StatObj.pos.y - R - StatObj.YW;
                    CollideVsWorldBounds();
                }
            }
                
            // In radiation mode, workoff is true only against the paddle and false against tiles.
            if (radiation_ball)
            {
                if (StatObj.Obj == Physics.WorldObj.bit)
                    workoff = true;
                else
                    workoff = false;
            }
           
        }

        /// <summary>
        /// Hides the brushes and takes them and the trail circles off the canvas.
        /// </summary>
        public override void OnDestroy()
        {
            geombrush.Visibility = System.Windows.Visibility.Collapsed;
            geombrush_shadow.Visibility = System.Windows.Visibility.Collapsed;
            canvas.Children.Remove(geombrush);
            canvas.Children.Remove(geombrush_shadow);
            foreach (CircleBrush trail in fire)
                canvas.Children.Remove(trail);
        }

       

        /// <summary>
        /// All four axis and diagonal collision callbacks share one handler.
        /// </summary>
        public override void CollisionOnAxis()
        {
            OnColision();
        }

        public override void CollisionOnAxisX()
        {   
            OnColision();
        }

        public override void CollisionOnAxisY()
        {
            OnColision();
        }

        public override void DiagonalCollision()
        {
            OnColision();
        }

        /// <summary>
        /// Hitting a world edge triggers no ball-specific action.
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

    /// <summary>
    /// A ball without power-ups, sounds, balls_count changes or lost-life effects. It shares Ball's
    /// drawing and trail scheme.
    /// </summary>
    public class DemoBall : Circle
    {
        public CircleBrush geombrush;
        public CircleBrush geombrush_shadow;
        CircleBrush[] fire;
        int i_fire = 0;

        Canvas canvas;
        Game game;
        double rnd_x, rnd_y;
        Random random = new Random();
        double glue_dx = 0;
        bool glue_on = false;
        public bool start_on = true;
        WorldItem item = null;

        /// <summary>
        /// Sets only the radius and creates no brushes.
        /// </summary>
        public DemoBall()
        {
            R = 10;
        }

        public DemoBall(Canvas canvas, Game game)
        {
            this.game = game;
            this.canvas = canvas;
            int i;

            R = 8;

            geombrush = new CircleBrush();
            geombrush_shadow = new CircleBrush();
            geombrush.Radius = (float)r;
            geombrush_shadow.Radius = (float)r;
            geombrush_shadow.Color = Colors.Black;
            geombrush_shadow.child.SetValue(Canvas.OpacityProperty, 0.30);
            geombrush.X = -100;
            geombrush.Y = -100;
            geombrush_shadow.X = -100;
            geombrush_shadow.Y = -100;
            geombrush.Update();
            geombrush_shadow.Update();
            
            canvas.Children.Add(geombrush_shadow);
            canvas.Children.Add(geombrush);

            fire = new CircleBrush[10];

            for (i = 0; i < 10; i++)
            {
                fire[i] = new CircleBrush();
                fire[i].Radius = (float)r;
                fire[i].Color = Colors.Blue;
                fire[i].X = -100;
                fire[i].Y = -100;
                fire[i].Update();
                canvas.Children.Add(fire[i]);
                // Demo trail circles use opacity 0.2, fainter than the player ball's 0.30.
                fire[i].child.SetValue(Canvas.OpacityProperty, 0.2);
            }
        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            int i;

            // A near-flat path is nudged by one in the opposite direction to Ball's, since pos.y
            // increases here.
            if (Math.Abs(oldpos.y - pos.y) < 0.5) pos.y++;
            rnd_x = (random.NextDouble() - 0.5) * 6;
            rnd_y = (random.NextDouble() - 0.5) * 6;
            
            // Leaving past y 700 destroys the demo ball without touching any counter.
            if (pos.y > 700)
            {
                this.Destroy();
            }
            for (i = 0; i < 10; i++)
            {
                fire[i].Radius -= 0.6f;
            }
            i_fire++;
            if (i_fire >= 10) i_fire = 0;
            
            fire[i_fire].Radius = (float)r;
        }

        public override void OnRender()
        {
            geombrush.X = (int)pos.x;
            geombrush.Y =  (int)pos.y;
            geombrush.Update();
            geombrush_shadow.X = (int)pos.x + 6;
            geombrush_shadow.Y = (int)pos.y + 6;
            geombrush_shadow.Update();

            fire[i_fire].X = (int)(pos.x + rnd_x);
            fire[i_fire].Y = (int)(pos.y + rnd_y);
            fire[i_fire].Update();
        }

        /// <summary>
        /// Same glue seating as Ball, but only when glue_on is true. Tile hits only do damage and
        /// show particles.
        /// </summary>
        private void OnColision()
        {

            if (glue_on == true)
            {
                if (StatObj.Obj == Physics.WorldObj.bit)
                {
                    glue_dx = StatObj.pos.x - oldpos.x;
                    pos.x = oldpos.x = StatObj.pos.x - glue_dx;
                    pos.y = StatObj.pos.y - R - StatObj.YW;
                    oldpos.y = StatObj.pos.y - R - StatObj.YW;
                }
            }

            if (StatObj.Obj != Physics.WorldObj.bit)
            {
                // Life is taken only from tiles that have more than one, so this ball never lowers
                // a tile from 1 to 0 itself.
                if (StatObj.Life > 1) StatObj.TakeAwayOneLife();
 
                // Every tile hit shows a small burst, with 3 as the last argument, at the ball.
                World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, 3);
                if (StatObj.Life == 0)
                {
                    World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);
                    World.ShowParticles((int)StatObj.pos.x, (int)StatObj.pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b, (int)(StatObj.XW/3));
                }
                else
                {
                }
            }
        }

        /// <summary>
        /// Collapses the main circle and its shadow.
        /// </summary>
        public override void OnDestroy()
        {
            geombrush.Visibility = System.Windows.Visibility.Collapsed;
            geombrush_shadow.Visibility = System.Windows.Visibility.Collapsed;
        }



        /// <summary>
        /// The axis and diagonal callbacks all share OnColision.
        /// </summary>
        public override void CollisionOnAxis()
        {
            OnColision();
        }

        public override void CollisionOnAxisX()
        {
            OnColision();
        }

        public override void CollisionOnAxisY()
        {
            OnColision();
        }

        public override void DiagonalCollision()
        {
            OnColision();
        }

        /// <summary>
        /// Hitting a world edge triggers no action here.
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
