// The menu jobs, each played through the example's Menu scene as a
// player drives it, then the rules those jobs rest on where a fault would show nowhere else: the
// mode cycle's skips, the seed checks and the modifiers' exclusions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class MenuJobTests
    {
        /// <summary>
        /// What each `show` printed, in order (a block starts with the scene's name). Texts kept on one
        /// line hold no-break spaces, read here as the spaces they look like.
        /// </summary>
        private static List<string> Shows(string output) => ("\n" + output.Replace('\u00A0', ' ')).Split("\nscene: ").Skip(1).ToList();

        private static void Has(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.Contains(line, block);
        }

        private static void Lacks(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.DoesNotContain(line, block);
        }

        /// <summary>The text a show printed for the object at the path's end.</summary>
        private static string Text(string block, string path) =>
            Regex.Match(block, "/" + Regex.Escape(path) + " = \"([^\"]*)\"").Groups[1].Value;

        /// <summary>A prefs file holding the given ints, as an earlier session would have left it.</summary>
        private static string Prefs(string ints)
        {
            var path = ExampleRun.NewPrefs();
            File.WriteAllText(path, "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{}}");
            return path;
        }

        private static JsonElement Saved(string prefs, string kind, string key) =>
            JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty(kind).GetProperty(key);

        private static string Move(string axis, int value) => $"axis {axis} {value}\nframes 1\naxis {axis} 0\nframes 2\n";

        [Fact]
        public void FirstRunMakesProfilesMigratesOldProgressAndShowsTheMenu()
        {
            var prefs = Prefs("\"Achievement 1\": 1, \"InvertX\": 1, \"Best Score 18 Hole \": 40");
            var shows = Shows(ExampleRun.Play(@"frames 2
show
wait 12
show
click Single Player
show
click Back
click Profiles
show
click Slot 1
show
click Save
click Back
click Settings
show
quit
", prefs));
            Has(shows[0], "Main Menu/Panel/Single Player/Text = \"Single Player\"", "Profiles/Text = \"Profiles\"");
            Lacks(shows[0], "Exit/Text", "Title Canvas");
            // The decorative hole is rebuilt every 8 s.
            var hole = new Regex("hole: (.*)");
            Assert.NotEqual(hole.Match(shows[0]).Groups[1].Value, hole.Match(shows[1]).Groups[1].Value);
            // Settings start from their defaults; the old best score moves into "Player".
            Has(shows[2], "Seed Type/Value = \"Random\"", "Modifiers/Text = \"Default\"", "Best 1/Image/Name = \"Player\"", "Best 1/Image/Score = \"40\"");
            Assert.Equal(new[] { "Player", "Red", "Blue", "Yellow", "Green", "Create New" },
                Enumerable.Range(1, 6).Select(i => Text(shows[3], $"Slot {i}/Text")));
            Has(shows[4], "Award 2/Name = \"Hole in One\"", "Award 1/Name = \"Locked\"", "Invert X/Toggle/Box/Check = \"✓\"");
            Has(shows[5], "Skip Track/Text = \"Readers! Do You Read?\"");
            Assert.Equal(1, Saved(prefs, "ints", "Profile 0 Achievement 1").GetInt32());
            Assert.Equal(4, Saved(prefs, "ints", "Multi Selected 3").GetInt32());
            Assert.False(JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("ints").TryGetProperty("Achievement 1", out _));
        }

        [Fact]
        public void SinglePlayerSetupCyclesModesChecksSeedsRanksBestsAndPlays()
        {
            var prefs = Prefs("\"Profile 1 Best Score 18 Hole \": 50, \"Profile 2 Best Score 18 Hole \": 45, \"Profile 3 Best Score Timed Grow \": 9, \"Profile 4 Best Score Timed Grow \": 12");
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
show
click Mode/Left
click Mode/Left
click Mode/Left
show
click Seed Type/Right
type Seed 1234
click Minus
show
click Mode/Left
click Seed Type/Right
show
click Seed Type/Right
click Play
frames 2
show
", prefs));
            Has(shows[0], "Best 1/Image/Name = \"Blue\"", "Best 1/Image/Score = \"45\"", "Best 2/Image/Name = \"Red\"");
            Lacks(shows[0], "Best 3/");
            // Timed Grow ranks the higher score first.
            Has(shows[1], "Mode/Value = \"Timed Grow\"", "Mode Help/Text = \"Timed Grow: ", "Best 1/Image/Name = \"Green\"", "Best 1/Image/Score = \"12\"");
            // A set seed hides the table; Minus makes the seed negative.
            Has(shows[2], "Seed Type/Value = \"Set\"", "Seed = \"-1234\" (input)");
            Lacks(shows[2], "Best 1/");
            // Endless needs a random seed, so the mode cycle steps over it.
            Has(shows[3], "Mode/Value = \"9 Hole\"", "Seed Type/Value = \"Daily\"", "Single Player/Panel/Modifiers (not interactable)");
            Lacks(shows[3], "/Seed = ");
            Has(shows[4], "Main Scene");
        }

        [Fact]
        public void ModifiersKeepACourseShapeExcludeAndShowInBothMenus()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Modifiers
click Flat Lands/Toggle
click Hilly/Toggle
click Curves/Toggle
click Shape/Right
click Gravity/Left
click Inverted Ball Size/Toggle
click No Grow/Toggle
click Mod Help/Left
show
click Back
show
click Back
click Multiplayer
show
click Modifiers
click Random/Toggle
show
click Default
show
"));
            Has(shows[0], "Curves/Toggle/Box/Check = \"✓\"", "Hilly/Toggle/Box/Check = \"\"", "Shape/Value = \"Egg\"", "Gravity/Value = \"Mars\"",
                "No Grow/Toggle/Box/Check = \"✓\"", "Inverted Ball Size/Toggle/Box/Check = \"\"", "Inverted Ball Size/Toggle (not interactable)",
                "Mod Help/Help = \"Sticky Ball: ");
            Has(shows[1], "Modifiers/Text = \"Egg Ball, Mars Gravity, Curves, No Grow\"");
            Has(shows[2], "Modifiers/Text = \"Egg Ball, Mars Gravity, Curves, No Grow\"");
            Has(shows[3], "Shape/Value = \"?????????\"", "Random/Toggle/Box/Check = \"✓\"", "Mod Help/Help = \"Random Modifiers: ");
            Lacks(shows[3], "(not interactable)");
            Has(shows[4], "Shape/Value = \"Round\"", "Flat Lands/Toggle/Box/Check = \"✓\"", "Random/Toggle/Box/Check = \"\"", "Mod Help/Help = \"Default: ");
        }

        [Fact]
        public void MultiplayerSetupSavesGuestsHandicapsAndInvertsAndPlays()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Multiplayer
click Mode/Right
click Players/Left
click Length/Left
click Seat 4/Profile
click Guest
type Name4 Zoe
type Handicap4 3
type Handicap1 2
click Seat 4/Guest/Invert Y/Toggle
show
wait 2.1
show
click Play
frames 2
show
", prefs));
            Has(shows[0], "Mode/Value = \"Match Play\"", "Mode Help/Text = \"Match Play: ", "Players/Value = \"Four Players\"", "Length/Value = \"Unlimited\"",
                "Seat 1/Profile/Text = \"Red\"", "Seat 4/Profile/Text = \"Guest\"", "Seat 4/Guest/Name4 = \"Zoe\" (input)", "Seat 4/Handicap4 = \"3\" (input)",
                "Seat 4/Guest/Invert Y/Toggle/Box/Check = \"✓\"", "Seat 3/Stats/Stat = \"Total Rounds Played\"");
            // A guest has no stats; a profile's page turns every two seconds.
            Lacks(shows[0], "Seat 4/Stats");
            Has(shows[1], "Seat 3/Stats/Stat = \"Multiplayer Games Played\"");
            Has(shows[2], "Main Scene");
            Assert.Equal("Zoe", Saved(prefs, "strings", "Player 4 Name").GetString());
            Assert.Equal(3, Saved(prefs, "ints", "Player 4 Handicap").GetInt32());
            Assert.Equal(1, Saved(prefs, "ints", "Player 4 Invert Y").GetInt32());
            Assert.Equal(2, Saved(prefs, "ints", "Profile 1 Handicap").GetInt32());
            // The saved guest name comes back; a name left blank gets the seat's colour once the edit ends.
            var again = Shows(ExampleRun.Play("frames 2\nclick Multiplayer\nclick Players/Left\nshow\ntype Name4\nshow\n", prefs));
            Has(again[0], "Seat 4/Guest/Name4 = \"Zoe\" (input)", "Seat 1/Handicap1 = \"2\" (input)");
            Has(again[1], "Seat 4/Guest/Name4 = \"Guest Green\" (input)");
        }

        [Fact]
        public void ProfilesAreCreatedPagedRenamedInvertedAndDeleted()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Profiles
click Slot 6
show
click Edit Name
type Rename Zed
click Invert Y/Toggle
click Save
show
click Page/Right
show
click Page/Left
click Slot 2
click Page/Right
click Page/Right
click Page/Right
click Page/Right
show
click Page/Right
show
click Edit Name
type Rename Rose
click Invert X/Toggle
click Save
click Slot 3
click Delete
click Confirm Delete
show
click Slot 2
click Save
click Slot 6
show
quit
", prefs));
            Has(shows[0], "Profile Name = \"Profile 6\"", "Save/Text = \"Create\"", "Cancel/Text = \"Cancel\"", "Page/Value = \"Page 1\"");
            Has(shows[1], "Slot 6/Text = \"Zed\"", "Page/Value = \"Page 1\"");
            Has(shows[2], "Slot 1/Text = \"Create New\"", "Page/Value = \"Page 2\"");
            Has(shows[3], "Profile Name = \"Red\"", "Save/Text = \"Back\"", "Page/Value = \"Page 5\"", "Award 6/Name = \"Locked\"");
            Lacks(shows[3], "Cancel/Text");
            Has(shows[4], "Page/Value = \"Page 6\"", "Row 1/Stat = \"Total\"", "Row 2/Stat = \"Random Seed\"", "Row 1/Rounds = \"0\"");
            Lacks(shows[4], "Award 1/");
            Assert.Equal(new[] { "Player", "Rose", "Yellow", "Green", "Zed", "Create New" },
                Enumerable.Range(1, 6).Select(i => Text(shows[5], $"Slot {i}/Text")));
            Assert.Equal("Zed", Saved(prefs, "strings", "Profile 5 Name").GetString());
            Assert.Equal(1, Saved(prefs, "ints", "Profile 5 InvertY").GetInt32());
            Assert.Equal(1, Saved(prefs, "ints", "Profile 1 InvertX").GetInt32());
            Assert.Equal(1, Saved(prefs, "ints", "Profile 2 Deleted").GetInt32());
            // A new profile opened after Rose's starts with no invert marks.
            Has(shows[6], "Profile Name = \"Profile 7\"", "Invert X/Toggle/Box/Check = \"\"");
        }

        [Fact]
        public void SinglePlayerProfileAndSeatsAreChosenFromTheList()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Profile
