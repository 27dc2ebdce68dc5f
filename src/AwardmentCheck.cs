using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Grants the awards listed in AwardmentTracking from what the game passes in. Each award is
/// granted once per profile and never to a guest (a null profile); a new one is saved on the
/// profile, sent to the social platform and shown in the play scene's award pop-up.
/// </summary>
public static class AwardmentCheck
{
    /// <summary>
    /// Called when a hole ends for a player. shots and shotsBefore are running totals, so the hole
    /// took shots - shotsBefore; e.g. 14 and 11 give 3.
    /// </summary>
    public static void HoledCheck(Profile profile, int shots, int shotsBefore, int holeNumber)
    {
        int holeShots = shots - shotsBefore;

        Award(profile, 0);

        if (holeShots == 1)
        {
            Award(profile, 1);
        }

        if (holeShots == 2)
        {
            Award(profile, 2);
        }

        if (holeShots == 3)
        {
            Award(profile, 3);
        }

        if (holeShots >= 5)
        {
            Award(profile, 4);
        }

        if (holeShots == 1 && holeNumber == 1)
        {
            Award(profile, 5);
        }

        if (holeShots == 1 && holeNumber >= 10)
        {
            Award(profile, 6);
        }

        if (holeNumber == 5 && shots <= 10)
        {
            Award(profile, 7);
        }

        if (holeNumber >= 13)
        {
            Award(profile, 8);
        }

        if (holeNumber >= 25)
        {
            Award(profile, 9);
        }

        if (holeNumber >= 50)
        {
            Award(profile, 10);
        }

        if (holeNumber >= 100)
        {
            Award(profile, 11);
        }
    }

    /// <summary>
    /// Called when a round ends, before a lost hole is added. In single player holeScores holds the
    /// shots of each completed hole and the awards go to the single player profile. In multiplayer
    /// it holds one entry per player for each completed hole, so its count over the number of
    /// players is the holes played, and every player's profile gets the multiplayer awards.
    /// </summary>
    public static void EndGame(List<int> holeScores)
    {
        if (ModeSettings.Multiplayer)
        {
            int players = MultiplayerModeSettings.PlayerCount + 2;
            int holes = holeScores.Count / players;

            for (int i = 0; i < players; i++)
            {
                Profile profile = ProfileSystem.MultiPlayerProfiles[i];

                Award(profile, 25);

                if (players == 4)
                {
                    Award(profile, 26);
                }

                if (holes >= 18)
                {
                    Award(profile, 27);
                }

                if (holes <= 3)
                {
                    Award(profile, 28);
                }
            }

            return;
        }

        Profile singleProfile = ProfileSystem.SinglePlayerProfile;

        Award(singleProfile, 12);

        if (holeScores.Count == 0)
        {
            Award(singleProfile, 13);
        }

        if (holeScores.Count >= 9)
        {
            Award(singleProfile, 14);
        }

        if (holeScores.Count >= 18)
        {
            Award(singleProfile, 15);
        }

        if (holeScores.Count >= 36)
        {
            Award(singleProfile, 16);
        }

        if (holeScores.Count >= 9 && holeScores.All(s => s <= 3))
        {
            Award(singleProfile, 17);
        }

        // Holes outside Endless are par 3, so fewer than three shots a hole on average is under par.
        if (holeScores.Count >= 9 && holeScores.Sum() < 3 * holeScores.Count)
        {
            Award(singleProfile, 18);
        }

        if (holeScores.Count(s => s == 1) >= 2)
        {
            Award(singleProfile, 19);
        }

        for (int i = 1; i < holeScores.Count; i++)
        {
            if (holeScores[i - 1] == 1 && holeScores[i] == 1)
            {
                Award(singleProfile, 20);
            }

            if (holeScores[i - 1] >= 5 && holeScores[i] == 1)
            {
                Award(singleProfile, 23);
            }
        }

        if (holeScores.Count(s => s == 2) >= 5)
        {
            Award(singleProfile, 21);
        }

        if (holeScores.Sum() >= 100)
        {
            Award(singleProfile, 22);
        }

        if (holeScores.Count(s => s == 1) >= 3)
        {
            Award(singleProfile, 24);
        }
    }

    /// <summary>
    /// Called when the scorecard is opened during a round, with the profile of the player whose
    /// turn it is.
    /// </summary>
    public static void ScorecardShow(Profile profile)
    {
        Award(profile, 29);
    }

    private static void Award(Profile profile, int award)
    {
        if (profile == null || profile.Achievements[award])
        {
            return;
        }

        profile.AchievementCompleted(award);
        SocialSystemToggle.SendAward(award);
        GameUI.AwardPopUp(AwardmentTracking.UnlockedName[award], AwardmentTracking.UnlockedDescription[award], AwardmentTracking.UnlockedImage[award]);
    }
}
