/*
 * Prize is a Circle whose constructor picks a PrizeType from Game.random, adds a matching drawing
 * to the canvas and stays invisible until Show. ResolveTile calls ProjCircleFull only for the
 * paddle (WorldObj.bit). All four collision callbacks go to OnColision, which spawns particles
 * and, on a paddle hit, adds score, applies the bonus and destroys the prize. OnUpdate destroys
 * prizes below y 700, and OnRender moves the drawing to the prize position.
 */
using System;
using Physics;
namespace OnlineGame
{
    /// <summary>
    /// Falling bonus whose type is chosen at random when it is built, applied when the paddle
    /// catches it.
    /// </summary>
    public class Prize : Circle
    {
        public OnlineGame.Drawing.Prize prize;
        private System.Windows.Controls.Canvas canvas;
        private PrizeType type;
        private Game game;

        private float oldposx = 0.003f;
        private float oldposy = 0;

        public Prize() { }
        public Prize(System.Windows.Controls.Canvas canvas, Game game) {

            XW = 10;
            YW = 10;
            R = 10;

            this.canvas = canvas;
            this.game = game;
            // Odds per draw: plus_life 6%, fire_ball 14%, radiation_ball, small_bit, new_ball,
            // glue_bit, big_ball and small_ball 10% each, big_bit 20%, because values from 0.9
            // keep the default. gun_ammo is never picked here. For example, 0.15 gives fire_ball.
            double type_rnd = Game.random.NextDouble();
            type = PrizeType.big_bit;
            if (type_rnd < 0.06f) type = PrizeType.plus_life;
            else if (type_rnd < 0.20f) type = PrizeType.fire_ball;
            else if (type_rnd < 0.30f) type = PrizeType.radiation_ball;
            else if (type_rnd < 0.4f) type = PrizeType.small_bit;
            else if (type_rnd < 0.5f) type = PrizeType.big_bit;
            else if (type_rnd < 0.6f) type = PrizeType.new_ball;

            else if (type_rnd < 0.7f) type = PrizeType.glue_bit;
            else if (type_rnd < 0.8f) type = PrizeType.big_ball;
            else if (type_rnd < 0.9f) type = PrizeType.small_ball;

            prize = new OnlineGame.Drawing.Prize(type);
            canvas.Children.Add(prize);
            prize.X = (int)pos.x;
            prize.Y = (int)pos.y;
            prize.Update();
            // Stays hidden until Show is called.
            Visible = false;
        }

        public void Show()
        {
            prize.Show();
            Visible = true;
        }

        public override void OnUpdate(TimeSpan time, TimeSpan elapsedTime)
        {
            // Destroys the prize once it is far below the 600-high area, so missed prizes do not
            // linger.
            if (pos.y > 700) this.Destroy();
        }

        public override void ResolveTile(double x, double y, double oH, double oV)
        {
            // Bounds, bricks and other prizes are ignored, so prizes pass through them; only the
            // paddle stops a prize.
            switch (StatObj.Obj)
            {
                case WorldObj.bound:
                case WorldObj.prize:
                    break;

                case WorldObj.bit:
                    ProjCircleFull(x, y, oH, oV);
                    break;
            }
        }

        public override void OnRender()
        {
            prize.X = (int)pos.x;
            prize.Y = (int)pos.y;
            prize.Update();
        }

        private void OnColision()
        {
            // Particles appear for any collision, in the colour of the object hit.
            World.ShowParticles((int)pos.x, (int)pos.y, StatObj.color_r, StatObj.color_g, StatObj.color_b);

            // Bonuses apply only when the object hit is the paddle.
            if (StatObj.Obj == WorldObj.bit)
            {
                // Every caught prize gives 5; small_bit and small_ball add 50 more, so 55 in
                // total.
                game.score += 5;
                // The numeric codes are passed as given to the paddle's OnAction and to
                // DynamicObjects.Action.
                if (type == PrizeType.big_bit) StatObj.OnAction(1);
                if (type == PrizeType.small_bit)
                {
                    game.score += 50;
                    StatObj.OnAction(2);
                }
                if (type == PrizeType.big_ball) World.DynamicObjects.Action(3);
                if (type == PrizeType.gun_ammo) Bit.amo += 5;
                if (type == PrizeType.small_ball)
                {
                    game.score += 50;
                    World.DynamicObjects.Action(4);
                }
                if (type == PrizeType.fire_ball) World.DynamicObjects.Action(1);
                if (type == PrizeType.radiation_ball) World.DynamicObjects.Action(2);
                if (type == PrizeType.new_ball)
                {
                    // The extra ball starts at x - 8, y 526, with start and end of its vector
                    // equal and start_on false.
                    Ball b = new Ball(canvas, game);
                    b.new_ball = true;
                    b.start_on = false;
                    b.SetVector((int)pos.x - 8, 526, (int)pos.x - 8, 526);
                    World.AddDynamicObj(b);
                }
                if (type == PrizeType.glue_bit)
                {
                    Ball.glue_bit = true;
                }
                if (type == PrizeType.plus_life)
                {
                    game.life_count++;
                }
                // Destroyed only on a paddle hit; other collisions leave it in play.
                Destroy();
            }
        }

        public override void OnDestroy()
        {
            prize.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// All four collision callbacks route to the same handler, so the kind of contact does not
        /// change the bonus.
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
    }

}
