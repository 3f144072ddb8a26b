/*
 * Picks one combat action per turn for a computer-controlled character that splits its turns
 * between offense and defense. The constructor sets the six stats, fills health and magic to their
 * maximums, clears status flags and cover links, and leaves every skill unknown. MakeMove works
 * down a fixed chain: heal itself when low, then a coin flip between attacking (sometimes
 * debuffing) and a defensive branch. That branch tries, in order, healing a low ally, defending,
 * curing its own poison, covering an ally, healing itself, and finally defending or attacking. The
 * chosen action runs through MainPage helpers or inherited Use methods, and the text they return
 * becomes the turn's combat event.
 */
using System;

namespace OnlineGame
{
    public class BalancedAI : AICharacter
    {
        public BalancedAI(string name, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn, int currencyIn)
        {
            characterName = name;

            strength = new CharStat(strIn);
            stamina = new CharStat(stmIn);
            agility = new CharStat(aglIn);
            intelligence = new CharStat(intIn);
            faith = new CharStat(fthIn);
            persona = new CharStat(prsIn);

            currencyCarried = currencyIn;

            // Max health and magic are computed only after all six stats are assigned, and the
            // current values start at those maximums.
            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            defending = false;
            poisoned = false;

            // Cover links start empty on both sides: this character covers nobody and nobody
            // covers it.
            covering = false;
            coveredBy = null;
            characterCovered = null;

            // Every slot starts false, so a new character knows no skill.
            skillsKnown = new bool[MainPage.maxSkills];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }

            // Set here as well, though MakeMove recomputes it at the start of every turn.
            decisionChance = DetermineDecisionChance();
        }

        //balanced mixes attacking and defending, healing or covering low teammates when it can
        public override string MakeMove()
        {
            string combatEvent = "";

            decisionChance = DetermineDecisionChance();
            // One roll sets the turn's first answer on taking the best move; with a chance of 0.7,
            // a roll of 0.65 sets the flag and 0.75 leaves it false.
            rndDecision = MainPage.rnd.NextDouble();
            bool useBestMove = false;

            if (rndDecision < decisionChance)
            {
                useBestMove = true;
            }

            // A negative index means no usable heal skill. The self-heal therefore needs low
            // health, such a skill and a passed roll all together.
            int skillIndex = GetCompHealSkill();
            if (GetHealthPercent() < lowHealth && skillIndex >= 0 && useBestMove == true)
            {
                //heal self if able and low

                combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, this);

            }
            else
            {
                // A false flag gets another chance before each later fallback; once it is true it
                // is never reset during this turn.
                if (useBestMove == false)
                {
                    //decision was made after target determination, need to reavaluate
                    useBestMove = RedetermineUseBestMove();
                }

                // Half of these turns go to offense, and the 30% debuff roll inside it gives about
                // 15% debuffs and 35% best attacks overall.
                if (MainPage.rnd.NextDouble() < .50)
                {
                    //use attack skill
                    //there is a chance to cause a debuff instead

                    if (MainPage.rnd.NextDouble() < .30)
                    {
                        combatEvent = UseRandomDebuff();
                    }
                    else
                    {
                        combatEvent = UseBestAttack();
                    }

                }
                else
                {
                    //use defensive skill
                    //there is a chance to heal instead

                    skillIndex = GetCompHealSkill();

                    // Finds the living teammate, other than this character, that is below low
                    // health and has the fewest current HP. The strict comparison keeps the
                    // earlier member on ties, so two allies at 20 HP yield the first one.
                    AICharacter lowestTarget = null;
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

                    // The heal-skill index was fetched again just before the scan, and the chosen
                    // ally becomes the target.
                    if (lowestTarget != null && skillIndex >= 0 && useBestMove == true)
                    {
                        //heal low target

                        combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, lowestTarget);

                    }
                    else
                    {
                        if (useBestMove == false)
                        {
                            //decision was made after target determination, need to reavaluate
                            useBestMove = RedetermineUseBestMove();
                        }

                        // When no ally heal is chosen, 60% of these turns defend outright, and the
                        // other 40% work down the remaining options.
                        if (MainPage.rnd.NextDouble() < .60)
                        {
                            //really want to defend anyway
                            combatEvent = UseBestDefense();
                        }
                        else
                        {
                            //use remove poison/cover/heal/attack
                            skillIndex = GetCompRemovePoisonSkill();
                            // Only this character's own poison is considered here, not its
                            // teammates'.
                            if (IsPoisoned() && skillIndex >= 0 && useBestMove == true)
                            {
                                combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, this);

                            }
                            else
                            {
                                if (useBestMove == false)
                                {
                                    //decision was made after target determination, need to reavaluate
                                    useBestMove = RedetermineUseBestMove();
                                }

                                // The ally scan is repeated in full, and absolute current HP
                                // rather than percent picks the target.
                                lowestTarget = null;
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

                                // Cover needs a low ally, a usable Cover skill, and this character
                                // neither covering someone nor being covered already.
                                if (lowestTarget != null && CanUseSkill(GetSkillWithName("Cover")) && IsCovered() == false && IsCovering() == false && useBestMove == true)
                                {
                                    //cover low target

                                    combatEvent = MainPage.UseSkill(MainPage.skillList[GetSkillWithName("Cover")], this, lowestTarget);

                                }
                                else
                                {
                                    if (useBestMove == false)
                                    {
                                        //decision was made after target determination, need to reavaluate
                                        useBestMove = RedetermineUseBestMove();
                                    }

                                    //heal self
                                    skillIndex = GetCompHealSkill();
                                    // This self-heal uses the half-health threshold instead of the
                                    // low-health one checked at the start of the turn.
                                    if (GetHealthPercent() < halfHealth && skillIndex >= 0 && useBestMove == true)
                                    {
                                        //low on health
                                        combatEvent = MainPage.UseSkill(MainPage.skillList[skillIndex], this, this);
                                    }
                                    else
                                    {
                                        // When every option above is passed over, 80% of these
                                        // turns defend and 20% attack.
                                        if (MainPage.rnd.NextDouble() < .80)
                                        {
                                            //really want to defend anyway
                                            combatEvent = UseBestDefense();
                                        }
                                        else
                                        {
                                            combatEvent = UseBestAttack();
                                        }

                                    }

                                }

                            }

                        }

                    }


                }

            }
            return combatEvent;
        }
    }
}
