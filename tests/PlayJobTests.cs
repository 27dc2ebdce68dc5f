// The play jobs and the settings' in-play part, each played from the menu through the
// example's Main Scene as a player drives it. A set seed (or a saved endless seed) gives a known
// course, so its shots are known; random courses (multiplayer has no set seed) are played with
// tiny strokes straight up, and holes are won there with the editor's Delete key (HoleCreation
// holes the ball on a Windows editor).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class PlayJobTests
    {
        private const string Tiny = "mouse down 640 360\nmouse up 640 405\nwait 2\n";

        /// <summary>A drag from the screen centre for a shot at angle degrees with power 0-1 (367 px is full power at 1280 x 720).</summary>
        private static string Shot(double angle, double power, double wait = 7)
        {
            var r = angle * Math.PI / 180;
            return string.Format(CultureInfo.InvariantCulture, "mouse down 640 360\nmouse up {0:F1} {1:F1}\nwait {2}\n",
                640 - Math.Cos(r) * power * 367.17, 360 - Math.Sin(r) * power * 367.17, wait);
        }

        private static List<string> Shows(string output) => ("\n" + output.Replace('\u00A0', ' ')).Split("\nscene: ").Skip(1).ToList();

        private static void Has(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.Contains(line, block);
        }

        private static void Lacks(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.DoesNotContain(line, block);
        }

        /// <summary>The texts a show printed for objects whose path ends so, in order.</summary>
        private static string[] Texts(string block, string path) =>
            Regex.Matches(block, "/" + Regex.Escape(path) + " = \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

        private static string Text(string block, string path) => Texts(block, path).FirstOrDefault();

        private static string Ball(string block) => Regex.Match(block, "ball: (.*)").Groups[1].Value;

        private static string Cup(string block) => Regex.Match(block, "hole: (.*)").Groups[1].Value;

        private static float Y(string block) => float.Parse(Ball(block).Split(", ")[1], CultureInfo.InvariantCulture);

        private static float X(string block) => float.Parse(Ball(block).Split(", ")[0], CultureInfo.InvariantCulture);

        private static JsonElement Ints(string prefs) => JsonDocument.Parse(File.ReadAllText(prefs)).RootElement.GetProperty("ints");

        [Fact]
        public void ASetSeedRoundIsAimedHoledFinishedAndReplayed()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Mode/Right
click Seed Type/Right
type Seed 12345
click Play
frames 2
show
axis Aim Stick H -0.4
axis Aim Stick V 0.8578
frames 2
show
press Aim Button
frames 1
axis Aim Stick H 0
axis Aim Stick V 0
wait 7
show
mouse down 640 360
mouse move 566.6 340.3
show
mouse up 566.6 340.3
wait 7
show
mouse down 640 360
mouse up 432.3 152.3
wait 7
show
" + string.Concat(Enumerable.Repeat("key Delete\nwait 3\n", 6)) + @"show
key Delete
frames 2
show
click Play Again
frames 2
show
", null, "--platform", "WindowsEditor"));
            Has(shows[0], "HUD/Hole = \"Hole: 1\"", "HUD/Shot = \"Shot: 1\"", "HUD/Left = \"Shots Until Loss: 5\"", "HUD/Shot Power = \"\"");
            // The stick aims (power is how far it is pushed); the Aim Button shoots.
            Has(shows[1], "HUD/Shot Power = \"Shot Power: 100%\"");
            // A full shot crosses most of the course and stops short of the cup.
            Has(shows[2], "HUD/Shot = \"Shot: 2\"", "HUD/Left = \"Shots Until Loss: 4\"");
            Assert.True(X(shows[2]) > 4);
            // A mouse drag away from the ball aims; letting go chips it in: a birdie.
            Has(shows[3], "HUD/Shot Power = \"Shot Power: 21%\"");
            Has(shows[4], "HUD/Hole = \"Hole: 2\"", "HUD/Shot = \"Shot: 1\"", "HUD/Score = \"Score: -1\"", "HUD/Left = \"Shots Until Loss: 6\"");
            Assert.NotEqual(Cup(shows[0]), Cup(shows[4]));
            // A well aimed shot drops straight in.
            Has(shows[5], "HUD/Hole = \"Hole: 3\"", "HUD/Score = \"Score: -3\"");
            Has(shows[6], "HUD/Hole = \"Hole: 9\"");
            Has(shows[7], "Card/Title = \"Round finished!\"", "Card/Mode = \"9 Hole\"", "Card/Seed = \"Seed: 12345\"", "Card/Final Score = \"Final Score: 10\"",
                "Card/Best Score = \"\"", "Card/Table/Score Total = \"10\"", "Card/Table/Par Total = \"27\"");
            Assert.Equal(new[] { "2", "1", "1", "1", "1", "1", "1", "1", "1" }, Texts(shows[7], "Score for Hole"));
            Lacks(shows[7], "HUD/");
            // Play Again: the same seed lays out the same course.
            Has(shows[8], "HUD/Hole = \"Hole: 1\"", "HUD/Shot = \"Shot: 1\"");
            Assert.Equal((Ball(shows[0]), Cup(shows[0])), (Ball(shows[8]), Cup(shows[8])));
        }

        [Fact]
        public void TheLastStrokeBeforeTheLossCanStillDropIn()
        {
            // Seed 1234's first shot rests on the cup's rim; three strokes straight up grow the ball to
            // its last size before the loss, and a putt to the left drops it in.
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Seed Type/Right
type Seed 1234
click Play
frames 2
mouse down 640 360
mouse up 400 200
wait 6
" + string.Concat(Enumerable.Repeat(Tiny, 3)) + @"show
mouse down 640 360
mouse up 710 360
wait 4
show
"));
            Has(shows[0], "HUD/Left = \"Shots Until Loss: 1\"");
            Has(shows[1], "HUD/Hole = \"Hole: 2\"");
        }

        [Fact]
        public void EndlessGameOverFitsTheScoreItShows()
        {
            var shows = Shows(ExampleRun.Play("frames 2\nclick Single Player\nclick Mode/Right\nclick Mode/Right\nclick Play\nframes 2\n" + string.Concat(Enumerable.Repeat(Tiny, 5)) + "show\n"));
            Has(shows[0], "Card/Title = \"Game over!\"", "Card/Seed = \"\"", "Card/Final Score = \"Final Score: 0\"");
            // 300 is BestFit's ceiling, the size blank lines are fitted to.
            Assert.True(int.Parse(Regex.Match(shows[0], "Final Score = .* \\(size (\\d+)").Groups[1].Value) < 300);
        }

        [Fact]
        public void EachModifierChangesPlay()
        {
            const string again = "click Pause\nclick Main Menu\nframes 2\nclick Single Player\nclick Modifiers\nclick Default\n";
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Seed Type/Right
type Seed 12345
click Play
frames 2
show
" + Shot(70, 0.5) + "show\nclick Pause\nclick Restart\nframes 2\n" + Shot(45, 0.4) + "show\n"
              + again + "click Gravity/Right\nclick Back\nclick Play\nframes 2\n" + Shot(70, 0.5, 14) + "show\n"
              + again + "click Portal Walls/Toggle\nclick Back\nclick Play\nframes 2\n" + Shot(135, 0.6) + "show\n"
              + again + "click Sticky Ball/Toggle\nclick Back\nclick Play\nframes 2\n" + Shot(45, 0.4) + "show\n"
              + again + "click No Grow/Toggle\nclick Back\nclick Play\nframes 2\nshow\n" + Tiny + "show\n"
              + again + "click Inverted Ball Size/Toggle\nclick Back\nclick Play\nframes 2\n" + Tiny + "show\n"
              + again + "click Shape/Right\nclick Shape/Right\nclick Hilly/Toggle\nclick Curves/Toggle\nclick Invisiball/Toggle\nclick Back\nclick Play\nwait 1\nclick Scorecard\nshow\nclick Close\n"
              + again + "click Random/Toggle\nclick Back\nclick Play\nframes 2\nshow\n"));
            var start = shows[0];
            // Mars gravity carries the same shot much farther.
            Assert.True(X(shows[3]) > X(shows[1]) + 5);
            // Portal walls: through the left wall, in at the right.
            Assert.True(X(shows[4]) > 9);
            // Sticky: the ball stays where it first hits, on the slope's face.
            Assert.True(Y(shows[5]) > Y(shows[2]) + 0.3);
            Has(shows[5], "HUD/Shot = \"Shot: 2\"");
            // No Grow keeps the smallest ball; Inverted Ball Size shrinks it at rest.
            Assert.True(Y(shows[6]) < Y(start));
            Assert.Equal(Ball(shows[6]), Ball(shows[7]));
            Assert.True(Y(shows[8]) < Y(start));
            // Shape, course and Invisiball show in the mode; flat lands only make another course.
            Has(shows[9], "Card/Mode = \"Square Ball, Flat Lands, Invisiball 18 Hole\"", "ball in play: Square Ball, alpha 0");
            Has(start, "ball in play: Ball, alpha 1");
            Assert.NotEqual(Cup(start), Cup(shows[9]));
            // Random modifiers: the hole's draw shows at the bottom.
            Has(shows[10], "Modifier Pop Up/Text = \"Square Ball, Mars Gravity, Portal Walls, Sticky Ball\"");
        }

        [Fact]
        public void RandomAndDailySeedsAndTheGrowModes()
        {
            var day = DateTime.Now.Date;
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Play
frames 2
show
" + Tiny + "show\n" + string.Concat(Enumerable.Repeat(Tiny, 4)) + @"show
click Menu
frames 2
click Single Player
click Mode/Left
click Seed Type/Right
click Seed Type/Right
click Play
frames 2
click Scorecard
show
click Close
click Pause
click Main Menu
frames 2
click Single Player
click Play
frames 2
show
click Pause
click Main Menu
frames 2
click Single Player
click Mode/Left
click Mode/Left
click Seed Type/Left
click Play
wait 8
show
wait 7.2
show
click Pause
click Main Menu
frames 2
click Single Player
click Mode/Right
click Play
frames 2
show
" + Tiny + "show\n"));
            // 18 Hole, random seed: par 3, each stroke counted and the ball grown at rest; three over ends it.
            Has(shows[0], "HUD/Hole = \"Hole: 1\"", "HUD/Shot = \"Shot: 1\"", "HUD/Left = \"Shots Until Loss: 5\"", "HUD/Score = \"Score: +/-0\"");
            Has(shows[1], "HUD/Shot = \"Shot: 2\"", "HUD/Left = \"Shots Until Loss: 4\"");
            Assert.True(Y(shows[1]) > Y(shows[0]));
            Has(shows[2], "Card/Title = \"Game over!\"", "Card/Mode = \"18 Hole\"", "Card/Table/Score for Hole = \"X\"", "Card/Table/Score Total = \"6\"", "Buttons/Play Again/Text");
            Assert.Matches("^Seed: -?\\d+$", Text(shows[2], "Card/Seed"));
            Lacks(shows[2], "HUD/");
            // Hole Grow on today's seed; the same seed again gives the same course.
            Has(shows[3], "Card/Title = \"Current scores\"", "Card/Mode = \"Hole Grow\"",
                $"Card/Seed = \"Hole Grow Daily: {day.Day} {CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(day.Month)} {day.Year}\"");
            Assert.Equal((Ball(shows[3]), Cup(shows[3])), (Ball(shows[4]), Cup(shows[4])));
            // Timed Grow counts down 15 s a growth; Power Grow takes the shot's power off 300%.
            Has(shows[5], "HUD/Score = \"Growth: 7\"", "HUD/Left = \"Grows Until Loss: 9\"");
            Has(shows[6], "HUD/Score = \"Growth: 15\"", "HUD/Left = \"Grows Until Loss: 8\"");
            Has(shows[7], "HUD/Score = \"Growth: 300%\"");
            Has(shows[8], "HUD/Score = \"Growth: 288%\"", "HUD/Shot = \"Shot: 2\"");
        }

        [Fact]
        public void EndlessHoleSavesTheRunTheBestTheStatsAndAnAward()
        {
            // A player whose endless run is saved at its start (the seed of its first hole).
            var prefs = ExampleRun.NewPrefs();
            File.WriteAllText(prefs, "{\"ints\":{\"Profile 0 Current Seed Endless\":99},\"floats\":{},\"strings\":{\"Profile 0 Name\":\"Player\"}}");
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Mode/Right
click Mode/Right
click Play
frames 2
show
" + Shot(30, 0.75, 4) + @"show
wait 3
show
click Pause
show
click Main Menu
frames 2
click Single Player
show
click Play
frames 2
show
click Pause
click Main Menu
frames 2
click Profiles
click Slot 1
show
click Page/Right
click Page/Right
click Page/Right
click Page/Right
click Page/Right
click Page/Right
show
", prefs));
            Has(shows[0], "HUD/Hole = \"Hole: 1\"", "HUD/Score = \"Score: +/-0\"", "HUD/Left = \"Shots Until Loss: 4\"");
            // A hole in one: par is 2 a hole in Endless.
            Has(shows[1], "HUD/Hole = \"Hole: 2\"", "HUD/Score = \"Score: -1\"", "Award Pop Up/Name = \"Opening Ace\"");
            Lacks(shows[2], "Award Pop Up/");
            Has(shows[3], "Pause Menu/Restart (not interactable)");
            // The best run shows in the menu; Play resumes on the same hole 2.
            Has(shows[4], "Best 1/Image/Name = \"Player\"", "Best 1/Image/Score = \"1\"");
            Has(shows[5], "HUD/Hole = \"Hole: 2\"", "HUD/Score = \"Score: -1\"");
            Assert.Equal((Ball(shows[2]), Cup(shows[2])), (Ball(shows[5]), Cup(shows[5])));
            // The profile's awards and stats pages.
            Has(shows[6], "Award 1/Name = \"Off the Tee\"", "Award 2/Name = \"Hole in One\"", "Award 3/Name = \"Locked\"", "Award 6/Name = \"Opening Ace\"");
            Has(shows[7], "Page/Value = \"Page 7\"", "Row 4/Stat = \"Endless\"");
            Assert.Equal(("1", "1", "1"), (Text(shows[7], "Row 4/Holes"), Text(shows[7], "Row 4/Shots"), Text(shows[7], "Row 4/Holes In One")));
            Assert.Equal((1, 1), (Ints(prefs).GetProperty("Profile 0 Current Hole Endless").GetInt32(), Ints(prefs).GetProperty("Profile 0 Best Score Endless ").GetInt32()));
        }

        [Fact]
        public void MatchPlayWithAGuestEndsEarlyAndCountsTheWin()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Multiplayer