click Slot 3
show
click Back
click Multiplayer
click Seat 1/Profile
show
click Slot 1
click Seat 2/Profile
click Guest
show
quit
", prefs));
            Has(shows[0], "Single Player/Panel/Profile/Text = \"Blue\"");
            // A seat's list leaves out the profiles the other seats hold.
            Assert.Equal(new[] { "Player", "Red", "Create New" }, new[] { 1, 2, 3 }.Select(i => Text(shows[1], $"Slot {i}/Text")));
            Lacks(shows[1], "Slot 4/");
            Has(shows[1], "Guest/Text = \"Guest\"");
            Has(shows[2], "Seat 1/Profile/Text = \"Player\"", "Seat 2/Profile/Text = \"Guest\"", "Seat 2/Guest/Name2 = \"Blue\" (input)");
            Assert.Equal(2, Saved(prefs, "ints", "Single Selected").GetInt32());
            Assert.Equal(0, Saved(prefs, "ints", "Multi Selected 0").GetInt32());
            Assert.Equal(-1, Saved(prefs, "ints", "Multi Selected 1").GetInt32());
        }

        [Fact]
        public void ProfileListsOpenOnAPageThatHoldsTheirEntriesAndEndAtTheCreateNewSlot()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Profiles
click Slot 6
click Save
click Page/Right
click Back
click Multiplayer
click Seat 1/Profile
show
click Back
click Back
click Profiles
click Page/Right
click Slot 1
click Save
click Slot 2
click Save
click Slot 3
click Save
click Slot 4
click Save
click Slot 5
click Save
click Page/Left
click Page/Left
show
"));
            // Left on page 2 by the six profiles' list, a seat's shorter list opens on page 1.
            Assert.Equal(new[] { "Player", "Red", "Profile 6", "Create New" }, new[] { 1, 2, 3, 4 }.Select(i => Text(shows[0], $"Slot {i}/Text")));
            // Eleven profiles and Create New fill two pages; left from the first is the second.
            Has(shows[1], "Page/Value = \"Page 2\"", "Slot 5/Text = \"Profile 11\"", "Slot 6/Text = \"Create New\"");
        }

        [Fact]
        public void SettingsChangeResolutionWithCountdownVolumePromptsAndInvert()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Settings
