/*
 * Wraps one character attribute and clamps it into the range 1 to 100 when constructed; the public
 * stat field itself accepts any value afterwards.
 */
namespace OnlineGame
{
    public struct CharStat
    {
        public const int MIN_VALUE = 1;
        public const int MAX_VALUE = 100;

        public int stat;

        public CharStat(int statIn)
        {
            if (statIn < MIN_VALUE)
                statIn = MIN_VALUE;
            else if (statIn > MAX_VALUE)
                statIn = MAX_VALUE;
            stat = statIn;
        }
    }
}
