/*
 * Shows one element chosen by PrizeType. The constructor picks the matching element from the XAML
 * into child, Show makes it visible, and Update moves it to X, Y on the parent Canvas.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace OnlineGame.Drawing
{
    /// <summary>
    /// Логика взаимодействия для Prize.xaml
    /// </summary>
    public partial class Prize : UserControl
    {
        public FrameworkElement child;
        public int X = -100;
        public int Y = -100;
        public float rotation = 0;

        public Prize(PrizeType type)
        {
            InitializeComponent();
            // The twelve checks are independent and at most one matches. A type outside them
            // leaves child null, and Show or Update would then throw.
            if (type == PrizeType.death)
                child = DEATH;
            if (type == PrizeType.plus_life)
                child = PLUS_LIFE;
            if (type == PrizeType.fire_ball)
                child = FIRE_BALL;
            if (type == PrizeType.gun_ammo)
                child = GUN_AMO;
            if (type == PrizeType.radiation_ball)
                child = NUCLIER_BALL;
            if (type == PrizeType.rocket)
                child = ROCKET;
            if (type == PrizeType.small_bit)
                child = SMALL_BIT;
            if (type == PrizeType.big_bit)
                child = BIG_BIT;
            if (type == PrizeType.new_ball)
                child = NEW_BALL;
            if (type == PrizeType.glue_bit)
                child = GLUE_BIT;
            if (type == PrizeType.big_ball)
                child = BIG_BALL;
            if (type == PrizeType.small_ball)
                child = SMALL_BALL;
        }

        public void Show()
        {
            child.Visibility = System.Windows.Visibility.Visible;
        }

        public void Update()
        {
            // Only the chosen element moves; the other elements keep their XAML positions.
            child.SetValue(Canvas.LeftProperty, (double)X);
            child.SetValue(Canvas.TopProperty, (double)Y);
        }
    }
}
