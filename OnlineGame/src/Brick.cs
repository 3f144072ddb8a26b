/*
 * Models a brick tile as an AABB that is drawn by a Drawing.Brick brush. The brush is created on
 * the first OnUpdate and coloured by the brick's starting Life. Each hit from a ball goes through
 * TakeAwayOneLife, which lowers Life and refreshes the brush. OnUpdate then destroys a brick whose
 * Life has reached zero, and the last brick counted sets game.next_level. On its first render a
 * brick may hide a Prize, which is shown when the brick is destroyed or hidden.
 */
using System;
using Physics;
using System.Windows.Controls;
using System.Windows.Media;


namespace OnlineGame
{
    public class Brick:AABB
    {
        /// <summary>
        /// Shared count of bricks built with the canvas constructor. OnUpdate lowers it when a
        /// brick dies.
        /// </summary>
        public static int brick_count = 0;
        Canvas canvas;
        Game game;
        // this object will be drawn
        public Drawing.Brick geombrush=null;
        // which color this brick has
        Color color=Colors.White;

        /// <summary>
        /// Makes sure the prize roll happens only once per brick.
        /// </summary>
        bool prize_init = false;
        Prize prize = null;


        public Brick(){}

        /// <summary>
        /// Sets size and type only. It sets no canvas, Life or count.
        /// </summary>
        public Brick(Physics.World world){
            this.world = world;
            XW = 24;
            YW = 12;
            Obj = WorldObj.brick;
        }

        /// <summary>
        /// Bricks are static boxes with half-extents 24 × 12, drawn as 48 × 24. They start with 3
        /// lives, no gravity and full bounce.
        /// </summary>
        public Brick(Canvas canvas, World root, Game game)
        {
            this.game = game;
            this.root = root;
            this.canvas = canvas;
            XW = 24;
            YW = 12;
            Life = 3;
            pos.x=100;
            pos.y=100;
            oldpos.x=100;
            oldpos.y=100;
            Grav=0;
            Drag=0.99999898672103882;
            Bounce=1;
            Friction=0;
            brick_count++;
        }

        public override void OnRender()
        {
            if (!prize_init && prize==null)
            {
                prize_init=true;
                // A value is drawn and discarded before the 10% prize roll.
                Game.random.Next();
                if (Game.random.NextDouble() < 0.1f)
                {
                    game.num_prize++;

                    prize = new Prize(canvas,game);
                    if (prize != null)
                    {

                        // The prize starts 3 above the brick, with oldpos 1.5 above pos, so its
                        // first step points downward.
                        root.AddTemporaryObj(prize);
                        prize.root = root;
                        prize.pos.x = pos.x;
                        prize.oldpos.x = pos.x;
                        prize.pos.y = pos.y-3;
                        prize.oldpos.y = pos.y-4.5;
                    }
                }
            }

        }

        /// <summary>
        /// Destroying the brick reveals its prize, if it has one.
        /// </summary>
        public override void OnDestroy()
        {
            if (prize != null) prize.Show();
            // A brick erased before its first update has no brush yet.
            if (geombrush != null)
                geombrush.Visibility = System.Windows.Visibility.Collapsed;
        }

        public override void OnHide()
        {
            if (prize != null) prize.Show();
            if (geombrush != null)
                geombrush.Visibility = System.Windows.Visibility.Collapsed;
         
        }

        /// <summary>
        /// Life drops even if no brush exists yet. Otherwise the brush is redrawn for the new Life
        /// value.
        /// </summary>
        public override void TakeAwayOneLife()
        {
            Life--;
            if (geombrush == null)
                return;
            geombrush.Colision(Life);
            geombrush.Size((float)XW * 2, (float)YW * 2);
            geombrush.X = (int)pos.x;
            geombrush.Y = (int)pos.y;
            geombrush.Color = color;
            geombrush.Update();
      }

        /// <summary>
        /// Runs only once, because an existing brush returns early. Lives 3, 2 and 1 pick yellow,
        /// green and red, and those colours also feed the particle colours. Any other Life value
        /// keeps white and leaves color_r, color_g and color_b unchanged.
        /// </summary>
        public override void Init()
        {
            if (geombrush != null)
                return;
            geombrush = new OnlineGame.Drawing.Brick();
            geombrush.Size((float)XW * 2, (float)YW * 2);
            canvas.Children.Add(geombrush);
            geombrush.Size((float)XW * 2, (float)YW * 2);
            switch (Life)
            {
                case 3:
                    geombrush.Color = Colors.Yellow;
                    color = Colors.Yellow;
                    color_r = 255;
                    color_g = 255;
                    color_b = 0;
                    break;
                case 2:
                    geombrush.Color = Colors.Green;
                    color = Colors.Green;
                    color_r = 0;
                    color_g = 255;
                    color_b = 0;
                    break;
                case 1:
                    geombrush.Color =Colors.Red;
                    color = Colors.Red;
                    color_r = 255;
                    color_g = 0;
                    color_b = 0;
                    break;
            }
            geombrush.X = (int)pos.x; 
            geombrush.Y = (int)pos.y;  
            geombrush.Update();
        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {

            
            // A dead brick lowers the count and asks for the next level when none remain. A live
            // brick gets its brush created if needed and then steps its animation.
            if (Life <= 0)
            {
                brick_count--;
                if (brick_count <= 0) game.next_level = true;

                this.Destroy();
            }
            else
            {
                if (geombrush == null)
                    Init();
                if (geombrush != null)
                    geombrush.Step();
              
   
            }
        }
    }
}