click Resolution/Right
click Full Screen/Toggle
click Apply
wait 1
show
click Keep
click Resolution/Right
click Apply
wait 15.5
show
click Volume/Left
click Volume/Left
click Volume/Left
click Invert X/Toggle
press Submit
click Prompt Type/Right
show
quit
", prefs, "--platform", "WindowsPlayer"));
            Has(shows[0], "Timer = \"Keep changes? Resolution will automatically revert in 1", "Revert/Text = \"Revert\"");
            Lacks(shows[0], "Apply/Text");
            // Kept 1600 x 900 windowed; the next change ran out its 15 s and went back to it.
            Has(shows[1], "Resolution/Value = \"1600 x 900\"", "Full Screen/Toggle/Box/Check = \"\"");
            Lacks(shows[1], "Timer");
            Assert.Equal(7, Regex.Matches(shows[2], "Bar \\d+ = ").Count);
            Has(shows[2], "Invert X/Toggle/Box/Check = \"✓\"", "Prompt Type/Value = \"DualShock 4\"", "Select/DualShock 4 = \"✕\"");
            Lacks(shows[2], "Select/Xbox 360");
            Assert.Equal(7, Saved(prefs, "ints", "Volume").GetInt32());
            Assert.Equal(1, Saved(prefs, "ints", "Controller Type").GetInt32());
            Assert.Equal(1, Saved(prefs, "ints", "Profile 0 InvertX").GetInt32());
        }

        [Fact]
        public void HelpPagesShowTheControlsForTheDeviceInUseAndMoreInfoLinks()
        {
            var output = ExampleRun.Play(@"frames 2
click Help
show
press Submit
frames 1
show
click Page/Left
show
click Back
click More Info
click Website
click Credits
show
");
            var shows = Shows(output);
            Has(shows[0], "Page/Value = \"Controls\"", "Keyboard and Mouse/Line 1 = ");
            Has(shows[1], "Xbox 360/Line 2 = \"A: select, B: back.\"");
            Lacks(shows[1], "Keyboard and Mouse/");
            Has(shows[2], "Page/Value = \"Modifiers 2\"", "Modifiers 2/Line 2 = \"No Grow: ");
            Has(output, "OpenURL: https://example.com/");
            Has(shows[3], "Credits/Panel/Music = \"Music: Readers! Do You Read?");

            // With DualShock 4 prompts saved, phones on AirConsole still get the phone guide.
            var prefs = ExampleRun.NewPrefs();
            ExampleRun.Play("press Submit\nframes 2\nclick Settings\nclick Prompt Type/Right\nquit\n", prefs);
            var phone = ExampleRun.Play("phone join 1 Ann\nwait 1\nclick Help\nframes 2\nshow\n", prefs, "--social", "airconsole");
            Has(phone, "Controls/Phone/Line 1 = ");
            Lacks(phone, "Controls/DualShock 4/");
        }

        [Fact]
        public void ControllerMovesSkipHiddenAndDisabledItemsArrowsChangeValuesAndCancelGoesBack()
        {
            var shows = Shows(ExampleRun.Play("frames 2\n" + Move("Vertical", -1) + "show\npress Submit\nframes 1\n" + Move("Vertical", -1) + Move("Vertical", -1) +
                Move("Vertical", -1) + "show\n" + Move("Vertical", 1) + Move("Horizontal", 1) + "wait 0.3\n" + Move("Horizontal", 1) + Move("Vertical", -1) + "show\npress Cancel\nframes 1\nshow\n"));
            // The first push brings the selection back; the prompts show while a controller is used.
            Has(shows[0], "selected: Canvas/Main Menu/Panel/Single Player", "Back/Text = \"Exit\"", "Select/Xbox 360 = \"A\"");
            // Down from Seed Type passes the hidden seed box.
            Has(shows[1], "selected: Canvas/Single Player/Panel/Modifiers", "Back/Text = \"Back\"");
            // Right twice on Seed Type gives Daily, which disables Modifiers: down passes it too.
            Has(shows[2], "Seed Type/Value = \"Daily\"", "selected: Canvas/Single Player/Panel/Back");
            Has(shows[3], "selected: Canvas/Main Menu/Panel/Single Player", "Back/Text = \"Exit\"");
        }

        [Fact]
        public void MusicPlaysThroughThePlaylistSkipsAndKeepsItsVolume()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Settings
show
wait 60.5
show
click Skip Track
frames 2
click Volume/Left
click Volume/Left
show
quit
", prefs));
            Has(shows[0], "Skip Track/Text = \"Readers! Do You Read?\"");
            Has(shows[1], "Skip Track/Text = \"Unfoldment, Revealment, Evolution, Exposition, Integration, Arson\"");
            Has(shows[2], "Skip Track/Text = \"Out of the Skies, Under the Earth\"");
            Assert.Equal(8, Regex.Matches(shows[2], "Bar \\d+ = ").Count);
            var again = Shows(ExampleRun.Play("frames 2\nclick Settings\nshow\n", prefs));
            Assert.Equal(8, Regex.Matches(again[0], "Bar \\d+ = ").Count);
        }

        [Fact]
        public void TextIsRefittedWhenTheScreenChangesSize()
        {
            var shows = Shows(ExampleRun.Play("frames 2\nshow\nresize 1024 768\nshow\nresize 1280 720\nshow\n"));
            var size = new Regex("Single Player/Text = \"Single Player\" \\(size (\\d+),");
            var sizes = shows.Select(s => int.Parse(size.Match(s).Groups[1].Value)).ToList();
            Assert.True(sizes[1] < sizes[0]);
            Assert.Equal(sizes[0], sizes[2]);
            // The HUD turns dark on seed 2's light first hole and light again on its dark second.
            var play = Shows(ExampleRun.Play("frames 2\nclick Single Player\nclick Seed Type/Right\ntype Seed 2\nclick Play\nwait 3\nshow\nkey Delete\nwait 3\nshow\n", null, "--platform", "WindowsEditor"));
            Assert.Matches("HUD/Hole = \"Hole: 1\" \\(size \\d+, colour 000000FF\\)", play[0]);
            Assert.Matches("HUD/Hole = \"Hole: 2\" \\(size \\d+, colour FFFFFFFF\\)", play[1]);
        }

        [Fact]
        public void ExpoModeFadesTheMenuToTheTitleWhenIdle()
        {
            var shows = Shows(ExampleRun.Play("frames 2\nwait 29\nshow\nwait 2.5\nshow\nmouse move 10 10\nwait 1.5\nshow\n", null, "--social", "expo"));
            Has(shows[0], "Single Player/Text");
            Lacks(shows[0], "Title Canvas");
            Has(shows[1], "Title Canvas/Title/Text = \"Mini Golf\"");
            Lacks(shows[1], "Single Player/Text");
            Has(shows[2], "Single Player/Text");
            Lacks(shows[2], "Title Canvas");
        }

        [Fact]
        public void BackFromTheMainMenuClosesTheGame()
        {
            var prefs = ExampleRun.NewPrefs();
            var output = ExampleRun.Play("frames 2\nclick Help\npress Cancel\nshow\npress Cancel\nshow\n", prefs);
            Assert.Single(Shows(output));
            Has(output, "Application.Quit");
            Assert.True(File.Exists(prefs));
        }

        [Fact]
        public void AnEmptySetSeedSaysSoAndDisablesPlay()
        {
            var output = ExampleRun.Play("frames 2\nclick Single Player\nclick Seed Type/Right\ntype Seed\nshow\nclick Play\ntype Seed 7\nshow\n");
            var shows = Shows(output);
            Has(shows[0], "Seed Warning/Text = \"No seed provided\"", "Panel/Play (not interactable)");
            Has(output, "not interactable: Play");
            Lacks(shows[1], "Seed Warning", "(not interactable)");
        }

        [Fact]
        public void ModeCycleSkipsEndlessAndHoleGrowWhenTheirRulesSaySo()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Mode/Left
