// AirConsole: phones as controllers, played through the example with `--social airconsole`
// and its `phone` commands. The phones' side is what the stand-in prints, one line per message a
// phone receives ([phone N] or [all phones]); the screen's side is what `show` prints.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class AirConsoleTests
    {
        /// <summary>One `show` and what the phones were sent since the one before it.</summary>
        private record Step(string Sent, string Show);

        private static List<Step> Steps(string output)
        {
            var steps = new List<Step>();
            var sent = new List<string>();
            var show = new List<string>();
            foreach (var line in output.Replace('\u00A0', ' ').Split('\n'))
            {
                if (show.Count > 0 || line.StartsWith("scene: ")) show.Add(line);
                else sent.Add(line);
                if (!line.StartsWith("volume: ")) continue;
                steps.Add(new Step(string.Join("\n", sent), string.Join("\n", show)));
                sent.Clear();
                show.Clear();
            }
            return steps;
        }

        private static List<Step> Play(string script, string prefs = null) =>
            Steps(ExampleRun.Play(script, prefs, "--social", "airconsole"));

        private static void Has(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.Contains(line, block);
        }

        private static void Lacks(string block, params string[] lines)
        {
            foreach (var line in lines) Assert.DoesNotContain(line, block);
        }

        /// <summary>The last view the phone was sent in the block, or with bar true its last bar.</summary>
        private static string Last(string block, int phone, bool bar = false) =>
            Regex.Matches(block, $@"^\[phone {phone}\] ""(.*)""$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).LastOrDefault(v => v.StartsWith("mpbar") == bar);

        private static string Text(string block, string path) =>
            Regex.Match(block, "/" + Regex.Escape(path) + " = \"([^\"]*)\"").Groups[1].Value;

        private static string Pad(int phone, string direction) =>
            $"phone {phone} {{\"dpad-left\":{{\"pressed\":true,\"message\":{{\"direction\":\"{direction}\"}}}}}}\n";

        private static string Press(int phone, string key) => $"phone {phone} {{\"{key}\":true}}\n";

        private static string Aim(int phone, float x, float y) =>
            $"phone {phone} {{\"joystick-left\":{{\"pressed\":true,\"message\":{{\"x\":{x},\"y\":{y}}}}}}}\nframes 2\n";

        /// <summary>Aims, shoots and waits for the ball to rest.</summary>
        private static string Shot(int phone, float x, float y) => Aim(phone, x, y) + Press(phone, "Shoot") + "wait 3\n";

        /// <summary>Ann's phone joins and an 18 hole round on seed 4 is set up on the screen's menu.</summary>
        private const string Round = "phone join 1 Ann\nwait 1\nclick Single Player\nclick Seed Type/Right\ntype Seed 4\nclick Play\nwait 2\n";

        [Fact]
        public void PhonesJoinAsProfilesNamedByNicknameLeaveAsDeletedAndReturnRevived()
        {
            var steps = Play("phone join 1 Ann\nphone join 2 Bob\nphone join 3 Cy\nphone join 4 Di\nphone join 5 Ed\nwait 1\nshow\n"
                + Pad(1, "down") + Press(1, "Select") + "show\n"
                + "phone leave 2\n" + Press(1, "Back") + Press(1, "Select") + "show\n"
                + "phone join 2 Bob\n" + Press(1, "Back") + Press(1, "Select") + "show\n"
                + "phone leave 1\nframes 2\nshow\n");
            // Ann came first and works the menu; the next three hold the multiplayer seats, the
            // fifth waits outside them; each seat has its bar.
            Assert.Equal(("menu", "menuwaiting Ann", "menuwaiting Ann", "menuwaiting Ann", "cap"), (Last(steps[0].Sent, 1), Last(steps[0].Sent, 2), Last(steps[0].Sent, 3), Last(steps[0].Sent, 4), Last(steps[0].Sent, 5)));
            Has(steps[0].Sent, "[phone 1] \"mpbar0\"", "[phone 4] \"mpbar3\"", "[phone 5] \"mpbarnone\"");
            Assert.Matches("\\[all phones\\] \"background#[0-9A-F]{6}\"", steps[0].Sent);
            Assert.Equal(new[] { "Ann", "Bob", "Cy", "Di", "Ed" }, Enumerable.Range(1, 5).Select(i => Text(steps[1].Show, $"Slot {i}/Text")));
            // Bob's phone left: his profile is deleted and Ed takes his seat.
            Assert.Equal(new[] { "Ann", "Cy", "Di", "Ed", "" }, Enumerable.Range(1, 5).Select(i => Text(steps[2].Show, $"Slot {i}/Text")));
            Assert.Equal(("menuwaiting Ann", "mpbar3"), (Last(steps[2].Sent, 5), Last(steps[2].Sent, 5, true)));
            // Back again, the same profile comes back to life, with his place in the list.
            Assert.Equal(new[] { "Ann", "Bob", "Cy", "Di", "Ed" }, Enumerable.Range(1, 5).Select(i => Text(steps[3].Show, $"Slot {i}/Text")));
            // The single player's phone left: the next profile's phone is given the menu.
            Assert.Equal("menu", Last(steps[4].Sent, 2));
            Has(steps[4].Sent, "[phone 3] \"menuwaiting Bob\"");
            // A wrong phone command prints one line saying so.
            var output = ExampleRun.Play("phone join 2 Bob\nphone 2 {\"Select\"\nphone 9 {\"Select\":true}\nphone join 2 Bo\nphone leave 7\nphone join 0 Zed\n", null, "--social", "airconsole");
            Has(output, "bad JSON from phone 2", "phone 9 is not connected", "phone 2 cannot join", "phone 7 is not connected", "phone 0 cannot join");
            Assert.StartsWith("AirConsole is off", ExampleRun.Play("phone join 1 Ann\n"));
            // Six phones fill the list's one page; with no Create New slot, the page arrows stay on it.
            var six = Play(string.Concat(Enumerable.Range(1, 6).Select(i => $"phone join {i} P{i}\n")) + "wait 1\nclick Profiles\nclick Page/Right\nshow\n");
            Has(six[0].Show, "Page/Value = \"Page 1\"", "Slot 6/Text = \"P6\"");
        }

        [Fact]
        public void TheSinglePlayersPhoneMovesSelectsGoesBackAndTypesTheSeed()
        {
            var steps = Play("phone join 1 Ann\nphone join 2 Bob\nwait 1\n" + Press(1, "Select") + Pad(1, "down") + Pad(1, "down") + Pad(1, "right") + Pad(1, "down") + "show\n"
                + Pad(2, "up") + Press(1, "Number4") + Press(1, "Number2") + Press(1, "Number7") + Press(1, "NumberBack") + Press(1, "NumberMinus") + "show\n"
                + Pad(1, "down") + Press(1, "Back") + "show\n");
            // Select opened the single-player menu; the arrow row took the right press; on the seed
            // box the phone is given the number pad.
            Has(steps[0].Show, "selected: Canvas/Single Player/Panel/Seed\n", "Seed Type/Value = \"Set\"");
            Assert.Equal("menuinput", Last(steps[0].Sent, 1));
            // Digits, a deleted digit and the minus; the other phone's d-pad is not heard.
            Has(steps[1].Show, "selected: Canvas/Single Player/Panel/Seed\n", "Seed = \"-42\" (input)");
            // Off the seed box the plain menu view comes back; Back goes up to the main menu.
            Has(steps[2].Show, "selected: Canvas/Main Menu/Panel/Single Player\n");
            Assert.Equal("menu", Last(steps[2].Sent, 1));
        }

        [Fact]
        public void InPlayThePhoneAimsShootsZoomsOpensTheScorecardQuitsPlaysAgainAndGoesToTheMenu()
        {
            var steps = Play(Round + "show\n" + Aim(1, 0.3f, 0.5f) + "show\n" + Press(1, "Shoot") + "wait 3\nshow\n"
                + Press(1, "Zoom") + "wait 1\nshow\n" + Press(1, "Zoom") + "wait 1\n"
                + Press(1, "Scorecard") + "show\n" + Press(1, "Close") + "show\n" + Press(1, "Quit") + "show\n" + Press(1, "Back") + "show\n"
                + string.Concat(Enumerable.Repeat(Shot(1, 0.1f, 0.1f), 4)) + "show\n"
                + Press(1, "Again") + "wait 2\nshow\n" + Press(1, "Quit") + Press(1, "Menu") + "frames 2\nshow\n");
            Assert.Equal("playingHole: 1<br>Shot: 1<br>Shots Until Loss: 5<br>Score: +/-0", Last(steps[0].Sent, 1));
            Has(steps[0].Show, "ball: -9.42, -0.30", "camera size: 6.05");
            // The stick aims (the power shows), Shoot takes the shot and the phone gets the count.
            Has(steps[1].Show, "Shot Power = \"Shot Power: 80%\"", "ball: -9.42, -0.30");
            Lacks(steps[2].Show, "ball: -9.42, -0.30");
            Assert.Equal("playingHole: 1<br>Shot: 2<br>Shots Until Loss: 4<br>Score: +/-0", Last(steps[2].Sent, 1));
            Has(steps[3].Show, "camera size: 1.81");
            Has(steps[4].Show, "Scorecard/Card/Title = \"Current scores\"", "camera size: 6.05");
            Assert.Equal("scorecard", Last(steps[4].Sent, 1));
            Lacks(steps[5].Show, "Card/Title");
            Assert.StartsWith("playing", Last(steps[5].Sent, 1));
            // Quit opens the pause menu, worked from the phone's menu view; Back closes it.
            Has(steps[6].Show, "selected: Canvas/Pause Menu/Resume\n", "Pause Menu/Title");
            Assert.Equal("menu", Last(steps[6].Sent, 1));
            Lacks(steps[7].Show, "Pause Menu/Title");
            Assert.StartsWith("playing", Last(steps[7].Sent, 1));
            // Three over par: the end card, with Again and Menu on the phone.
            Has(steps[8].Show, "Scorecard/Card/Title = \"Game over!\"");
            Assert.Equal("endgame", Last(steps[8].Sent, 1));
            Has(steps[9].Show, "scene: Main Scene", "ball: -9.42, -0.30");
            Assert.Equal("playingHole: 1<br>Shot: 1<br>Shots Until Loss: 5<br>Score: +/-0", Last(steps[9].Sent, 1));
            Has(steps[10].Show, "scene: Menu", "selected: Canvas/Main Menu/Panel/Single Player\n");
            Assert.Equal("menu", Last(steps[10].Sent, 1));
        }

        [Fact]
        public void AMultiplayerRoundOnPhonesGoesOnWhenAPhoneLeaves()
        {
            var steps = Play("phone join 1 Ann\nphone join 2 Bob\nphone join 3 Cy\nwait 1\n" + Pad(1, "right") + Press(1, "Select")
                + "click Players/Right\nclick Seed Type/Right\ntype Seed 4\nshow\nclick Play\nwait 2\n"
                + Shot(2, -1, 0) + "show\n" + Shot(1, 0.3f, 0.5f) + "show\nphone leave 2\nwait 1\nshow\n" + Shot(3, 0.3f, 0.5f) + "show\n");
            Has(steps[0].Show, "Players/Value = \"Three Players\"", "Seat 3/Profile/Text = \"Cy\"");
            // The player whose turn it is gets the play view; the others see that player's and
            // their own counts; each seat keeps its bar colour.
            Assert.Equal("playingAnn<br>Hole: 1<br>Shot: 1<br>Shots Until Loss: 9", Last(steps[1].Sent, 1));
            Assert.Equal("multiwaitingAnn (them!)<br><br>Hole: 1<br><br>Shot: 1<br><br>Shots Until Loss: 9; Bob (you!)<br><br>Hole: 1<br><br>Shot: 0<br><br>Shots Until Loss: 9", Last(steps[1].Sent, 2));
            Assert.Equal(("mpbar0", "mpbar1", "mpbar2"), (Last(steps[1].Sent, 1, true), Last(steps[1].Sent, 2, true), Last(steps[1].Sent, 3, true)));
            // Bob's phone could not shoot out of turn; Ann's shot passes the turn to him.
            Has(steps[2].Show, "Player Pop Up/Text = \"Bob's turn\"", Regex.Match(steps[1].Show, "ball: .*").Value);
            Assert.StartsWith("playingBob<br>", Last(steps[2].Sent, 2));
            Assert.StartsWith("multiwaitingBob (them!)", Last(steps[2].Sent, 1));
            // Bob's phone leaves on his turn: he is out and play passes on to Cy, then back to Ann.
            Has(steps[3].Show, "Player Pop Up/Text = \"Cy's turn\"");
            Assert.StartsWith("playingCy<br>", Last(steps[3].Sent, 3));
            Assert.EndsWith("Bob (you!)<br><br>Hole: 1<br><br>Shot: 1<br><br>You're out!", Last(steps[3].Sent, 2));
            Has(steps[4].Show, "Player Pop Up/Text = \"Ann's turn\"");
            Assert.StartsWith("playingAnn<br>Hole: 1<br>Shot: 2", Last(steps[4].Sent, 1));
        }

        [Fact]
        public void EachPhonesSavedDataSurvivesANewSession()
        {
            var prefs = ExampleRun.NewPrefs();
            Play("phone join 1 Ann\nwait 1\n" + Pad(1, "down") + Press(1, "Select") + Press(1, "Select") + Pad(1, "up") + Pad(1, "up") + Pad(1, "up")
                + Press(1, "Select") + Press(1, "Back") + "quit\n", prefs);
            Assert.Contains("\"InvertX\": true", File.ReadAllText(prefs + ".airconsole.json"));
            // Next session, Bob's phone joins before Ann's: each gets back their own data.
            var steps = Play("phone join 1 Bob\nwait 1\nphone join 2 Ann\nwait 1\n" + Pad(1, "down") + Press(1, "Select") + Press(1, "Select") + "show\n"
                + Press(1, "Back") + Pad(1, "right") + Press(1, "Select") + "show\n", prefs);
            Assert.Equal(("Bob", ""), (Text(steps[0].Show, "Profile Name"), Text(steps[0].Show, "Invert X/Toggle/Box/Check")));
            Assert.Equal(("Ann", "✓"), (Text(steps[1].Show, "Profile Name"), Text(steps[1].Show, "Invert X/Toggle/Box/Check")));
        }

        [Fact]
        public void AnAdAfterALongRoundMutesTheSoundAndRestoresTheSetVolume()
        {
            // The editor's Delete key holes the ball; a finished 9 hole round earns an ad on Again and on Menu.
            var round = string.Concat(Enumerable.Repeat("key Delete\nwait 3\n", 9)) + "show\n";
            var ad = "frames 5\nshow\nwait 3\nshow\n";
            var output = ExampleRun.Play("phone join 1 Ann\nwait 1\nclick Settings\nclick Volume/Left\nclick Volume/Left\nclick Back\nclick Single Player\nclick Mode/Right\nclick Play\nwait 2\n"
                + round + Press(1, "Again") + ad + round + Press(1, "Menu") + ad, null, "--social", "airconsole", "--platform", "WindowsEditor");
            var steps = Steps(output);
            // The ad starts once the new scene has set its volume: Main Scene after Again, Menu after Menu.
            foreach (var (at, scene) in new[] { (0, "Main Scene"), (3, "Menu") })
            {
                Has(steps[at].Show, "Card/Title = \"Round finished!\"");
                Assert.EndsWith("volume: 0.8", steps[at].Show);
                Assert.Equal("endgame", Last(steps[at].Sent, 1));
                Has(steps[at + 1].Sent, "AirConsole: ad shown");
                Assert.StartsWith("scene: " + scene, steps[at + 1].Show);
                Assert.EndsWith("volume: 0", steps[at + 1].Show);
                Has(steps[at + 2].Sent, "AirConsole: ad finished");
                Assert.EndsWith("volume: 0.8", steps[at + 2].Show);
            }
            Assert.Equal(2, Regex.Matches(output, "ad shown").Count);
        }
    }
}
