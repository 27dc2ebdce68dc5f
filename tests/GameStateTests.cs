// GameState's rules the rounds rest on, run in this process on the example's Main Scene (GameState
// reports to GameUI and the scorecard, and moves the ball between turns): pars and scores, game
// over and the finish, endless and the grow modes, handicaps, turn order, players out and match
// play's lost holes and early end. A stroke at rest is what BallProperties does then: a shot more
// and a recount in single player, the next player's turn in multiplayer. Last, BallProperties'
// stuck reset, which the box physics never needs (it leaves no ball inside a piece).
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("in-process")]
    public class GameStateTests
    {
        /// <summary>Main Scene for a fresh player (random seed), the mode set as the menus leave it.</summary>
        private static void Load(int mode, Action setup = null)
        {
            ProfileRuleTests.FreshStart();
            ModeSettings.Mode = mode;
            setup?.Invoke();
            Engine.SceneBuilders["Main Scene"] = () => MainScene.Build(new Options());
            Engine.LoadFirstScene("Main Scene");
            Engine.Frame();
        }

        private static void LoadMulti(int mode, int players, int length, Action setup = null) => Load(6, () =>
        {
            MultiplayerModeSettings.Mode = mode;
            MultiplayerModeSettings.PlayerCount = players - 2;
            MultiplayerModeSettings.Length = length;
            MultiplayerModeSettings.PlayerNames = new[] { "Al", "Bo", "Cy", "Di" };
            MultiplayerModeSettings.Handicap = new int[4];
            setup?.Invoke();
        });

        /// <summary>An active text by the end of its path.</summary>
        private static string Text(string path) =>
            UnityEngine.Object.FindObjectsOfType<Text>().Single(t => Game.PathOf(t.transform).EndsWith(path)).text;

        private static string[] Texts(string name) =>
            UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();

        private static void Stroke()
        {
            GameState.CurrentShots++;
            GameState.ScoreRecalc();
        }

        [Fact]
        public void SinglePlayerParIsThreeAHoleTheRoundEndsAfterNineOrAtThreeOver()
        {
            Load(1);
            Assert.Equal((1, 3, 1, -2), (GameState.HoleNumber, GameState.Par, GameState.CurrentShots, GameState.Score));
            Assert.Equal("Shots Until Loss: 5", Text("HUD/Left"));
            Stroke();
            GameState.Holed();
            Assert.Equal(new[] { 2 }, GameState.HoleScores);
            Assert.Equal((2, 6, 3, 2, -3), (GameState.HoleNumber, GameState.Par, GameState.CurrentShots, GameState.TotalBeforeCurrent, GameState.Score));
            Assert.Equal(("Hole: 2", "Shot: 1", "Score: -1", "Shots Until Loss: 6"), (Text("HUD/Hole"), Text("HUD/Shot"), Text("HUD/Score"), Text("HUD/Left")));
            Assert.False(ProfileSystem.SinglePlayerProfile.Tutorial);
            for (int hole = 2; hole < 9; hole++) GameState.Holed();
            Assert.True(GameState.Playing);
            GameState.Holed();
            Assert.False(GameState.Playing);
            Assert.Equal(9, GameState.HoleScores.Count);
            // A random seed keeps the best (fewest shots in 9 Hole).
            Assert.Equal(("Round finished!", "Final Score: 10", "Best Score: 10"), (Text("Card/Title"), Text("Card/Final Score"), Text("Card/Best Score")));
            Assert.Equal(1, ProfileSystem.SinglePlayerProfile.RoundsCompleted(StatType.All));

            Load(0);
            GameState.CurrentShots = 5;
            GameState.ScoreRecalc();
            Assert.True(GameState.Playing);
            Assert.Equal("Shots Until Loss: 1", Text("HUD/Left"));
            Stroke();
            Assert.False(GameState.Playing);
            Assert.Equal(new[] { 0 }, GameState.HoleScores);
            Assert.Equal("Game over!", Text("Card/Title"));
            Assert.Equal(1, ProfileSystem.SinglePlayerProfile.HolesCompleted(StatType.All));
        }

        [Fact]
        public void EndlessResumesAtParTwoAndGrowModesCountGrowths()
        {
            Load(2, () =>
            {
                ProfileSystem.SinglePlayerProfile.EndlessHole = 4;
                ProfileSystem.SinglePlayerProfile.EndlessScore = 9;
            });
            var profile = ProfileSystem.SinglePlayerProfile;
            Assert.Equal((5, 10, 10, 0), (GameState.HoleNumber, GameState.Par, GameState.CurrentShots, GameState.Score));
            Assert.NotEqual(0, profile.EndlessSeed);
            GameState.Holed();
            Assert.Equal((5, 10, 5), (profile.EndlessHole, profile.EndlessScore, profile.PersonalBest()));
            Assert.Equal((6, 12, -1), (GameState.HoleNumber, GameState.Par, GameState.Score));
            GameState.CurrentShots = 15;
            GameState.ScoreRecalc();
            Assert.False(GameState.Playing);
            Assert.Equal((0, 0, 0), (profile.EndlessHole, profile.EndlessScore, profile.EndlessSeed));
            Assert.Equal(("Game over!", "Final Score: 5", "Best Score: 5"), (Text("Card/Title"), Text("Card/Final Score"), Text("Card/Best Score")));

            // Timed Grow: growths, not shots; a hole buys 7.5 s and every 15 s the ball grows.
            Load(3);
            Assert.Equal(-6, GameState.Score);
            var timer = GameState.TimerModeTimer;
            Stroke();
            GameState.Holed();
            Assert.Equal((-6, timer + 7.5f), (GameState.Score, GameState.TimerModeTimer));
            Assert.Equal("Grows Until Loss: 9", Text("HUD/Left"));
            GameState.TimerModeTimer = 0.1f;
            Engine.Seconds(0.2f);
            Assert.Equal(-5, GameState.Score);
            Assert.Equal("Grows Until Loss: 8", Text("HUD/Left"));

            Load(4);
            GameState.Holed();
            Assert.Equal(330f, GameState.PowerCap);

            // Hole Grow: the ball grows every second hole.
            Load(5);
            GameState.Holed();
            Assert.Equal(-6, GameState.Score);
            GameState.Holed();
            Assert.Equal(-5, GameState.Score);
        }

        [Fact]
        public void HandicapsSetTheStartTurnsRotateAndStrokePlayEndsAfterItsLength()
        {
            // Three players over 3 holes: Red (profile, handicap 0), Blue (profile, handicap 2), Cy (a guest, 5).
            LoadMulti(0, 3, 2, () =>
            {
                ProfileSystem.MultiPlayerProfiles[1].Handicap = 2;
                ProfileSystem.SetMultiPlayerProfile(2, -1);
                MultiplayerModeSettings.Handicap[2] = 5;
            });
            var red = ProfileSystem.MultiPlayerProfiles[0];
            var blue = ProfileSystem.MultiPlayerProfiles[1];
            // Extra shots are 9 minus the handicap, less the lowest: 5, 3 and 0; scores start at -6 plus those.
            Assert.Equal(new[] { 6, 3, 0 }, GameState.MultiShots);
            Assert.Equal(new[] { -1, -3, -6 }, GameState.MultiScore);
            Assert.Equal(("Red", "Shots Until Loss: 4"), (Text("HUD/Score"), Text("HUD/Left")));

            GameState.MoveToNextPlayer();
            GameState.MoveToNextPlayer();
            Assert.Equal((2, "Cy"), (GameState.MultiPlaying, Text("HUD/Score")));
            // Cy holes in one; the others then pay a point for each shot past that.
            GameState.Holed();
            Assert.Equal((0, 0), (GameState.MultiPlaying, GameState.MultiScore[0]));
            GameState.Holed();
            Assert.Equal((1, -2), (GameState.MultiPlaying, GameState.MultiScore[1]));
            GameState.Holed();
            Assert.Equal(new[] { 2, 2, 1 }, GameState.HoleScores);
            // Hole 2 starts with the second player, hole 3 with the third.
            Assert.Equal((2, 1), (GameState.HoleNumber, GameState.MultiPlaying));
            GameState.Holed();
            GameState.Holed();
            GameState.Holed();
            Assert.Equal((3, 2), (GameState.HoleNumber, GameState.MultiPlaying));
            GameState.Holed();
            GameState.Holed();
            GameState.Holed();
            Assert.False(GameState.Playing);
            Assert.Equal(new[] { 9, 7, 3 }, GameState.MultiShots);
            Assert.Equal("Round finished!", Text("Card/Title"));
            Assert.Equal(new[] { "Winner!" }, Texts("Winner"));
            Assert.Equal((1, 1, 0, 0), (red.RoundsCompleted(StatType.All), blue.RoundsCompleted(StatType.All), red.RoundsWon(StatType.All), blue.RoundsWon(StatType.All)));
        }

        [Fact]
        public void MatchPlayLosesHolesPutsPlayersOutAndEndsEarly()
        {
            // Two even players over 3 holes: scores start at -2; holing first wins the hole.
            LoadMulti(1, 2, 2);
            Assert.Equal(new[] { -2, -2 }, GameState.MultiScore);
            GameState.Holed();
            // Blue's first shot could still tie the hole; the second loses it.
            Assert.Equal((1, -2), (GameState.MultiPlaying, GameState.MultiScore[1]));
            GameState.MoveToNextPlayer();
            Assert.Equal(new[] { -3, -1 }, GameState.MultiScore);
            Assert.Equal((2, 1), (GameState.HoleNumber, GameState.MultiPlaying));
            GameState.MoveToNextPlayer();
            // Red holes in one again and Blue's second shot loses hole 2: two down with one to play,
            // the match ends.
            GameState.Holed();
            Assert.False(GameState.Playing);
            Assert.Equal(new[] { -4, 0 }, GameState.MultiScore);
            Assert.Equal(new[] { "Winner!" }, Texts("Winner"));
            Assert.Equal(1, ProfileSystem.MultiPlayerProfiles[0].RoundsWon(StatType.All));

            // Stroke play: Blue's handicap of 9 leaves Red 9 shots behind; past three over Red is out,
            // and with one player left the round is over.
            LoadMulti(0, 2, 0, () => ProfileSystem.MultiPlayerProfiles[1].Handicap = 9);
            Assert.Equal(new[] { 0, -9 }, GameState.MultiScore);
            GameState.MoveToNextPlayer();
            GameState.Holed();
            GameState.MoveToNextPlayer();
            Assert.Equal((true, 2), (GameState.Playing, GameState.MultiScore[0]));
            GameState.MoveToNextPlayer();
            Assert.True(GameState.HasGameOver[0]);
            Assert.False(GameState.Playing);
            Assert.Equal(new[] { "Winner!" }, Texts("Winner"));

            // Stroke play, three players over 3 holes: Red starts nine shots ahead of the others and
            // is out on hole 1 with 13; the two still in tie on 14 and both win.
            LoadMulti(0, 3, 2, () => ProfileSystem.MultiPlayerProfiles[0].Handicap = 9);
            Assert.Equal(new[] { -9, 0, 0 }, GameState.MultiScore);
            GameState.MoveToNextPlayer();
            GameState.Holed();
            GameState.Holed();
            while (!GameState.HasGameOver[0]) GameState.MoveToNextPlayer();
            for (int hole = 2; hole <= 3; hole++)
            {
                GameState.MoveToNextPlayer();
                GameState.MoveToNextPlayer();
                GameState.Holed();
                GameState.Holed();
            }
            Assert.False(GameState.Playing);
            Assert.Equal(new[] { 13, 14, 14 }, GameState.MultiShots);
            Assert.Equal(new[] { "Winner!", "Winner!" }, Texts("Winner"));

            // Match play, three players over 9 holes: Yellow starts nine shots behind, loses holes 1
            // and 2 and goes out on hole 3, where the two still in share the low and win no point.
            LoadMulti(1, 3, 1, () => ProfileSystem.MultiPlayerProfiles[0].Handicap = ProfileSystem.MultiPlayerProfiles[1].Handicap = 9);
            Assert.Equal(new[] { -9, -9, 0 }, GameState.MultiScore);
            GameState.Holed();
            GameState.Holed();
            GameState.MoveToNextPlayer();
            GameState.Holed();
            GameState.MoveToNextPlayer();
            GameState.Holed();
            Assert.Equal(new[] { -11, -11, 2 }, GameState.MultiScore);
            GameState.MoveToNextPlayer();
            GameState.Holed();
            GameState.Holed();
            Assert.Equal(new[] { -11, -11, 4 }, GameState.MultiScore);
        }

        [Fact]
        public void AStuckBallIsPutBackWhereItWasHitFrom()
        {
            Load(0, () =>
            {
                ModeSettings.SeedType = 1;
                ModeSettings.Seed = 12345;
            });
            Engine.Seconds(1);
            var ball = BallProperties.CurrentBall;
            var start = ball.transform.position;
            Input.mousePosition = new Vector3(640, 360);
            Input.Press("mouse 0");
            Engine.Frame();
            Input.mousePosition = new Vector3(600, 300);
            Input.Release("mouse 0");
            Engine.Seconds(0.3f);
            Assert.False(BallProperties.ReadyForHit);
            // Wedged in the ground and held there, as Unity's solver can leave a ball in a seam.
            var body = ball.GetComponent<Rigidbody2D>();
            body.simulated = false;
            body.velocity = Vector2.zero;
            ball.transform.position = new Vector3(start.x, -4.6f, 0);
            Engine.Seconds(1.6f);
            Assert.True(BallProperties.ReadyForHit);
            Assert.Equal(start, ball.transform.position);
            Assert.True(GameObject.Find("Canvas/Stuck Pop Up").GetComponent<Animation>().IsPlaying("AwardPopUp"));
        }
    }
}