show
click Modifiers
click No Grow/Toggle
click Back
show
click Mode/Left
show
click Mode/Right
click Mode/Right
click Mode/Right
show
"));
            Has(shows[0], "Mode/Value = \"Hole Grow\"");
            // No Grow rules out Hole Grow, which falls back to the first allowed mode below it.
            Has(shows[1], "Mode/Value = \"18 Hole\"");
            Has(shows[2], "Mode/Value = \"Power Grow\"");
            // Modifiers other than the default rule out Endless.
            Has(shows[3], "Mode/Value = \"Timed Grow\"");
        }

        [Fact]
        public void SetSeedsMustBeWholeNumbersInRangeAndMinusOnlyTurnsThemNegative()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Seed Type/Right
type Seed -
show
type Seed 2147483648
show
type Seed 12a
show
type Seed -2147483648
click Minus
show
click Seed Type/Right
click Seed Type/Right
click Seed Type/Right
show
"));
            Has(shows[0], "Seed Warning/Text = \"No seed provided\"");
            Has(shows[1], "Seed Warning/Text = \"Seed invalid (must be above -2147483649 and below 2147483648)\"");
            Has(shows[2], "Seed Warning/Text = \"Seed invalid");
            Has(shows[3], "Seed = \"-2147483648\" (input)");
            Lacks(shows[3], "Seed Warning", "(not interactable)");
            // The seed is kept when the seed type comes round again.
            Has(shows[4], "Seed Type/Value = \"Set\"", "Seed = \"-2147483648\" (input)");
        }

        [Fact]
        public void ModifierRulesKeepOneCourseAndSettleInvertedSizeAndDailySeeds()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Modifiers
