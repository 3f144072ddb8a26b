/*
 * Provides the shared decision-making tools for computer-controlled characters; subclasses
 * implement MakeMove and build their turn from the protected helpers here. The GetComp* scanners
 * walk the shared MainPage.skillList and consider only skills this character can use (CanUseSkill:
 * known and affordable). Each returns the index of the best match or -1. The Use* helpers turn
 * those indices into actions through MainPage.UseSkill, FightCommand or DefendCommand, and fall
 * back to defending or a plain attack when no skill qualifies. DetermineLevel derives level from
 * stats and known skills. All rolls come from the shared MainPage.rnd.
 */
using System;

namespace OnlineGame
{
    public abstract class AICharacter : GameCharacter
    {
        /// <summary>
        /// Health thresholds expressed as fractions of 1, the same scale that GetHealthPercent
        /// returns.
        /// </summary>
        protected const float lowHealth = 0.25f;
        protected const float halfHealth = 0.5f;
        protected const float highHealth = 0.75f;

        /// <summary>
        /// decisionChance is the probability of playing the current best move; it is compared
        /// against rndDecision, a roll from MainPage.rnd.NextDouble in the range [0, 1).
        /// </summary>
        protected double decisionChance, rndDecision;
        protected int currencyCarried;

        /// <summary>
        /// Each subclass chooses and performs its action for the turn and returns the resulting
        /// text; the helpers below return the string produced by MainPage.UseSkill, FightCommand or
        /// DefendCommand.
        /// </summary>
        public abstract String MakeMove();

        public int GetCurrencyCarried() { return this.currencyCarried; }

        /// <summary>
        /// Recomputes level from scratch. The six stats are summed, each known skill adds 7 if
        /// beneficial and 15 otherwise, and the total is integer-divided by 30. Example: stats
        /// totalling 180 plus one beneficial and one other known skill give 202, so level 6.
        /// skillsKnown[i] pairs with MainPage.skillList[i], so only slots for known skills are
        /// looked up. Max health and magic are not recomputed here.
        /// </summary>
        public void DetermineLevel()
        {
            int levelPoints = 0;

            levelPoints += this.strength.stat + this.stamina.stat + this.agility.stat + this.intelligence.stat;
            levelPoints += this.faith.stat + this.persona.stat;

            for (int i = 0; i < this.skillsKnown.Length; i++)
            {
                if (this.skillsKnown[i])
                {
                    if (MainPage.skillList[i].IsBeneficial())
                        levelPoints += 7;
                    else
                        levelPoints += 15;
                }
            }

            int newLevel = (levelPoints / 30);
            this.level = newLevel;
        }

        //sets the chance to determine if the character does their current highest value move
        protected double DetermineDecisionChance()
        {
            // intelligence.stat / 10 is integer division, so intelligence counts only in whole
            // steps of 10. Example: 47 gives 4 steps and 0.45 + 4 × 0.05 = 0.65; a stat of 100
            // gives the top value 0.95, and 1 to 9 give 0.45.
            double chance = .45 + ((this.intelligence.stat / 10) * .05);
            return chance;
        }

        //returns the chance value the character determined for their decision of Do their best move
        public double GetDecisionChance() { return this.decisionChance; }

        //increases the decision chance and sets new value for decision chance, only used when one decision will lead to an inaccurate play
        protected bool RedetermineUseBestMove() 
        {
            // The increase stays in the field, so repeated calls keep adding 0.1; from 1.0 upward
            // every roll passes. Example: 0.6 becomes 0.7, and a new roll of 0.65 then returns
            // true.
            this.decisionChance += .1;
            this.rndDecision = MainPage.rnd.NextDouble();

            bool retVal = rndDecision < this.decisionChance;
            return retVal; 
        }

