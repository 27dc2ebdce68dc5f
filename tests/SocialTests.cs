// J14, social platforms: the rules in SocialSystemToggle that route scores and awards (the table,
// leaderboard or stat by mode and award, a guest or a signed-in user, signed in or not, the first
// platform on), run in this process with the example's lists.
using System;
using System.Reflection;
using Example;
using GameJolt.API;
using GameJolt.API.Objects;
using Kongregate;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

namespace Tests
{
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