click Mode/Right
click Players/Right
click Length/Right
click Length/Right
click Seat 3/Profile
click Guest
type Name3 Cy
click Play
frames 2
show
key Delete
show
" + Tiny + Tiny + @"wait 2.5
show
click Scorecard
show
click Close
" + Tiny + Tiny + @"key Delete
frames 2
show
click Menu
frames 2
click Profiles
click Slot 2
click Page/Left
click Page/Left
click Page/Left
show
", prefs, "--platform", "WindowsEditor"));
            // Three players take turns; everyone starts five grows from losing.
            Has(shows[0], "HUD/Score = \"Red\"", "HUD/Left = \"Shots Until Loss: 5\"", "Player Pop Up/Text = \"Red's turn\"");
            // Red holes in one: the others may still tie it with one shot, then lose the hole.
            Has(shows[1], "HUD/Score = \"Blue\"", "Player Pop Up/Text = \"Blue's turn\"");
            Has(shows[2], "HUD/Hole = \"Hole: 2\"", "HUD/Score = \"Blue\"", "HUD/Left = \"Shots Until Loss: 4\"");
            Has(shows[3], "Card/Title = \"Current scores\"", "Card/Mode = \"3 Hole Three Player Match Play\"", "Winner = \"Leading!\"");
            Has(shows[3], "Multi Labels/Player 1 = \"Red\"", "Multi Labels/Player 2 = \"Blue\"", "Multi Labels/Player 3 = \"Cy\"");
            Assert.Equal(new[] { "1U", "1D", "1D", "-", "-", "-" }, Texts(shows[3], "Score for Hole"));
            // Two holes up with one to play: the match ends early.
            Has(shows[4], "Card/Title = \"Round finished!\"", "Buttons/Menu/Text");
            Assert.Equal(new[] { "1U", "1D", "1D", "2U", "2D", "2D" }, Texts(shows[4], "Score for Hole"));
            Assert.Equal(new[] { "Winner!" }, Texts(shows[4], "Winner"));
            Lacks(shows[4], "HUD/");
            // Red's stats: the multiplayer round played and won.
            Has(shows[5], "Page/Value = \"Page 9\"", "Row 2/Stat = \"Multiplayer\"", "Row 4/Stat = \"Match Play\"");
            Assert.Equal(("1", "1", "2"), (Text(shows[5], "Row 4/Rounds"), Text(shows[5], "Row 4/Won"), Text(shows[5], "Row 4/Holes In One")));
            Assert.Equal(1, Ints(prefs).GetProperty("Profile 1 Total Rounds Won").GetInt32());
        }

        [Fact]
        public void StrokePlayHandicapsPutPlayersOutUntilOneIsLeft()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Multiplayer
