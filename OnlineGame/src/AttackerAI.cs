/*
 * Picks one battle action per turn for a computer character that leans toward attacking the
 * player, and returns the battle text of the command or skill it runs. The constructor sets the
 * six stats, fills health and magic to their maxima, clears the status flags and starts with every
 * skillsKnown entry false. MakeMove rolls once against a chance based on intelligence, then tries
 * in order: self-heal, best attack skill, basic attack, poison cure or heal, and defense. Each
 * time the roll has failed, it is retried before the next step with a chance 0.1 higher.
 */
using System;

namespace OnlineGame
{
    /// <summary>
    /// Computer character that favours attacking the player, healing only when low and buffing only
    /// at low health.
    /// </summary>
    public class AttackerAI : AICharacter
    {
        public AttackerAI(String name, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn, int currencyIn) : base()
        {
            this.characterName = name;
            strength = new CharStat(strIn);
            stamina = new CharStat(stmIn);
            agility = new CharStat(aglIn);
            intelligence = new CharStat(intIn);
            faith = new CharStat(fthIn);
            persona = new CharStat(prsIn);
            currencyCarried = currencyIn;

            // Health and magic maxima are computed only after all six stats are assigned, and
            // current values start at those maxima.
            maxHealth = DetermineMaxHealth();
            currentHealth = maxHealth;
            maxMagic = DetermineMaxMagic();
            currentMagic = maxMagic;

            defending = false;
            poisoned = false;
            covering = false;
            coveredBy = null;

            // The array length comes from MainPage.maxSkills, so every skill index checked against
            // it must stay below that size.
            skillsKnown = new bool[MainPage.maxSkills];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }

            // Setting it here lets GetDecisionChance return a value before the first move.
            decisionChance = DetermineDecisionChance();

        }

        public override String MakeMove()
        {
            String returnString = "";
            // Resetting at the start of each turn discards the 0.1 raises that
            // RedetermineUseBestMove added during the previous turn.
            decisionChance = DetermineDecisionChance();
            rndDecision = MainPage.rnd.NextDouble();
            // With intelligence 59 the chance is 0.70, so a roll of 0.62 passes and 0.81 fails.
            bool useBestMove = rndDecision < decisionChance;

            int bestHeal = GetCompHealSkill();
            // All three must hold to heal: health fraction below 0.25, a usable heal skill and a
            // passing roll. For example, 20 of 100 health is 0.2 and heals if the roll passes.
            if (GetHealthPercent() < lowHealth && bestHeal >= 0 && useBestMove)
            {
                returnString = MainPage.UseSkill(MainPage.skillList[bestHeal], this, this);
            }
            else
            {
                // A failed roll is retried at a chance 0.1 higher; a passed roll skips the retry
                // and leaves decisionChance unchanged.
                if (!useBestMove)
                    useBestMove = RedetermineUseBestMove();

                int bestAttack = GetCompAttackSkill();
                // The best attack skill is used only when the best-move check passes; otherwise
                // the choice falls to health.
                if (bestAttack >= 0 && useBestMove)
                    returnString = MainPage.UseSkill(MainPage.skillList[bestAttack], this, MainPage.playerCharacter);
                else
                {
                    // The health test below ignores this result; it only matters in the poisoned
                    // branch.
                    if (!useBestMove)
                        useBestMove = RedetermineUseBestMove();

                    // At half health or more it always uses a basic attack here.
                    if (GetHealthPercent() >= halfHealth)
                    {
                        returnString = MainPage.FightCommand(this, MainPage.playerCharacter);
                    }
                    else
                    {
                        // Only reached below half health, so curing poison is weighed only when
                        // the character is already hurt.
                        if (IsPoisoned())
                        {
                            if (!useBestMove)
                                useBestMove = RedetermineUseBestMove();

                            // bestHeal is reused to hold the cure index instead of the heal index.
                            bestHeal = GetCompRemovePoisonSkill();
                            if (bestHeal >= 0 && useBestMove)
                                returnString = MainPage.UseSkill(MainPage.skillList[bestHeal], this, this);
                            else
                            {
                                // When no cure is used, 40% heal if one exists, otherwise a basic
                                // attack.
                                double highLowRolls = MainPage.rnd.NextDouble();
                                // The heal index is searched again because bestHeal was
                                // overwritten with the cure index above.
                                bestHeal = GetCompHealSkill();
                                if (highLowRolls < .4 && bestHeal >= 0)
                                    returnString = MainPage.UseSkill(MainPage.skillList[bestHeal], this, this);
                                else
                                    returnString = MainPage.FightCommand(this, MainPage.playerCharacter);
                            }
                        }
                        else
                        {
                            // A separate roll from the decision roll; for example, 0.35 defends
                            // and 0.55 attacks.
                            double defenseRoll = MainPage.rnd.NextDouble();
                            // Unpoisoned and below half health: 40% defense, 60% basic attack.
                            if (defenseRoll < 0.4)
                                returnString = UseBestDefense();
                            else
                                returnString = MainPage.FightCommand(this, MainPage.playerCharacter); 
                        }
                    }
                }
            }
            // Every branch above assigns returnString, so the empty starting value is never
            // returned.
            return returnString;
        }
    }
}
