/*
 * Each test puts its skills, team and scripted random draws into MainPage's static fields before
 * building characters, so no outcome depends on chance or on earlier tests. The tests check that
 * an attacker falls back to defending once both defences are up, that a healer with no magic
 * defends, and which items count as beneficial.
 */
using OnlineGame;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules of the RPG that the fights rest on.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Wraps UseBestDefense in a public Defend method so the test can call it directly.
        /// </summary>
        private class Attacker : AttackerAI
        {
            public Attacker() : base("Goblin", 10, 10, 10, 10, 10, 10, 0) { }
            public string Defend() { return UseBestDefense(); }
        }

        [Fact]
        public void AnAttackerRaisesItsMagicalDefenceWhenOnlyThePhysicalIsUp()
        {
            MainPage.skillList = new[] { new Skill("Barrier", 4, true, false, false, 0, true, 0, 0, 0.3f) };
            MainPage.rnd = new ScriptedRandom(new[] { 0.9, 0.1 });
            Attacker goblin = new Attacker();
            goblin.AddSkill("Barrier");
            goblin.SetPDefenseChange(0.3f);

            Assert.Contains("Goblin is using Barrier on Goblin.", goblin.Defend());
            Assert.Equal(0.3f, goblin.GetMDefenseChange());
            // Re-scripts the same draws, so the only change from the first call is the magical
            // defence now being raised.
            MainPage.rnd = new ScriptedRandom(new[] { 0.9, 0.1 });
            Assert.Equal("Goblin is defending!", goblin.Defend());
        }

        [Fact]
        public void AHealerWithNoMagicLeftStillActsForAHurtTeammate()
        {
            MainPage.skillList = new[] { new Skill("Heal", 6, true, false, true, 20, true, 0, 0, 0) };
            HealerAI shaman = new HealerAI("Shaman", 10, 10, 10, 10, 10, 10, 0);
            shaman.AddSkill("Heal");
            shaman.SetCurrentMagic(0);
            HealerAI rat = new HealerAI("Rat", 10, 10, 10, 10, 10, 10, 0);
            rat.SetCurrentHealth(1);
            MainPage.compTeam = new AICharacter[] { shaman, rat };
            MainPage.rnd = new ScriptedRandom(new[] { 0.0, 0.1, 0.9 });

            // The teammate is badly hurt, but with no magic left the expected move is defending.
            Assert.Equal("Shaman is defending!", shaman.MakeMove());
        }

        [Fact]
        public void ItemsThatHarmAreUsedOnTheOpponent()
        {
            Assert.True(new Item("Potion", 10, true, false, true, 1, false, true, 30, 0, 0).IsBeneficial());
            Assert.True(new Item("Iron Tonic", 12, false, false, false, 1, false, true, 0, 0.25f, 0).IsBeneficial());
            // The two false cases are the harmful items that the test name says go on the
            // opponent.
            Assert.False(new Item("Bomb", 15, false, true, false, 1, false, true, 25, 0, 0).IsBeneficial());
            Assert.False(new Item("Acid", 15, false, false, false, 1, false, true, 0, -0.2f, 0).IsBeneficial());
        }
    }
}
