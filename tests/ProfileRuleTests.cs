// The rules the profile jobs rest on, run in this process with PlayerPrefs in memory: mode and
// modifier names, the counters and personal bests a profile keeps, and ProfileSystem's first run,
// migration of older saved progress, selection and deletion.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    [CollectionDefinition("in-process", DisableParallelization = true)]
    public class InProcess { }

    [Collection("in-process")]
    public class ProfileRuleTests
    {
        /// <summary>A first run: no saved data, default modes, the scene's SocialSystemToggle (no platform) awake.</summary>
        internal static void FreshStart()
        {
            PlayerPrefs.FilePath = null;
            PlayerPrefs.DeleteAll();
            if (Object.FindObjectOfType<SocialSystemToggle>() == null) new GameObject("Social").AddComponent<SocialSystemToggle>();
            ModeSettings.Mode = 0;
            ModeSettings.SeedType = 0;
            ModeSettings.DefaultModifiers();
            ProfileSystem.LoadProfileData();
        }

        [Fact]
        public void ModeAndModifierNamesFollowTheSettings()
        {
            FreshStart();
            Assert.True(ModeSettings.DefaultCheck());
            Assert.Equal("18 Hole ", ModeSettings.ModeAndModifier);

            ModeSettings.Mode = 1;
            ModeSettings.InverseSizing = true;
            ModeSettings.BallShapeModifier = (int)BallShape.Egg;
            ModeSettings.GravityModifier = (int)Gravity.Mars;
            ModeSettings.CourseModifiers[2] = false;
            ModeSettings.CourseModifiers[3] = true;
            ModeSettings.BallModifiers[(int)BallModifier.No_Grow] = true;
            Assert.False(ModeSettings.DefaultCheck());
            Assert.Equal("9 Hole Inverted Ball Size, Egg Ball, Mars Gravity, Flat Lands, Hilly, Portal Walls, No Grow", ModeSettings.ModeAndModifier);

            ModeSettings.RandomModifiers = true;
            Assert.Equal("Inverted Ball Size, Random Modifier", ModeSettings.ModifierName);
            ModeSettings.SeedType = 2;
            Assert.Equal("9 Hole Daily Seed", ModeSettings.ModeAndSeed);

            ModeSettings.DefaultModifiers();
            Assert.True(ModeSettings.DefaultCheck());
        }

        [Fact]
        public void CountersAddUpPerModeAndInTotal()
        {
            FreshStart();
            var profile = ProfileSystem.SinglePlayerProfile;
            ModeSettings.Mode = 1;
            profile.UpdateShotsTaken();
            profile.UpdateShotsTaken();
            profile.UpdateHolesCompleted(true, 1);
            profile.UpdateHolesCompleted(false, 1);
            profile.UpdateHolesCompleted(true, 3);
            ModeSettings.Mode = 0;
            profile.UpdateShotsTaken();

            Assert.Equal(1, profile.ShotsTaken(StatType.Mode));
            Assert.Equal(3, profile.ShotsTaken(StatType.Total));
            Assert.Equal(2, profile.ShotsTaken(StatType.Custom, "9 Hole Mode"));
            Assert.Equal(3, profile.HolesCompleted(StatType.Total));
            Assert.Equal(1, profile.HolesInOne(StatType.Total));
            Assert.Equal(1, profile.HolesInOne(StatType.Custom, "9 Hole Mode"));
            Assert.Equal(3, profile.ShotsTaken(StatType.Custom, "Default Modifiers"));
            Assert.Equal(0, profile.RoundsWon(StatType.Total));

            // Random modifiers with inverted ball size: the hole's modifiers are counted and read
            // under one key.
            ModeSettings.RandomModifiers = true;
            ModeSettings.InverseSizing = true;
            profile.UpdateShotsTaken();
            Assert.Equal(1, profile.ShotsTaken(StatType.HoleModifier));
        }

        [Fact]
        public void PersonalBestKeepsTheLowestOrTheHighestByMode()
        {
            FreshStart();
            var profile = ProfileSystem.SinglePlayerProfile;
            ModeSettings.Mode = 0;
            profile.SetPersonalBest(3);
            profile.SetPersonalBest(5);
            Assert.Equal(3, profile.PersonalBest());
            profile.SetPersonalBest(-1);
            Assert.Equal(-1, profile.PersonalBest());

            // Grow modes keep the highest, and a first score below zero is still kept.
            ModeSettings.Mode = 3;
            profile.SetPersonalBest(-2);
            Assert.Equal(-2, profile.PersonalBest());
            profile.SetPersonalBest(4);
            profile.SetPersonalBest(2);
            Assert.Equal(4, profile.PersonalBest());

            // Hole Grow keeps the lowest.
            ModeSettings.Mode = 5;
            profile.SetPersonalBest(4);
            profile.SetPersonalBest(6);
            Assert.Equal(4, profile.PersonalBest());
        }

        [Fact]
        public void FirstRunCreatesFiveProfilesAndSeatsTheColours()
        {
            FreshStart();
            Assert.Equal(new[] { "Player", "Red", "Blue", "Yellow", "Green" }, ProfileSystem.Profiles.Select(p => p.Name));
            Assert.Equal("Player", ProfileSystem.SinglePlayerProfile.Name);
            Assert.Equal(new[] { "Red", "Blue", "Yellow", "Green" }, ProfileSystem.MultiPlayerProfiles.Select(p => p.Name));
            Assert.True(ProfileSystem.SinglePlayerProfile.Tutorial);

            // The choices are saved and come back on the next start.
            ProfileSystem.SetSinglePlayerProfile(2);
            ProfileSystem.SetMultiPlayerProfile(3, 0);
            ProfileSystem.SetMultiPlayerProfile(1, -1);
            ProfileSystem.LoadProfileData();
            Assert.Equal(5, ProfileSystem.Profiles.Count);
            Assert.Equal("Blue", ProfileSystem.SinglePlayerProfile.Name);
            Assert.Equal(new[] { "Red", null, "Yellow", "Player" }, ProfileSystem.MultiPlayerProfiles.Select(p => p?.Name));
        }

        [Fact]
        public void OlderSavedProgressMovesIntoPlayer()
        {
            FreshStart();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("Achievement 3", 1);
            PlayerPrefs.SetInt("Achievement 4", 0);
            PlayerPrefs.SetInt("Current Hole Endless", 4);
            PlayerPrefs.SetInt("Current Score Endless", 9);
            PlayerPrefs.SetInt("Total Hole in One", 2);
            PlayerPrefs.SetInt("InvertX", 1);
            PlayerPrefs.SetInt("Show Tutorial", 0);

            ProfileSystem.LoadProfileData();

            var player = ProfileSystem.Profiles[0];
            Assert.Equal("Player", player.Name);
            Assert.True(player.Achievements[3]);
            Assert.False(player.Achievements[4]);
            Assert.Equal(4, player.EndlessHole);
            Assert.Equal(9, player.EndlessScore);
            Assert.Equal(2, player.HoleInOne);
            Assert.True(player.InvertX);
            Assert.False(player.InvertY);
            Assert.False(player.Tutorial);
            foreach (var key in new[] { "Achievement 3", "Achievement 4", "Current Hole Endless", "Total Hole in One", "InvertX", "Show Tutorial" })
                Assert.False(PlayerPrefs.HasKey(key), key);
        }

        [Fact]
        public void DeletingProfilesMovesTheChoicesOn()
        {
            FreshStart();
            ProfileSystem.DeleteProfile(0);
            Assert.Equal("Red", ProfileSystem.SinglePlayerProfile.Name);

            ProfileSystem.DeleteProfile(2);
            Assert.Null(ProfileSystem.MultiPlayerProfiles[1]);
            Assert.Equal("Yellow", ProfileSystem.MultiPlayerProfiles[2].Name);

            for (int i = 1; i < 5; i++) ProfileSystem.DeleteProfile(i);
            Assert.Equal(6, ProfileSystem.Profiles.Count);
            Assert.Equal("Player", ProfileSystem.SinglePlayerProfile.Name);
            Assert.Equal(5, ProfileSystem.SinglePlayerProfile.ProfileNumber);
            Assert.All(ProfileSystem.MultiPlayerProfiles, Assert.Null);
        }
    }
}
