// The award rules (AwardmentCheck) and the ball's sizes (Ball.NewSize), in this process. Awards
// show in GameUI's pop-up, so a GameUI holding just its pop-up fields stands by, never woken.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("in-process")]
    public class AwardAndBallTests
    {
        private static Text PopUp()
        {
            var holder = new GameObject("GameUI");
            holder.SetActive(false);
            var ui = holder.AddComponent<GameUI>();
            var popUp = new GameObject("Award", typeof(RectTransform));
            var name = new GameObject("Name", typeof(RectTransform)).AddComponent<Text>();
            var animation = popUp.AddComponent<Animation>();
            animation.AddClip(new AnimationClip { length = 4 }, "AwardPopUp");
            ui.Set("_achievementPopUp", popUp).Set("_achievementName", name).Set("_popUp", animation)
                .Set("_achievementDescription", new GameObject("Description", typeof(RectTransform)).AddComponent<Text>())
                .Set("_achievementImage", new GameObject("Image", typeof(RectTransform)).AddComponent<Image>());
            typeof(GameUI).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, ui);
            return name;
        }

        private static int[] Earned(Profile p) => Enumerable.Range(0, 30).Where(i => p.Achievements[i]).ToArray();

        [Fact]
        public void HolesGrantTheirAwardsOncePerProfileAndNoneToAGuest()
        {
            ProfileRuleTests.FreshStart();
            var shown = PopUp();
            var player = ProfileSystem.SinglePlayerProfile;

            AwardmentCheck.HoledCheck(null, 1, 0, 1);
            Assert.Equal("", shown.text);

            AwardmentCheck.HoledCheck(player, 1, 0, 1);
            Assert.Equal(new[] { 0, 1, 5 }, Earned(player));
            Assert.Equal(AwardmentTracking.UnlockedName[5], shown.text);
            Assert.True(PlayerPrefs.GetInt("Profile 0 Achievement 1") == 1);

            shown.text = "";
            AwardmentCheck.HoledCheck(player, 2, 1, 2);
            Assert.Equal("", shown.text);

            AwardmentCheck.HoledCheck(player, 9, 4, 5);
            Assert.Equal(new[] { 0, 1, 4, 5, 7 }, Earned(player));

            AwardmentCheck.ScorecardShow(player);
            Assert.Contains(29, Earned(player));
        }

        [Fact]
        public void RoundsGrantSinglePlayerAndMultiplayerAwards()
        {
            ProfileRuleTests.FreshStart();
            PopUp();
            var player = ProfileSystem.SinglePlayerProfile;
            ModeSettings.Mode = 1;
            AwardmentCheck.EndGame(new List<int> { 2, 1, 1, 3, 2, 2, 2, 2, 1 });
            Assert.Equal(new[] { 12, 14, 17, 18, 19, 20, 21, 24 }, Earned(player));

            ModeSettings.Mode = 6;
            MultiplayerModeSettings.PlayerCount = 0;
            ProfileSystem.SetMultiPlayerProfile(1, -1);
            AwardmentCheck.EndGame(new List<int> { 3, 3, 2, 4 });
            Assert.Equal(new[] { 25, 28 }, Earned(ProfileSystem.MultiPlayerProfiles[0]));
            Assert.Empty(Earned(ProfileSystem.Profiles[2]));
            ModeSettings.Mode = 0;
        }

        [Fact]
        public void BallGrowsOneSizePerPointUnlessInvertedOrNoGrow()
        {
            ProfileRuleTests.FreshStart();
            var go = new GameObject("Ball");
            go.AddComponent<Rigidbody2D>();
            var ball = go.AddComponent<Ball>();
            float SizeAt(int score)
            {
                GameState.Score = score;
                ball.NewSize();
                return go.transform.localScale.x;
            }

            Assert.Equal(0.5f, SizeAt(-6));
            Assert.Equal(0.625f, SizeAt(-5));
            Assert.Equal(1.625f, SizeAt(3));
            Assert.Equal(0.5f, SizeAt(-9));

            ModeSettings.InverseSizing = true;
            Assert.Equal(1.5f, SizeAt(-6));
            Assert.Equal(0.5f, SizeAt(2));

            ModeSettings.BallModifiers[(int)BallModifier.No_Grow] = true;
            Assert.Equal(0.5f, SizeAt(0));
            ModeSettings.DefaultModifiers();
        }
    }
}