click Players/Right
click Players/Right
type Handicap2 9
click Play
frames 2
show
" + Tiny + "show\nkey Delete\n" + string.Concat(Enumerable.Repeat(Tiny, 5)) + "show\n" + string.Concat(Enumerable.Repeat(Tiny, 3)) + "show\n",
                null, "--platform", "WindowsEditor"));
            // A handicap of 9 starts Blue nine shots ahead of the others, who are three from losing.
            Has(shows[0], "HUD/Score = \"Red\"", "HUD/Left = \"Shots Until Loss: 3\"");
            Has(shows[1], "HUD/Score = \"Blue\"", "HUD/Left = \"Shots Until Loss: 12\"");
            // Once Blue has holed, every shot more costs the others a point.
            Has(shows[2], "HUD/Score = \"Red\"", "HUD/Left = \"Shots Until Loss: 1\"");
            // Past three over a player is out; with one player left the round is over.
            Has(shows[3], "Card/Title = \"Round finished!\"", "Card/Mode = \"18 Hole Four Player Stroke Play\"", "Card/Table/Total = \"Total\"");
            Assert.Equal(new[] { "4", "1", "4", "4" }, Texts(shows[3], "Score for Hole"));
            Assert.Equal(new[] { "", "1", "", "" }, Texts(shows[3], "Score Total"));
            Assert.Equal(new[] { "Winner!" }, Texts(shows[3], "Winner"));
        }

        [Fact]
        public void PauseSettingsZoomScorecardPlayAgainAndQuit()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Play
