// Social platforms: each played through the example's scenes with its option, asserting on
// the lines the stand-ins print; then the rules in SocialSystemToggle that route scores and awards
// (the table, leaderboard or stat by mode and award, a guest or a signed-in user, signed in or not,
// the first platform on), run in this process with the example's lists.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Example;
using GameJolt.API;
using GameJolt.API.Objects;
using Kongregate;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests
{
    public class SocialJobTests
    {
        private const string Shot = "mouse down 900 500\nmouse move 950 500\nmouse up 950 500\nwait 4\n";

        /// <summary>Endless from the menu, four short shots: three over par, game over with no hole finished.</summary>
        private static readonly string EndlessGameOver = "click Single Player\nclick Mode/Right\nclick Mode/Right\nclick Play\nframes 2\n" + string.Concat(Enumerable.Repeat(Shot, 4));

        private static string[] Lines(string output, string platform) =>
            output.Split('\n').Where(l => l.StartsWith(platform + ": ")).Select(l => l.Substring(platform.Length + 2).TrimEnd()).ToArray();

        private static string Prefs(string json)
        {
            var path = ExampleRun.NewPrefs();
            File.WriteAllText(path, json);
            return path;
        }

        [Fact]
        public void GameJoltTakesAGuestScoreOnTheModesTableAndUnlocksTheRoundsTrophies()
        {
            // Timed Grow ends when the ball has grown nine times, every 15 s.
            var output = ExampleRun.Play("frames 2\nclick Single Player\nclick Mode/Left\nclick Mode/Left\nclick Mode/Left\nclick Play\nwait 136\nquit\n", null, "--social", "gamejolt");
            Assert.Equal(new[]
            {
                "trophy 212 looked up, locked", "trophy 212 unlocked", "trophy 213 looked up, locked", "trophy 213 unlocked",
                "score 0 (\"0\") to table 103 as guest Guest"
            }, Lines(output, "GameJolt"));
        }

        [Fact]
        public void GooglePlaySignsInFromTheMenuKeepsTheFlagReportsAndOpensBoards()
        {
            // Signed out last time: no sign-in on start; the first button press signs in.
            var prefs = Prefs("{\"ints\":{\"Play Log In\":0},\"floats\":{},\"strings\":{}}");
            var output = ExampleRun.Play("frames 2\nshow\nclick Achievements\nclick Achievements\nclick Leaderboards\n" + EndlessGameOver + "show\nclick Leaderboard\nquit\n", prefs, "--social", "googleplay");
            Assert.True(output.IndexOf("Play In/Leaderboards/Text") < output.IndexOf("Google Play: signed in"));
            Assert.Contains("Scorecard/Card/Buttons/Leaderboard/Text", output);
            Assert.Equal(new[]
            {
                "signed in", "achievements screen opened", "leaderboard screen opened",
                "achievement play.award.12 progress 100", "achievement play.award.13 progress 100", "score 0 to leaderboard play.leaderboard.endless",
                "leaderboard screen opened at play.leaderboard.endless"
            }, Lines(output, "Google Play"));
            Assert.Equal(1, JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("ints").GetProperty("Play Log In").GetInt32());

            Assert.Equal(new[] { "signed in" }, Lines(ExampleRun.Play("frames 2\nquit\n", prefs, "--social", "googleplay"), "Google Play"));
        }

        [Fact]
        public void GameCenterSignsInOnStartReportsAndOpensBoards()
        {
            var output = ExampleRun.Play("frames 2\nshow\nclick Leaderboards\nclick Achievements\n" + EndlessGameOver + "show\nquit\n", null, "--platform", "IPhonePlayer");
            Assert.Contains("Play In/Achievements/Text", output);
            // The scorecard's leaderboard button is Google Play's alone.
            Assert.DoesNotContain("Buttons/Leaderboard/Text", output);
            Assert.Equal(new[]
            {
                "signed in", "leaderboard screen opened", "achievements screen opened",
                "achievement gc.award.12 progress 100", "achievement gc.award.13 progress 100", "score 0 to leaderboard gc.leaderboard.endless"
            }, Lines(output, "Game Center"));
        }

        [Fact]
        public void KartridgeResubmitsBestsAcrossProfilesOnSignInSendsScoresAndShutsDownOnce()
        {
            // Bests of none, 40 and 25: the lowest counts in 18 Hole, the highest in Endless.
            var prefs = Prefs(@"{""ints"":{""Profile 1 Best Score 18 Hole "":40,""Profile 2 Best Score 18 Hole "":25,""Profile 1 Best Score Endless "":40,
                ""Profile 2 Best Score Endless "":25,""Profile 0 Best Score 18 Hole Random Modifier"":30,""Profile 2 Achievement 1"":1},
                ""floats"":{},""strings"":{""Profile 0 Name"":""Player"",""Profile 1 Name"":""Red"",""Profile 2 Name"":""Blue""}}");
            var output = ExampleRun.Play("frames 2\n" + EndlessGameOver + "click Menu\nframes 2\nquit\n", prefs, "--social", "kartridge");
            Assert.Equal(new[]
            {
                "initialised", "signed in",
                "stat Best 18 Hole submitted 25", "stat Best Endless submitted 40", "stat Best 18 Hole Random Modifier submitted 30", "stat Holes in One submitted 1",
                "stat Best Endless submitted 0", "shut down"
            }, Lines(output, "Kartridge"));
        }
    }

    [Collection("in-process")]
    public class SocialRuleTests : IDisposable
    {
        private readonly SocialSystemToggle _toggle;

        public SocialRuleTests()
        {
            ProfileRuleTests.FreshStart();
            _toggle = (SocialSystemToggle)typeof(SocialSystemToggle).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            SocialLists.Fill(_toggle);
            GameJoltAPI.Log.Clear();
            Trophies.Unlocked.Clear();
            KartridgeBindings.Log.Clear();
        }

        public void Dispose()
        {
            foreach (var flag in new[] { "_gameJolt", "_kartridge", "_googlePlay" }) _toggle.Set(flag, false);
            Social.Active = null;
            Application.platform = RuntimePlatform.LinuxPlayer;
            ModeSettings.Mode = 0;
            ModeSettings.DefaultModifiers();
        }

        [Fact]
        public void GameJoltTakesScoresByModeAsUserOrGuestAndUnlocksATrophyOnce()
        {
            // Game Jolt comes first when Kartridge is on too.
            _toggle.Set("_gameJolt", true).Set("_kartridge", true);
            var api = new GameObject("GameJoltAPI").AddComponent<GameJoltAPI>();
            ModeSettings.Mode = 1;
            SocialSystemToggle.SendScore(30);
            ModeSettings.Mode = 2;
            SocialSystemToggle.SendScore(7);
            api.CurrentUser = new User("Ann");
            SocialSystemToggle.SendScore(8);
            SocialSystemToggle.SendAward(1);
            SocialSystemToggle.SendAward(1);

            Assert.Equal(new[]
            {
                "GameJolt: score 30 (\"30\") to table 101 as guest Guest",
                "GameJolt: score 8 (\"8\") to table 102 as Ann",
                "GameJolt: trophy 201 looked up, locked",
                "GameJolt: trophy 201 unlocked",
                "GameJolt: trophy 201 looked up, unlocked"
            }, GameJoltAPI.Log);
            Assert.Empty(KartridgeBindings.Log);
        }

        [Fact]
        public void KartridgeStatsGoByModeAndModifiersAndOnlyAwardsMinusOneAndOneCount()
        {
            _toggle.Set("_kartridge", true);
            KartridgeBindings.KongregateAPI_Initialize(null);
            KartridgeBindings.Log.Clear();
            ModeSettings.Mode = 3;
            SocialSystemToggle.SendScore(4);
            ModeSettings.Mode = 0;
            ModeSettings.RandomModifiers = true;
            SocialSystemToggle.SendScore(50);
            ModeSettings.Mode = 1;
            SocialSystemToggle.SendScore(30);
            ModeSettings.Mode = 0;
            ModeSettings.DefaultModifiers();
            ModeSettings.GravityModifier = 1;
            SocialSystemToggle.SendScore(40);
            foreach (var award in new[] { -1, 1, 5 }) SocialSystemToggle.SendAward(award);
            KartridgeBindings.KongregateAPI_Shutdown();

            Assert.Equal(new[]
            {
                "Kartridge: stat Best Timed Grow submitted 4",
                "Kartridge: stat Best 18 Hole Random Modifier submitted 50",
                "Kartridge: stat Award -1 submitted 1",
                "Kartridge: stat Holes in One submitted 1",
                "Kartridge: shut down"
            }, KartridgeBindings.Log);
        }

        [Fact]
        public void GooglePlayAndGameCenterReportByModeAndAwardOnlyWhenSignedIn()
        {
            _toggle.Set("_googlePlay", true);
            var play = new Local("Google Play");
            Social.Active = play;
            ModeSettings.Mode = 4;
            SocialSystemToggle.SendScore(9);
            SocialSystemToggle.SendAward(7);
            play.localUser.Authenticate(null);
            SocialSystemToggle.SendScore(9);
            SocialSystemToggle.SendAward(7);

            _toggle.Set("_googlePlay", false);
            Application.platform = RuntimePlatform.IPhonePlayer;
            var gameCenter = new Local("Game Center");
            Social.Active = gameCenter;
            gameCenter.localUser.Authenticate(null);
            ModeSettings.Mode = 5;
            SocialSystemToggle.SendScore(60);
            SocialSystemToggle.SendAward(29);

            Assert.Equal(new[]
            {
                "Google Play: signed in",
                "Google Play: score 9 to leaderboard play.leaderboard.power-grow",
                "Google Play: achievement play.award.7 progress 100"
            }, play.Log);
            Assert.Equal(new[]
            {
                "Game Center: signed in",
                "Game Center: score 60 to leaderboard gc.leaderboard.hole-grow",
                "Game Center: achievement gc.award.29 progress 100"
            }, gameCenter.Log);
        }
    }
}
