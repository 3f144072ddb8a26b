/*
 * Holds the brick layouts as XML text: one layout shown behind the menu and an array of playable
 * layouts, each a single Level with one Cell of Bricks. Every brick is 48 by 24 and sits on a grid
 * with a 52-pixel column step and a 30-pixel row step, so the 13 columns run from 48 to 672, and
 * the last one ends at 672 + 48 = 720, the cell's width. A cell at posx 40 and 720 wide leaves 40
 * pixels on each side of the 800-wide field. Each cell's height is chosen to fit its last row: the
 * demo's rows at 22 and 52 end at 76, inside its height of 80.
 */
namespace OnlineGame
{
    /// <summary>
    /// The brick layouts that Level.Load reads: a Cell is placed at posx, posy in the 800-wide
    /// field, and each Brick inside it is placed relative to its cell, skin being its lives.
    /// </summary>
    public static class Levels
    {
        // Played behind the menu; the demo ball wears bricks down but never breaks them.
        public static string demo =
            "<Level>" +
            "  <Cell posx=\"40\" posy=\"100\" width=\"720\" height=\"80\">" +
            "    <Brick posx=\"48\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"100\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"152\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"204\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"256\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"308\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"360\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"412\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"464\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"516\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"568\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"620\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"672\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"48\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"100\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"152\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"204\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"256\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"308\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"360\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"412\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"464\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"516\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"568\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"620\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"672\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "  </Cell>" +
            "</Level>";

        /// <summary>
        /// Three layouts, each one row taller than the one before, with the cell height growing by
        /// 30 to match: rows ending at 106, 136 and 166 fit heights of 110, 140 and 170. The third
        /// layout staggers its upper rows, 7 and 6 bricks in turn, before a full bottom row, so it
        /// has 39 bricks, the same as the first layout. Each element is a chain of concatenated
        /// strings, so a new layout needs a comma before it, or it joins the previous layout's
        /// text.
        /// </summary>
        public static string[] level =
        {
            "<Level>" +
            "  <Cell posx=\"40\" posy=\"80\" width=\"720\" height=\"110\">" +
            "    <Brick posx=\"48\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"100\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"152\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"204\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"256\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"308\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"360\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"412\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"464\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"516\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"568\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"620\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"672\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"48\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"100\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"152\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"204\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"256\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"308\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"360\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"412\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"464\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"516\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"568\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"620\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"672\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"48\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"100\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"152\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"204\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"256\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"308\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"360\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"412\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"464\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"516\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"568\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"620\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"672\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "  </Cell>" +
            "</Level>",

            "<Level>" +
            "  <Cell posx=\"40\" posy=\"80\" width=\"720\" height=\"140\">" +
            "    <Brick posx=\"48\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"100\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"152\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"204\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"256\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"308\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"360\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"412\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"464\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"516\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"568\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"620\" posy=\"22\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"672\" posy=\"22\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"48\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"100\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"152\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"204\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"256\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"308\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"360\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"412\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"464\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"516\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"568\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"620\" posy=\"52\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"672\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"48\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"100\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"152\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"204\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"256\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"308\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"360\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"412\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"464\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"516\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"568\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"620\" posy=\"82\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"672\" posy=\"82\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"48\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"100\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"152\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"204\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"256\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"308\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"360\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"412\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"464\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"516\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"568\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"620\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"672\" posy=\"112\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "  </Cell>" +
            "</Level>",

            "<Level>" +
            "  <Cell posx=\"40\" posy=\"80\" width=\"720\" height=\"170\">" +
            "    <Brick posx=\"48\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"152\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"256\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"360\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"464\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"568\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"672\" posy=\"22\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"100\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"204\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"308\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"412\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"516\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"620\" posy=\"52\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"48\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"152\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"256\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"360\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"464\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"568\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"672\" posy=\"82\" width=\"48\" height=\"24\" skin=\"2\" />" +
            "    <Brick posx=\"100\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"204\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"308\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"412\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"516\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"620\" posy=\"112\" width=\"48\" height=\"24\" skin=\"3\" />" +
            "    <Brick posx=\"48\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"100\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"152\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"204\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"256\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"308\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"360\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"412\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"464\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"516\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"568\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"620\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "    <Brick posx=\"672\" posy=\"142\" width=\"48\" height=\"24\" skin=\"1\" />" +
            "  </Cell>" +
            "</Level>"
        };
    }
}