frames 2
click Zoom
click Scorecard
show
click Close
click Pause
show
click Settings
show
click Back
show
press Cancel
frames 3
show
" + string.Concat(Enumerable.Repeat(Tiny, 5)) + @"show
click Play Again
frames 2
show
click Pause
click Restart
frames 2
show
click Pause
click Main Menu
frames 2
show
"));
            Has(shows[0], "Card/Title = \"Current scores\"", "Close/Text = \"Close\"", "Award Pop Up/Name = \"Taking Stock\"",
                "Card/Table/Hole Number = \"1\"", "Card/Table/Score for Hole = \"1\"", "Card/Table/Par for Hole = \"3\"", "Card/Table/Par Total = \"3\"");
            Lacks(shows[0], "Buttons/Play Again");
            Has(shows[1], "Pause Menu/Resume/Text", "Pause Menu/Settings/Text", "Pause Menu/Restart/Text", "Pause Menu/Main Menu/Text");
            Lacks(shows[1], "Top Buttons/Zoom", "Tutorial/Hint");
            Has(shows[2], "Settings/Panel/Volume Row/Volume/Value/Bar 10", "Settings/Panel/Back/Text");
            // Back closes the settings, Cancel the pause menu.
            Lacks(shows[3], "Settings/Panel/");
            Has(shows[3], "Pause Menu/Resume/Text");
            Lacks(shows[4], "Pause Menu/");
            Has(shows[4], "Top Buttons/Zoom/Text", "Top Buttons/Scorecard/Text", "Top Buttons/Pause/Text");
            Has(shows[5], "Card/Title = \"Game over!\"", "Buttons/Play Again/Text", "Buttons/Menu/Text");
            Lacks(shows[5], "Close/Text");
            foreach (var again in new[] { shows[6], shows[7] })
            {
                Has(again, "HUD/Hole = \"Hole: 1\"", "HUD/Shot = \"Shot: 1\"");
                Lacks(again, "Card/Title");
            }
            Has(shows[8], "Menu", "Main Menu/Panel/Single Player/Text");
        }

        [Fact]
        public void InPlayInvertFollowsTheProfileOrSeatAndVolumeIsKept()
        {
            var prefs = ExampleRun.NewPrefs();
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Play
frames 2
show
click Pause
click Settings
click Volume/Left
click Invert X/Toggle
show
click Back
click Resume
frames 3
mouse down 640 360
mouse up 600 300
wait 3
show
click Pause
click Main Menu
frames 2
click Multiplayer
click Seat 2/Profile
click Guest
click Play
frames 2
click Pause
click Settings
show
click Profile/Right
click Invert Y/Toggle
show
", prefs));
            Has(shows[1], "Profile Row/Profile/Value = \"Player\"", "Invert X/Toggle/Box/Check = \"✓\"", "Profile/Left (not interactable)");
            Assert.Equal(9, Regex.Matches(shows[1], "Volume/Value/Bar \\d+ =").Count);
            // Inverted, a drag down and left shoots up and left.
            Assert.True(X(shows[2]) < X(shows[0]));
            // In multiplayer the settings start at the player whose turn it is; the arrows pick a seat.
            Has(shows[3], "Profile Row/Profile/Value = \"Red\"", "Invert Y/Toggle/Box/Check = \"\"");
            Lacks(shows[3], "Profile/Left (not interactable)");
            Has(shows[4], "Profile Row/Profile/Value = \"Blue\"", "Invert Y/Toggle/Box/Check = \"✓\"");
            var ints = Ints(prefs);
            Assert.Equal((9, 1, 1), (ints.GetProperty("Volume").GetInt32(), ints.GetProperty("Profile 0 InvertX").GetInt32(), ints.GetProperty("Player 2 Invert Y").GetInt32()));
        }

        [Fact]
        public void OnAPhoneTheHelpAndTheHintShowTouchControls()
        {
            var shows = Shows(ExampleRun.Play("frames 2\nclick Help\nshow\nclick Back\nclick Single Player\nclick Play\nframes 2\nshow\n", null, "--platform", "Android"));
            Has(shows[0], "Controls/Touch/Line 1 = \"Drag and release to shoot.\"");
            Lacks(shows[0], "Keyboard and Mouse/");
            Has(shows[1], "Tutorial/Hint/Touch/Text = \"Drag away from the ball to aim, let go to shoot\"");
        }

        [Fact]
        public void TheTutorialHintShowsForANewPlayerUntilAHoleIsDone()
        {
            var shows = Shows(ExampleRun.Play(@"frames 2
click Single Player
click Play
frames 2
show
mouse down 640 360
mouse move 600 300
show
mouse up 600 300
frames 5
show
wait 3
axis Horizontal 1
frames 2
axis Horizontal 0
frames 2
show
key Delete
wait 3
show
", null, "--platform", "WindowsEditor"));
            Has(shows[0], "Tutorial/Hint/Mouse/Text = \"Drag away from the ball to aim, let go to shoot\"");
            Has(shows[1], "HUD/Shot Power = \"Shot Power: 20%\"");
            Lacks(shows[2], "Tutorial/Hint");
            Has(shows[3], "Tutorial/Hint/Controller/Stick = \"Aim with the aim stick, let go of the aim button to shoot\"");
            Lacks(shows[3], "Tutorial/Hint/Mouse");
            Has(shows[4], "HUD/Hole = \"Hole: 2\"");
            Lacks(shows[4], "Tutorial/Hint");
        }
    }
}