        //Gets the skill with the highest magnitude of Healing effect, if no healing skill is found, returns -1;
        protected int GetCompHealSkill()
        {
            // A candidate must be non-null, healing and usable. Because the comparison is a strict
            // > against a start of 0, values of 0 or less are never picked and ties keep the
            // lowest index.
            int bestHealSkill = -1;
            int bestHealNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].IsHealing() && CanUseSkill(i))
                    {
                        if (MainPage.skillList[i].GetNumValue() > bestHealNum)
                        {
                            bestHealSkill = i;
                            bestHealNum = MainPage.skillList[i].GetNumValue();
                        }
                    }
                }
            }
            return bestHealSkill;
        }

        /// <summary>
        /// Same scan as GetCompHealSkill but for damaging skills: returns the usable one with the
        /// largest GetNumValue above 0, the lowest index on ties, or -1 when there is none.
        /// </summary>
        protected int GetCompAttackSkill()
        {
            int bestAttackSkill = -1;
            int bestAttackNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].isDamaging() && CanUseSkill(i))
                    {
                        if (MainPage.skillList[i].GetNumValue() > bestAttackNum)
                        {
                            bestAttackSkill = i;
                            bestAttackNum = MainPage.skillList[i].GetNumValue();
                        }
                    }
                }
            }
            return bestAttackSkill;
        }

        /// <summary>
        /// Returns the usable skill with the largest positive physical defense change, or -1. A
        /// change of 0 or less never qualifies, and ties keep the lowest index.
        /// </summary>
        protected int GetCompPDefenseUpSkill()
        {
            int bestPDefUp = -1;
            float bestNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetPDefenseChange() > bestNum && CanUseSkill(i))
                    {
                        bestPDefUp = i;
                        bestNum = MainPage.skillList[i].GetPDefenseChange();
                    }
                }
            }
            return bestPDefUp;
        }

        /// <summary>
        /// Mirror of GetCompPDefenseUpSkill: picks the most negative physical defense change, for
        /// example -0.2 over -0.1, or returns -1 when no usable skill lowers it.
        /// </summary>
        protected int GetCompPDefenseDownSkill()
        {
            int bestPDefDown = -1;
            float bestNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetPDefenseChange() < bestNum && CanUseSkill(i))
                    {
                        bestPDefDown = i;
                        bestNum = MainPage.skillList[i].GetPDefenseChange();
                    }
                }
            }
            return bestPDefDown;
        }

        /// <summary>
        /// Same as GetCompPDefenseUpSkill, but it compares the magical defense change.
        /// </summary>
        protected int GetCompMDefenseUpSkill()
        {
            int bestMDefUp = -1;
            float bestNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetMDefenseChange() > bestNum && CanUseSkill(i))
                    {
                        bestMDefUp = i;
                        bestNum = MainPage.skillList[i].GetMDefenseChange();
                    }
                }
            }
            return bestMDefUp;
        }

        /// <summary>
        /// Picks the usable skill with the most negative magical defense change, or returns -1.
        /// </summary>
        protected int GetCompMDefenseDownSkill()
        {
            int bestMDefDown = -1;
            float bestNum = 0;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetMDefenseChange() < bestNum && CanUseSkill(i))
                    {
                        bestMDefDown = i;
                        bestNum = MainPage.skillList[i].GetMDefenseChange();
                    }
                }
            }
            return bestMDefDown;
        }

        //ignores skill that remove poison when searching
        protected int GetCompPoisonSkill()
        {
            int bestPoison = -1;
            // Chooses by lowest cost rather than by strength. Because the start value is 100, a
            // skill costing 100 or more is never returned, and equal costs keep the lower index.
            int leastCost = 100;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    // A positive poison effect marks a skill that inflicts poison; negative
                    // effects are handled by GetCompRemovePoisonSkill.
                    if (MainPage.skillList[i].GetPoisonEffect() > 0 && CanUseSkill(i))
                    {
                        if (MainPage.skillList[i].GetSkillCost() < leastCost)
                        {
                            bestPoison = i;
                            leastCost = MainPage.skillList[i].GetSkillCost();
                        }
                    }
                }
            }
            return bestPoison;
        }

        /// <summary>
        /// Returns the cheapest usable skill with a negative poison effect, under the same cost cap
        /// of 100 as GetCompPoisonSkill, or -1.
        /// </summary>
        protected int GetCompRemovePoisonSkill()
        {
            int bestPoison = -1;
            int leastCost = 100;

            for (int i = 0; i < MainPage.skillList.Length; i++)
            {
                if (MainPage.skillList[i] != null)
                {
                    if (MainPage.skillList[i].GetPoisonEffect() < 0 && CanUseSkill(i))
                    {
                        if (MainPage.skillList[i].GetSkillCost() < leastCost)
                        {
                            bestPoison = i;
                            leastCost = MainPage.skillList[i].GetSkillCost();
                        }
                    }
                }
            }
            return bestPoison;
        }

        /// <summary>
        /// Gives each available kind of debuff (physical defense down, magical defense down,
        /// poison) an equal chance regardless of strength and aims it at MainPage.playerCharacter.
        /// With none available, the character defends instead.
        /// </summary>
        protected String UseRandomDebuff()
        {
            String retString = "";

            // This first pass only records which kinds exist; the scanners are called again below
            // to fill the array, so each runs twice per call.
            int numChoices = 0;
            bool usePDef = false, useMDef = false, usePoison = false;
            if (GetCompPDefenseDownSkill() >= 0)
            {
                numChoices++;
                usePDef = true;
            }
            if (GetCompMDefenseDownSkill() >= 0)
            {
                numChoices++;
                useMDef = true;
            }
            if (GetCompPoisonSkill() >= 0)
            {
                numChoices++;
                usePoison = true;
            }

            if (numChoices > 0)
            {
                // choices is packed in the fixed order PDef, MDef, Poison, with no gaps. Example:
                // if only PDef and Poison are available, it holds [pdefIndex, poisonIndex], and
                // rnd.Next(2) returns 0 or 1 to pick between them.
                int[] choices = new int[numChoices];
                int choiceIndex = 0;

                if (usePDef)
                {
                    choices[choiceIndex] = GetCompPDefenseDownSkill();
                    choiceIndex++;
                }
                if (useMDef)
                {
                    choices[choiceIndex] = GetCompMDefenseDownSkill();
                    choiceIndex++;
                }
                if (usePoison)
                {
                    choices[choiceIndex] = GetCompPoisonSkill();
                    choiceIndex++;
                }

                int rndChoice = MainPage.rnd.Next(numChoices);
                retString = MainPage.UseSkill(MainPage.skillList[choices[rndChoice]], this, MainPage.playerCharacter);

            }
            else
            {
                retString = MainPage.DefendCommand(this);
            }

            return retString;
        }

        //uses their best attack skill if they have one, otherwise, they'll attack the player with a basic attack
        protected String UseBestAttack()
        {
            String retString = "";

            // The attack always targets MainPage.playerCharacter. A -1, for example when every
            // damaging skill costs more than current magic, falls back to FightCommand.
            int bestAttack = GetCompAttackSkill();
            if (bestAttack >= 0)
            {
                retString = MainPage.UseSkill(MainPage.skillList[bestAttack], this, MainPage.playerCharacter);
            }
            else
            {
                retString = MainPage.FightCommand(this, MainPage.playerCharacter);
            }
            return retString;
        }

        /*this method picks a physical or magical defense-raising skill and casts it on itself,
        //on the weakest eligible team member or on the character it covers, depending on a roll;
        //if no skill or target is available, it will just defend
        */
        protected String UseBestDefense()
        {
            String retString = "";
            int bestDef = -1;
            GameCharacter toCast = null;
            bool targetChosen;

            double roll;
            // A fair coin picks physical defense (this branch) or magical defense. The other kind
            // is not tried if the chosen one has no usable skill; the character defends instead.
            if (MainPage.rnd.NextDouble() < 0.5)
            {
                bestDef = GetCompPDefenseUpSkill();
                targetChosen = false;
                if (bestDef >= 0)
                {
                    roll = MainPage.rnd.NextDouble();
                    // AttackerAI instances only ever buff themselves. They do so on a 40% roll,
                    // and only when their own physical defense change is not already positive;
                    // otherwise they defend.
                    if (this is AttackerAI)
                    {
                        if ((roll < 0.4) && pDefenseChange <= 0)
                            retString = MainPage.UseSkill(MainPage.skillList[bestDef], this, this);
                        else
                            retString = MainPage.DefendCommand(this);
                    }
                    else
                    {
                        // One roll is checked against rising thresholds in order: self below 0.4,
                        // a teammate below 0.65, then the covered character below 0.8. A later
                        // tier is tried only if no target has been chosen yet. Example: a roll of
                        // 0.3 with an own change of 0.2 skips self and falls to the teammate
                        // search, because 0.3 is also below 0.65.
                        if (roll < 0.4 && pDefenseChange <= 0)
                        {
                            toCast = this;
                            targetChosen = true;
                        }
                        if (roll < 0.65 && !targetChosen)
                        {
                            for (int i = 0; i < MainPage.compTeam.Length; i++)
                            {
                                // An eligible teammate is any other compTeam member that is not
                                // being covered and has no positive physical defense change. Among
                                // them, the lowest current health wins; the strict comparison
                                // below keeps the first one found on ties.
                                if (MainPage.compTeam[i] != this && !MainPage.compTeam[i].IsCovered() && MainPage.compTeam[i].GetPDefenseChange() <= 0)
                                {
                                    if (toCast == null)
                                    {
                                        toCast = MainPage.compTeam[i];
                                        targetChosen = true;
                                    }
                                    else
                                    {
                                        if (toCast.GetCurrentHealth() > MainPage.compTeam[i].GetCurrentHealth())
                                        {
                                            toCast = MainPage.compTeam[i];
                                            targetChosen = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Reached when no earlier tier chose a target and the roll is below 0.8.
                        // It targets the character this one covers, but only if that character's
                        // physical defense change is not positive.
                        if (roll < 0.8 && !targetChosen)
                        {
                            if (this.IsCoveringCharacter())
                            {
                                if (GetCharacterCovered().GetPDefenseChange() <= 0)
                                {
                                    toCast = GetCharacterCovered();
                                    targetChosen = true;
                                }
                            }
                        }

                        // For non-AttackerAI characters, a roll of 0.8 or more always ends here,
                        // as does any roll whose tiers found no eligible target.
                        if (!targetChosen)
                        {
                            retString = MainPage.DefendCommand(this);
                        }
                        else
                        {
                            retString = MainPage.UseSkill(MainPage.skillList[bestDef], this, toCast);
                        }
                    }
                }
                else
                {
                    retString = MainPage.DefendCommand(this);
                }
            }
            else
            {
                // Magical branch: same structure, with thresholds of 0.5 for self and 0.9 for a
                // teammate, and no tier for the covered character.
                bestDef = GetCompMDefenseUpSkill();
                targetChosen = false;
                if (bestDef >= 0)
                {
                    roll = MainPage.rnd.NextDouble();
                    if (this is AttackerAI)
                    {
                        if ((roll < 0.5) && mDefenseChange <= 0)
                            retString = MainPage.UseSkill(MainPage.skillList[bestDef], this, this);
                        else
                            retString = MainPage.DefendCommand(this);
                    }
                    else
                    {
                        if (roll < 0.5 && mDefenseChange <= 0)
                        {
                            toCast = this;
                            targetChosen = true;
                        }
                        if (roll < 0.9 && !targetChosen)
                        {
                            for (int i = 0; i < MainPage.compTeam.Length; i++)
                            {
                                // Unlike the physical search, covered teammates are eligible here;
                                // the lowest current health still wins.
                                if (MainPage.compTeam[i] != this && MainPage.compTeam[i].GetMDefenseChange() <= 0)
                                {
                                    if (toCast == null)
                                    {
                                        toCast = MainPage.compTeam[i];
                                        targetChosen = true;
                                    }
                                    else
                                    {
                                        if (toCast.GetCurrentHealth() > MainPage.compTeam[i].GetCurrentHealth())
                                        {
                                            toCast = MainPage.compTeam[i];
                                            targetChosen = true;
                                        }
                                    }
                                }
                            }
                        }
                        // A roll of 0.9 or more always ends here.
                        if (!targetChosen)
                        {
                            retString = MainPage.DefendCommand(this);
                        }
                        else
                        {
                            retString = MainPage.UseSkill(MainPage.skillList[bestDef], this, toCast);
                        }
                    }
                }
                else
                {
                    retString = MainPage.DefendCommand(this);
                }
            }

            return retString;
        }

    }
}