click Portal Walls/Toggle
click Flat Lands/Toggle
click Hilly/Toggle
click Curves/Toggle
click No Grow/Toggle
click Random/Toggle
click Inverted Ball Size/Toggle
show
click Random/Toggle
show
click Back
click Seed Type/Left
show
"));
            // With random modifiers, inverted size stays open and shows in the label.
            Has(shows[0], "Inverted Ball Size/Toggle/Box/Check = \"✓\"");
            Lacks(shows[0], "(not interactable)");
            // Leaving random puts No Grow's rule back: inverted size off and locked.
            Has(shows[1], "Curves/Toggle/Box/Check = \"✓\"", "Portal Walls/Toggle/Box/Check = \"✓\"", "Inverted Ball Size/Toggle/Box/Check = \"\"",
                "Inverted Ball Size/Toggle (not interactable)");
            // A daily seed plays with the default modifiers.
            Has(shows[2], "Seed Type/Value = \"Daily\"", "Modifiers/Text = \"Default\"");
        }

        [Fact]
        public void CancelLeavesANewProfileUncreatedAndWithoutExpoTheMenuStays()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play("frames 2\nclick Profiles\nclick Slot 6\npress Cancel\nshow\nwait 31\nshow\nquit\n", prefs));
            Has(shows[0], "Slot 6/Text = \"Create New\"");
            Has(shows[1], "Slot 6/Text = \"Create New\"");
            Lacks(shows[1], "Title Canvas");
            Assert.False(JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("strings").TryGetProperty("Profile 5 Name", out _));
        }
    }
}
