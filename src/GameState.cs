/*
 * Holds the static state of one golf round and drives it hole by hole. Initialize resets
 * everything, resumes a saved endless run or seeds multiplayer handicaps, then calls
 * AddNewHoleShots to open the first hole. Each new hole or turn adds one shot and recalculates the
 * score. Holed records the hole and either opens the next one or ends the round, while a score
 * above 2 leads to GameOver or, in multiplayer, marks that player out. Multiplayer lists hold one
 * entry per player, PlayerCount + 2 players in all, and MultiPlaying is the index of the player
 * whose turn it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameState
{
	public static bool Playing = false;

	public static int HoleNumber;
	/// <summary>
	/// Running shot total for the whole round, not for one hole; the current hole's count is
	/// CurrentShots minus TotalBeforeCurrent.
	/// </summary>
	public static int CurrentShots;
	/// <summary>
	/// Par also accumulates: 3 per hole, or 2 in mode 2.
	/// </summary>
	public static int Par;
	public static int Score;

	public static DateTime StartDate;

	public static float TimerModeTimer;
	public static float PowerCap;

	/// <summary>
	/// Value of CurrentShots when the current hole began.
	/// </summary>
	public static int TotalBeforeCurrent;

	/// <summary>
	/// Single player stores shots per hole; multiplayer stores one entry per player per hole,
	/// MultiScore in mode 1 and shots otherwise; GameOver appends a 0.
	/// </summary>
	public static List<int> HoleScores = new List<int>();

	public static int MultiPlaying;
	public static List<int> MultiShots = new List<int>();
	public static List<bool> HasGameOver = new List<bool>();

	public static List<int> MultiShotsBeforeCurrent = new List<int>();
	public static List<int> MultiScore = new List<int>();
	/// <summary>
	/// Shot count of the first player to hole the current hole without being out; 0 means no one
	/// has holed yet, since every turn starts with one shot.
	/// </summary>
	private static int _holeLowScore;
	/// <summary>
	/// Per player, whether they are done with the current hole; players who are out are set true
	/// again at each hole end so turns skip them.
	/// </summary>
	private static List<bool> _hasHoled = new List<bool>();
	private static int _gameOverCount;

	public static void Initialize()
	{
		Playing = false;
		if (SocialSystemToggle.AirConsole)
		{
			AirConsoleSettings.ProfileUpdate();
			if (ModeSettings.Multiplayer)
			{
				// PlayerCount is stored as the number of players minus 2; this clamps it between 0
				// and the count of non-null profiles minus 2.
				MultiplayerModeSettings.PlayerCount = Mathf.Max(0, Mathf.Min(MultiplayerModeSettings.PlayerCount, ProfileSystem.MultiPlayerProfiles.Count(p => p != null) - 2));
				if (ProfileSystem.MultiPlayerProfiles.Count(p => p != null) < 2)
				{
					// This only requests the menu scene; the rest of Initialize still runs in this
					// call.
					SceneManager.LoadScene("Menu");
				}
			}
		}

		Playing = true;

		HoleNumber = 0;
		CurrentShots = 0;
		Par = 0;

		MultiPlaying = 0;
		MultiShots = new List<int>();
		HasGameOver = new List<bool>();

		TotalBeforeCurrent = 0;
		HoleScores = new List<int>();
		StartDate = DateTime.Now.Date;
		TimerModeTimer = 15f;
		PowerCap = 300f;

		MultiShotsBeforeCurrent = new List<int>();
		MultiScore = new List<int>();
		_holeLowScore = 0;
		_hasHoled = new List<bool>();

		_gameOverCount = 0;

		if (ModeSettings.Mode == 2)
		{
			HoleNumber = ProfileSystem.SinglePlayerProfile.EndlessHole;
			CurrentShots = ProfileSystem.SinglePlayerProfile.EndlessScore;
			TotalBeforeCurrent = CurrentShots;
			// Endless par grows by 2 per hole. Example: saved hole 4 and 10 shots give Par 8, then
			// AddNewHoleShots moves to hole 5 with Par 10, 11 shots and Score 1.
			Par = HoleNumber * 2;
		}

		// Modes 3 and above start at -6, and ScoreRecalc leaves the value alone there.
		Score = ModeSettings.Mode >= 3 ? -6 : CurrentShots - Par;

		if (ModeSettings.Multiplayer)
		{
			List<int> playerHandicaps = new List<int>();
			for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
			{
				if (ProfileSystem.MultiPlayerProfiles[i] == null)
				{
					playerHandicaps.Add(9 - MultiplayerModeSettings.Handicap[i]);
				}
				else
				{
					playerHandicaps.Add(9 - ProfileSystem.MultiPlayerProfiles[i].Handicap);
				}
			}

			int handicapReduction = playerHandicaps.Min();

			if (MultiplayerModeSettings.Mode == 1 && MultiplayerModeSettings.Length == 2)
			{
				for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
				{
					// In mode 1 at length 2, no player's value may be more than 5 above the
					// lowest.
					if (playerHandicaps[i] > 5 + handicapReduction)
					{
						playerHandicaps[i] = 5 + handicapReduction;
					}
				}
			}

			int handicapGap = playerHandicaps.Max() - playerHandicaps.Min();
			// Example with values 0 and 3: the gap is 3, so mode 0 gives min(-6, -3) = -6, and
			// other modes give min(0, -2 + 2) - 3 = -3.
			int scoreMax = MultiplayerModeSettings.Mode == 0 ? Mathf.Min(-6, -handicapGap) : Mathf.Min(0, -2 + Mathf.CeilToInt(handicapGap * 0.5f)) - handicapGap;

			for (int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
			{
				MultiShots.Add(playerHandicaps[i] - handicapReduction);
				MultiShotsBeforeCurrent.Add(playerHandicaps[i] - handicapReduction);
				// Shots and score are offset by each player's value above the lowest; with values
				// 0 and 3 in mode 0, MultiShots is 0 and 3 and MultiScore is -6 and -3.
				MultiScore.Add(scoreMax + playerHandicaps[i] - handicapReduction);
				_hasHoled.Add(false);
				HasGameOver.Add(false);
			}
		}

		AddNewHoleShots();
	}

	public static void AddNewHoleShots()
	{
		HoleNumber += 1;
		Par += ModeSettings.Mode == 2 ? 2 : 3;
		if(ModeSettings.Multiplayer)
		{
			// The starting player rotates each hole: with 3 players, holes 1, 2, 3 and 4 start
			// with players 0, 1, 2 and 0.
			MultiPlaying = (HoleNumber - 1) % (MultiplayerModeSettings.PlayerCount + 2);

			MultiShots[MultiPlaying] += 1;
			// A player who is out gets no shot; the added shot is taken back and the turn passes
			// on.
			if(HasGameOver[MultiPlaying])
			{
				MultiShots[MultiPlaying] -= 1;
				MoveToNextPlayer();
			}

			MultiRecalc();
		}
		else
		{
			CurrentShots += 1;
			ScoreRecalc();
		}
	}

	public static void ScoreRecalc()
	{
		if(ModeSettings.Mode < 3)
		{
			Score = CurrentShots - Par;
		}

		GameUI.ScoreRecalcUI(CurrentShots, TotalBeforeCurrent, HoleNumber, Score);

		// Example in mode 0 on hole 1: par is 3, so the opening shot gives -2, and the sixth shot
		// makes 3, ending the game.
		if(Score > 2)
		{
			GameOver();
		}
	}

	public static void MultiRecalc()
	{
		// Each recalc while this player's count for the hole is above the hole low adds one to
		// their score.
		if(_holeLowScore != 0 && MultiShots[MultiPlaying] - MultiShotsBeforeCurrent[MultiPlaying] > _holeLowScore)
		{
			// Checks if hole low is set and this player does not have holelow.
			MultiScore[MultiPlaying] += 1;

			if(MultiplayerModeSettings.Mode == 1)
			{
				if(MultiScore[MultiPlaying] > 2)
				{
					HasGameOver[MultiPlaying] = true;
				}

				// In mode 1 the player's turn ends here and counts as holed, whether or not they
				// are now out.
				Holed();
				return;
			}
		}

		Score = MultiScore[MultiPlaying];
		GameUI.MultiRecalcUI(MultiShots, MultiShotsBeforeCurrent, MultiPlaying, HoleNumber, Score);

		if(Score > 2)
		{
			HasGameOver[MultiPlaying] = true;
			Holed();
		}
	}

	public static void Holed()
	{
		if(ModeSettings.Multiplayer)
		{
			MultiHoled();
		}
		else
		{
			// Updates profile.
			ProfileSystem.SinglePlayerProfile.UpdateHolesCompleted(true, CurrentShots - TotalBeforeCurrent);
			AwardmentCheck.HoledCheck(ProfileSystem.SinglePlayerProfile, CurrentShots, TotalBeforeCurrent, HoleNumber);

			HoleScores.Add(CurrentShots - TotalBeforeCurrent);

			// Checks if game should finish.
			if((HoleNumber == 18 && (ModeSettings.Mode == 0 || ModeSettings.Mode == 5)) || (HoleNumber == 9 && ModeSettings.Mode == 1))
			{
				GameFinish();
			}
			else
			{
				// Sets streak to new current score.
				TotalBeforeCurrent = CurrentShots;

				// Per-mode reward for holing: more time in mode 3, a higher power cap in mode 4,
				// and in mode 5 one point every second hole.
				if(ModeSettings.Mode == 3)
				{
					TimerModeTimer += 7.5f;
				}
				else if(ModeSettings.Mode == 4)
				{
					PowerCap += 30f;
				}
				else if(ModeSettings.Mode == 5 && HoleNumber % 2 == 0)
				{
					Score += 1;
				}

				// Checks if endless mode.
				if(ModeSettings.Mode == 2)
				{
					// Updates endless hole number and score.
					ProfileSystem.SinglePlayerProfile.EndlessHole = HoleNumber;
					// Saving the holed hole and the running total lets Initialize resume the run
					// from the next hole.
					ProfileSystem.SinglePlayerProfile.EndlessScore = CurrentShots;
					ProfileSystem.SinglePlayerProfile.SetPersonalBest(HoleNumber);
					SocialSystemToggle.SendScore(HoleNumber);
				}

				// Disables tutorial if active.
				if(ProfileSystem.SinglePlayerProfile.Tutorial)
				{
					ProfileSystem.SinglePlayerProfile.Tutorial = false;
				}

				GameUI.HoledUI();
				AddNewHoleShots();
				HoleCreation.CreateHole();
			}
		}
	}

	private static void MultiHoled()
	{
		_hasHoled[MultiPlaying] = true;
		if(ProfileSystem.MultiPlayerProfiles[MultiPlaying] != null)
		{
			if(ProfileSystem.MultiPlayerProfiles[MultiPlaying].Tutorial)
			{
				ProfileSystem.MultiPlayerProfiles[MultiPlaying].Tutorial = false;
			}

			ProfileSystem.MultiPlayerProfiles[MultiPlaying].UpdateHolesCompleted(true, MultiShots[MultiPlaying] - MultiShotsBeforeCurrent[MultiPlaying]);
		}

		AwardmentCheck.HoledCheck(ProfileSystem.MultiPlayerProfiles[MultiPlaying], MultiShots[MultiPlaying], MultiShotsBeforeCurrent[MultiPlaying], HoleNumber);

		if(_holeLowScore == 0 && !HasGameOver[MultiPlaying])
		{
			// Sets first score as hole low for recalculation.
			_holeLowScore = MultiShots[MultiPlaying] - MultiShotsBeforeCurrent[MultiPlaying];
		}

		if(_hasHoled.Any(b => !b))
		{
			// Moves to next player still playing.
			MoveToNextPlayer();
		}
		else
		{
			int holeLowCount = 0; // Counts for ties that keep a player from getting points in best shots.
			for(int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
			{
				if(_holeLowScore == MultiShots[i] - MultiShotsBeforeCurrent[i] && !HasGameOver[i])
				{
					holeLowCount += 1;
				}
			}

			// Updates scores for ending a hole.
			for(int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
			{
				if(MultiplayerModeSettings.Mode == 1)
				{
					// In mode 1, players tied at the hole low get one point back, unless every
					// player still in tied. Example: with 3 players in and two at the low, each of
					// those two loses 1.
					if(_holeLowScore == MultiShots[i] - MultiShotsBeforeCurrent[i] && !HasGameOver[i] && holeLowCount != MultiplayerModeSettings.PlayerCount + 2 - HasGameOver.Count(b => b))
					{
						MultiScore[i] -= 1;
					}
						
					HoleScores.Add(MultiScore[i]);
				}
				else
				{
					HoleScores.Add(MultiShots[i] - MultiShotsBeforeCurrent[i]);
				}

				// Sets streak to new current score.
				MultiShotsBeforeCurrent[i] = MultiShots[i];

				if(!_hasHoled[i] && ProfileSystem.MultiPlayerProfiles[i] != null)
				{
					ProfileSystem.MultiPlayerProfiles[i].UpdateHolesCompleted(false, MultiShots[i] - MultiShotsBeforeCurrent[i]);
				}

				_hasHoled[i] = false;
				if(HasGameOver[i])
				{
					// Players who are out stay marked as holed so MoveToNextPlayer skips them, and
					// in mode 1 they take one more point each hole.
					_hasHoled[i] = true;
					if(MultiplayerModeSettings.Mode == 1)
					{
						MultiScore[i] += 1;
					}
				}
			}

			_gameOverCount = HasGameOver.Count(b => b);
			// The round ends once at most one player is left in.
			if(_gameOverCount >= MultiplayerModeSettings.PlayerCount + 1)
			{
				GameFinish();
				return;
			}

			_holeLowScore = 0;

			// Length 0, 1 and 2 play 18, 9 and 3 holes.
			if((MultiplayerModeSettings.Length == 0 && HoleNumber == 18) || (MultiplayerModeSettings.Length == 1 && HoleNumber == 9) || (MultiplayerModeSettings.Length == 2 && HoleNumber == 3))
			{
				GameFinish();
			}
			else
			{
				if(MultiplayerModeSettings.Mode == 1 && MultiplayerModeSettings.Length < 3)
				{
					int lowestMultiScore = MultiScore.Min();
					float closestGap = 100f;
					for(int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
					{
						// Finds half the smallest nonzero gap to the lowest score; 100 stays when
						// every player shares the lowest.
						if((MultiScore[i] - lowestMultiScore) * 0.5f < closestGap && MultiScore[i] - lowestMultiScore != 0)
						{
							closestGap = (MultiScore[i] - lowestMultiScore) * 0.5f;
						}
					}

					int maxLength = MultiplayerModeSettings.Length == 0 ? 18 : (MultiplayerModeSettings.Length == 1 ? 9 : 3);
					// Example: at length 2 after hole 1, scores 0, 5 and 8 give a closest gap of
					// 2.5, more than the 2 holes left, so the round ends.
					if(closestGap > maxLength - HoleNumber && !Mathf.Approximately(closestGap, 100.0f))
					{
						// Do not continue if the closest player would not be able to reach the lowest in time.
						GameFinish();
						return;
					}
				}

				GameUI.HoledUI();
				AddNewHoleShots();
				HoleCreation.CreateHole();
			}
		}
	}

	public static void GameOver()
	{
		if(Playing)
		{
			// Clearing Playing first makes any repeat call do nothing.
			Playing = false;
			ProfileSystem.SinglePlayerProfile.UpdateHolesCompleted(false, CurrentShots - TotalBeforeCurrent);
			ProfileSystem.SinglePlayerProfile.UpdateRoundsCompleted();
			AwardmentCheck.EndGame(HoleScores);
			HoleScores.Add(0);

			// Checks if endless mode.
			if(ModeSettings.Mode == 2)
			{
				// Resets endless scores and seed.
				ProfileSystem.SinglePlayerProfile.EndlessScore = 0;
				ProfileSystem.SinglePlayerProfile.EndlessHole = 0;
				ProfileSystem.SinglePlayerProfile.EndlessSeed = 0;
			}

			if(ModeSettings.ModeAndModifier != "No Mode" && ModeSettings.SeedType == 0 && ModeSettings.Mode >= 2 && ModeSettings.Mode != 5)
			{
				// HoleNumber - 1 is the number of holes completed before the failed one; this path
				// covers modes 2, 3 and 4.
				ProfileSystem.SinglePlayerProfile.SetPersonalBest(HoleNumber - 1);
				if(ModeSettings.DefaultCheck())
				{
					SocialSystemToggle.SendScore(HoleNumber - 1);
				}
			}

			GameUI.GameOverUI();
		}
	}

	public static void GameFinish()
	{
		if(Playing)
		{
			Playing = false;
			AwardmentCheck.EndGame(HoleScores);
			
			if(ModeSettings.Multiplayer)
			{
				GameUI.MultiFinishUI();
				// Updates round completion for multiplayer profiles.
				for(int i = 0; i < MultiplayerModeSettings.PlayerCount + 2; i++)
				{
					if(ProfileSystem.MultiPlayerProfiles[i] != null)
					{
						ProfileSystem.MultiPlayerProfiles[i].UpdateRoundsCompleted();
					}
				}
			}
			else
			{
				ProfileSystem.SinglePlayerProfile.UpdateRoundsCompleted();

				if(ModeSettings.ModeAndModifier != "No Mode" && ModeSettings.SeedType == 0)
				{
					if(ModeSettings.Mode < 2 || ModeSettings.Mode == 5)
					{
						ProfileSystem.SinglePlayerProfile.SetPersonalBest(CurrentShots);
						if(ModeSettings.DefaultCheck())
						{
							SocialSystemToggle.SendScore(CurrentShots);
						}
						else if(SocialSystemToggle.Kartridge && ModeSettings.Mode == 0 && ModeSettings.RandomModifiers)
						{
							SocialSystemToggle.SendScore(CurrentShots);
						}
					}
				}

				GameUI.GameFinishUI();
			}
		}
	}

	public static void MoveToNextPlayer()
	{
		MultiPlaying += 1;

		if(MultiPlaying >= MultiplayerModeSettings.PlayerCount + 2)
		{
			MultiPlaying = 0;
		}

		// Checks if player has holed to avoid playing again.
		if(_hasHoled[MultiPlaying])
		{
			// Skips players who are done with this hole; callers must leave at least one player
			// not holed, or this recursion never ends.
			MoveToNextPlayer();
		}
		else
		{
			// Adds one for starting hole.
			MultiShots[MultiPlaying] += 1;
			// MultiRecalc may end this turn at once through Holed, which can call back into
			// MoveToNextPlayer.
			MultiRecalc();

			// Changes ball position, rotation, sticky position/rotation, and size to respective player's.
			BallProperties.NewSize();
			BallProperties.CurrentBall.transform.position = BallProperties.MultiPos[MultiPlaying] + new Vector3(0f, BallProperties.CurrentBall.transform.localScale.y * 0.25f, 0f);
			BallProperties.CurrentBall.transform.eulerAngles = BallProperties.MultiRotation[MultiPlaying];
			BallProperties.StickyPos = BallProperties.MultiStickyPos[MultiPlaying];
			BallProperties.StickyRot = BallProperties.MultiStickyRotation[MultiPlaying];
			BallProperties.NewSize();
		}
	}
}
