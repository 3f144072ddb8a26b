/*
 * Picks one battle action per turn for a computer character that leans toward supporting its team,
 * and returns the battle text of the chosen command or skill. The constructor sets stats, full
 * health and magic, clear status and cover links, and no known skills. MakeMove first considers
 * healing itself. While MainPage.LivingCompCount() is above 1 and the decision check passes, it
 * weighs defense, attacks, debuffs and using the skill named Cover on the weakest low-health ally.
 * Otherwise it cures poison or attacks. decisionChance is raised on each failed check within a
 * turn and reset at the start of the next.
 */
using System;

namespace OnlineGame
{
    /// <summary>
    /// Computer character that favours protecting teammates: healing, covering weak allies and
    /// buffing defenses.
    /// </summary>
    public class DefenderAI : AICharacter
    {
        public DefenderAI(String name, int strIn, int stmIn, int aglIn, int intIn, int fthIn, int prsIn, int currencyIn) : base()
        {
            this.characterName = name;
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
            // Besides the cover flags, the link to a covered character is also cleared, so the
            // character starts covering no one.
            characterCovered = null;

            // Sized to maxSkills rather than skillList.Length, so skill indices must stay below it.
            skillsKnown = new bool[MainPage.maxSkills];
            for (int i = 0; i < skillsKnown.Length; i++)
            {
                skillsKnown[i] = false;
            }

            // Set here so GetDecisionChance has a value before the first move.
            decisionChance = DetermineDecisionChance();
        }

        public override String MakeMove()
        {
            String returnString = "";
            // Recomputed each turn so changes to intelligence take effect.
            decisionChance = DetermineDecisionChance();
            rndDecision = MainPage.rnd.NextDouble();
            // With intelligence 30 the chance is 0.60; a roll of 0.55 passes and 0.72 fails.
            bool useBestMove = rndDecision < decisionChance;

            int bestHeal = GetCompHealSkill();
            // Self-heal needs a health fraction below 0.25, a usable heal skill and a passing
            // roll; missing any one moves on to the team checks.
            if (GetHealthPercent() < lowHealth && bestHeal >= 0 && useBestMove)
            {
                returnString = MainPage.UseSkill(MainPage.skillList[bestHeal], this, this);
            }
            else
            {
                // A failed roll gets one retry at a chance 0.1 higher before the team branch is
                // tested.
                if (!useBestMove)
                    useBestMove = RedetermineUseBestMove();

                // Teammate-support moves are considered only while another computer character is
                // alive.
                if (MainPage.LivingCompCount() > 1 && useBestMove)
                {
                    double roll;
                    // A character already covering never tries Cover again here and is weighted
                    // toward defense instead.
                    if (IsCovering())
                    {
                        roll = MainPage.rnd.NextDouble();
                        // While covering: 20% attack, 10% debuff, 70% defense.
                        if (roll < 0.2)
                            returnString = UseBestAttack();
                        else if (roll < 0.3)
                            returnString = UseRandomDebuff();
                        else
                            returnString = UseBestDefense();
                    }
                    else
                    {
                        if (!useBestMove)
                            useBestMove = RedetermineUseBestMove();

                        AICharacter coverTarget = null;
                        if (useBestMove)
                        {
                            // Keeps the living teammate, other than itself, with the lowest health
                            // fraction at or below 0.25. For example, allies at 0.20 and 0.10 give
                            // the 0.10 one, and ties keep the earlier index because the comparison
                            // is strict.
                            for (int i = 0; i < MainPage.compTeam.Length; i++)
                            {
                                if (MainPage.compTeam[i].GetCurrentHealth() > 0 && MainPage.compTeam[i].GetHealthPercent() <= lowHealth && !MainPage.compTeam[i].Equals(this))
                                {
                                    if (coverTarget == null)
                                    {
                                        coverTarget = MainPage.compTeam[i];
                                    }
                                    else if (coverTarget.GetHealthPercent() > MainPage.compTeam[i].GetHealthPercent())
                                    {
                                        coverTarget = MainPage.compTeam[i];
                                    }
                                }
                            }
                        }

                        // Cover needs a low-health ally and a free character that is neither
                        // covered nor covering.
                        if (coverTarget != null && this.CanUseSkill(GetSkillWithName("Cover")) && !this.IsCovered() && !this.IsCovering())
                        {
                            // The skill index is looked up by name a second time for the skillList
                            // access.
                            returnString = MainPage.UseSkill(MainPage.skillList[GetSkillWithName("Cover")], this, coverTarget);
                        }
                        else
                        {
                            // For example, a roll of 0.45 falls between 0.4 and 0.5 and picks a
                            // debuff.
                            roll = MainPage.rnd.NextDouble();
                            // Otherwise: 40% attack, 10% debuff, 50% defense.
                            if (roll < 0.4)
                                returnString = UseBestAttack();
                            else if (roll < 0.5)
                                returnString = UseRandomDebuff();
                            else
                                returnString = UseBestDefense();
                        }
                    }
                }
                else
                {
                    // Reached by the last computer character alive or after a failed check; a
                    // failed check is retried here, raising decisionChance again within the same
                    // turn.
                    if (!useBestMove)
                        useBestMove = RedetermineUseBestMove();

                    // bestHeal now holds the cure index rather than the heal index.
                    bestHeal = GetCompRemovePoisonSkill();
                    // Cures poison only at half health or below; otherwise 90% attack and 10%
                    // debuff.
                    if (poisoned && bestHeal >= 0 && this.GetHealthPercent() <= halfHealth && useBestMove)
                        returnString = MainPage.UseSkill(MainPage.skillList[bestHeal], this, this);
                    else
                    {
                        // Reached whenever any cure condition fails, including not being poisoned.
                        // UseBestAttack falls back to a basic attack and UseRandomDebuff to
                        // defending, so both choices always produce text.
                        if (MainPage.rnd.NextDouble() < .90)
                            returnString = UseBestAttack();
                        else
                            returnString = UseRandomDebuff();
                    }
                }
            }
            // Every branch above assigns returnString, so the empty starting value is never
            // returned.
            return returnString;
        }
    }
}
