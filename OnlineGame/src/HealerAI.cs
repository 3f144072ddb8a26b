/*
 * Chooses one combat action per turn for a computer-controlled character that puts healing first.
 * The constructor sets up stats, full health and magic, cleared status flags and cover links, and
 * no known skills, the same way BalancedAI does. MakeMove tries, in order: healing itself when
 * low, healing the weakest low ally, and curing the most hurt poisoned teammate. After that comes
 * a weighted roll that favors healing while any living teammate is under the high-health mark, and
 * otherwise defends, debuffs or attacks. A best-move flag gates each targeted action and can be
 * re-rolled before each fallback.
 */
using System;

namespace OnlineGame
{
    public class HealerAI : AICharacter
    {


       public HealerAI(string name, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn, int currencyIn)
        {
            characterName = name;

            strength = new CharStat(strIn);
            stamina = new CharStat(stmIn);
            agility = new CharStat(aglIn);
            intelligence = new CharStat(intIn);
            faith = new CharStat(fthIn);
            persona = new CharStat(prsIn);

            currencyCarried = currencyIn;

            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            defending = false;
            poisoned = false;

            covering = false;
            coveredBy = null;
            characterCovered = null;

            skillsKnown = new bool[MainPage.maxSkills];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }

            decisionChance = DetermineDecisionChance();
        }

       //healer AI heals low or poisoned teammates; otherwise it defends, debuffs or attacks

        public override string MakeMove()
        {
            string combatEvent = "";

            // Recomputed every turn, then compared with a single roll to decide whether the best
            // move is taken.
            decisionChance = DetermineDecisionChance();
            rndDecision = MainPage.rnd.NextDouble();
            bool useBestMove = false;

            if (rndDecision < decisionChance)
            {
                useBestMove = true;
            }


            int skillIndex = GetCompHealSkill();
            // Self-heal requires low health, a heal skill index of zero or more, and a passed
            // roll.
            if (GetHealthPercent() < lowHealth && skillIndex >= 0 && useBestMove == true)
            {
                //heal self if able and low

                combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, this);
            }

            else
            {
                // Only a false flag is re-rolled; a true flag stays true for the rest of the turn.
                if (useBestMove == false)
                {
                    //decision was made after target determination, need to reanalyze
                    useBestMove = RedetermineUseBestMove();
                }

                //heal low teammates
                AICharacter lowestTarget = null;
                // Picks the living ally, excluding the healer itself, that is below low health and
                // has the fewest current HP; ties keep the earlier team member.
                for (int i = 0; i < MainPage.compTeam.Length; i++)
                {
                    if (MainPage.compTeam[i].GetCurrentHealth() > 0 && MainPage.compTeam[i].Equals(this) == false && MainPage.compTeam[i].GetHealthPercent() < lowHealth)
                    {
                        if (lowestTarget == null)
                        {
                            lowestTarget = MainPage.compTeam[i];
                        }
                        else if (lowestTarget.GetCurrentHealth() > MainPage.compTeam[i].GetCurrentHealth())
                        {
                            lowestTarget = MainPage.compTeam[i];
                        }
                    }
                }

                skillIndex = GetCompHealSkill();

                if (lowestTarget != null && skillIndex >= 0 && useBestMove == true)
                {
                    //heal low target

                    combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, lowestTarget);

                }
                else
                {
                    if (useBestMove == false)
                    {
                        //decision was made after target determination, need to reanalyze
                        useBestMove = RedetermineUseBestMove();
                    }


                    //heal any poison
                    lowestTarget = null;
                    // Unlike the heal scan, this one does not skip the healer or check whether a
                    // member is alive, and it ranks poisoned members by health percent, lowest
                    // first.
                    for (int i = 0; i < MainPage.compTeam.Length; i++)
                    {
                        if (MainPage.compTeam[i].IsPoisoned())
                        {
                            if (lowestTarget == null)
                            {
                                lowestTarget = MainPage.compTeam[i];
                            }
                            else if (lowestTarget.GetHealthPercent() > MainPage.compTeam[i].GetHealthPercent())
                            {
                                lowestTarget = MainPage.compTeam[i];
                            }
                        }
                    }

                    skillIndex = GetCompRemovePoisonSkill();

                    if (lowestTarget != null && skillIndex >= 0 && useBestMove == true)
                    {
                        //cure poisoned target
                        combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, lowestTarget);

                    }
                    else
                    {
                        //defend or attack

                        if (useBestMove == false)
                        {
                            //decision was made after target determination, need to reanalyze
                            useBestMove = RedetermineUseBestMove();
                        }

                        //healer always heals if preferred
                        bool lowTeammate = false;
                        // Set if any living teammate, the healer included, is below the
                        // high-health mark.
                        for (int i = 0; i < MainPage.compTeam.Length; i++)
                        {
                            if (MainPage.compTeam[i].GetCurrentHealth() > 0 && MainPage.compTeam[i].GetHealthPercent() < highHealth)
                            {
                                lowTeammate = true;
                            }
                        }

                        // Without a usable heal skill the healer falls back to the moves below.
                        skillIndex = GetCompHealSkill();
                        if (lowTeammate && useBestMove == true && skillIndex >= 0)
                        {
                            if (skillIndex >= 0)
                            {
                                // With a low teammate the roll splits 50% heal, 30% defend, 10%
                                // plain fight and 10% debuff; for example, a roll of 0.85 falls in
                                // the fight band.
                                double rndValue = MainPage.rnd.NextDouble();

                                if (rndValue < 0.5)
                                {
                                    //heal the lowest HP teammate
                                    lowestTarget = null;
                                    // This heal goes to the living member with the lowest health
                                    // percent, which may be the healer itself.
                                    for (int i = 0; i < MainPage.compTeam.Length; i++)
                                    {
                                        if (MainPage.compTeam[i].GetCurrentHealth() > 0)
                                        {
                                            if (lowestTarget == null)
                                            {
                                                lowestTarget = MainPage.compTeam[i];
                                            }
                                            else if (lowestTarget.GetHealthPercent() > MainPage.compTeam[i].GetHealthPercent())
                                            {
                                                lowestTarget = MainPage.compTeam[i];
                                            }
                                        }
                                    }
                                    combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, lowestTarget);
                                }
                                else if (rndValue < 0.8)
                                {
                                    combatEvent = UseBestDefense();
                                }
                                else if (rndValue < 0.9)
                                {
                                    // The fight command targets MainPage.playerCharacter directly
                                    // rather than choosing a best attack.
                                    combatEvent = MainPage.FightCommand(this, MainPage.playerCharacter);
                                }
                                else
                                {
                                    combatEvent = UseRandomDebuff();
                                }

                            }

                        }
                        else
                        {
                            // Without a low teammate, a heal skill or a passed roll, the split is
                            // 50% defend, 20% debuff and 30% best attack; for example, 0.65 gives
                            // a debuff.
                            double rndValue = MainPage.rnd.NextDouble();

                            if (rndValue < 0.5)
                            {
                                combatEvent = UseBestDefense();
                            }
                            else if (rndValue < 0.7)
                            {
                                combatEvent = UseRandomDebuff();
                            }
                            else
                            {
                                combatEvent = UseBestAttack();
                            }

                        }

                    }


                }

            }
            return combatEvent;
        }
    }
}
