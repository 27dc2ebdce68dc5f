// The menus on the Menu scene's canvas. Each menu script sits on an always active object named for
// the menu, whose child 0 "Panel" is what opens and closes; one panel is open at a time.
//   Main Menu: Single Player, Multiplayer, Profiles, Settings, Help, More Info (Exit hidden;
//     Achievements and Leaderboards in "Play In" with Google Play or Game Center).
//   Single Player: Profile, Mode and Seed Type arrows, Seed (box) and Minus, Modifiers, the best
//     scores (Best 1-5), the mode's help, Back, Play.
//   Multiplayer: Mode, Players and Length arrows, Modifiers, the mode's help, Seat 1-4 (Profile,
//     HandicapN, and a guest's NameN and Invert X / Y, or a profile's stats), Back, Play.
//   Modifiers: Shape and Gravity arrows, Course and Ball check rows, Default, Random, Inverted Ball
//     Size, the help arrows (Mod Help), Back.
//   Profile Select: Slot 1-6, Page arrows, Guest (seats only), Back.
//   Profile Menu: Edit Name (then Rename, the name box), Invert X / Y, Page arrows over awards
//     (1-5) and stats (6-11), Delete (Confirm Delete / Keep Profile), Save (Back or Create), Cancel.
//   Settings (SettingsPanel.cs), Help (Page arrows over six pages), More Info (Credits, Website),
//     Credits, and Button Prompts (shown while a controller is in use).
// Arrow toggles are clicked through their arrows ("Mode/Right"), check rows through their
// "Toggle" ("Flat Lands/Toggle").
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.MenuKit;
using static Example.SceneKit;

namespace Example
{
    internal partial class MenuBuild
    {
        private GameObject _mainPanel, _singlePanel, _multiPanel, _modPanel, _selectPanel, _profilePanel, _settingsPanel, _helpPanel, _infoPanel, _creditsPanel;
        private MainMenu _main;
        private SingleModeMenu _single;
        private MultiModeMenu _multi;
        private ModifierMenu _mods;
        private ProfileSelectMenu _select;
        private ProfileMenu _profile;
        private SettingsMenu _settings;
        private HelpMenu _help;
        private MoreInfoMenu _info;
        private Button _mainSingle, _mainMulti, _mainProfiles, _mainSettings, _mainHelp, _mainInfo;
        private Button _singleProfile, _singleFirst, _multiFirst, _modFirst, _helpFirst, _infoCredits;
        private readonly Button[] _seatProfiles = new Button[4];
        private readonly List<GameObject> _slots = new List<GameObject>();

        /// <summary>The Back buttons AndroidClose clicks, the first active one winning.</summary>
        private readonly List<Button> _backButtons = new List<Button>();
        private Button _profileCancel, _profileKeep, _profileSave, _selectBack, _modBack, _settingsBack, _singleBack, _multiBack, _helpBack, _creditsBack, _infoBack;

        private (GameObject holder, GameObject panel) Holder(string name)
        {
            var holder = Ui(name, _canvas);
            return (holder, Ui("Panel", holder));
        }

        private void Panels()
        {
            MainPanel();
            SinglePanel();
            MultiPanel();
            ModifierPanel();
            SelectPanel();
            ProfilePanel();
            _settings = SettingsPanel.Build(_canvas, () => Switch(_settingsPanel, _mainPanel, _mainSettings.gameObject));
            _settingsPanel = _settings.transform.GetChild(0).gameObject;
            _settingsBack = _settingsPanel.transform.Find("Back").GetComponent<Button>();
            HelpPanel();
            InfoPanels();
            Prompts();
            _backButtons.AddRange(new[] { _profileCancel, _profileKeep, _profileSave, _selectBack, _modBack, _settingsBack, _singleBack, _multiBack, _helpBack, _creditsBack, _infoBack });
        }

        /// <summary>Leaves the main menu for a panel, remembering the button for the way back.</summary>
        private void FromMain(Button button, GameObject panel, GameObject select)
        {
            _main.SetSelected(button.gameObject);
            Switch(_mainPanel, panel, select);
        }

        private void MainPanel()
        {
            var (holder, panel) = Holder("Main Menu");
            _mainPanel = panel;
            _main = holder.AddComponent<MainMenu>();
            _titles.Add(TitleColour(Heading("Title", panel, "Mini Golf", .2f, .72f, .8f, .92f)));

            // MainMenu.Awake puts the first five where they go with or without the sign-in row.
            var social = _options.Has("googleplay") || Application.platform == RuntimePlatform.IPhonePlayer;
            float Up(float y) => social ? y : y + .125f;
            _mainSingle = Button("Single Player", panel, "Single Player", () =>
            {
                FromMain(_mainSingle, _singlePanel, _singleFirst.gameObject);
                _single.SetSinglePlayerMode();
            }, .175f, .5f, .495f, .6f);
            _mainMulti = Button("Multiplayer", panel, "Multiplayer", () =>
            {
                FromMain(_mainMulti, _multiPanel, _multiFirst.gameObject);
                _multi.SetMultiplayerMode();
            }, .505f, Up(.375f), .825f, Up(.475f));
            _mainSettings = Button("Settings", panel, "Settings", () =>
            {
                // The screen settings come first on a Windows player, the volume elsewhere.
                var screen = _settingsPanel.transform.Find("Screen").gameObject;
                FromMain(_mainSettings, _settingsPanel, (screen.activeSelf ? screen.transform.Find("Pre Change/Resolution") : _settingsPanel.transform.Find("Volume Row/Volume")).gameObject);
                _settings.SetProfile();
            }, .505f, Up(.25f), .825f, Up(.35f));
            _mainHelp = Button("Help", panel, "Help", () => FromMain(_mainHelp, _helpPanel, _helpFirst.gameObject), .34f, Up(.125f), .66f, Up(.225f));
            _mainProfiles = Button("Profiles", panel, "Profiles", () =>
            {
                FromMain(_mainProfiles, _selectPanel, _slots[0]);
                _select.SetUpProfiles(0);
                _select.ChangePage(0);
            }, .175f, Up(.25f), .495f, Up(.35f));
            _mainInfo = Button("More Info", panel, "More Info", () => FromMain(_mainInfo, _infoPanel, _infoCredits.gameObject), .83f, .01f, .99f, .09f);
            var exit = Button("Exit", panel, "Exit", () => _main.CloseGame(), .01f, .01f, .17f, .09f);

            GameObject playIn = null;
            void PlayIn()
            {
                playIn = Ui("Play In", panel);
                Button("Achievements", playIn, "Achievements", () => _main.SocialAchievements(), .505f, .5f, .825f, .6f);
                Button("Leaderboards", playIn, "Leaderboards", () => _main.SocialLeaderboards(), .175f, .375f, .495f, .475f);
            }
            // Linked over the buttons as they will show.
            if (social) PlayIn();
            LinkNavigation(panel);
            if (!social) PlayIn();

            _main.Set("_mainMenuSelected", _mainSingle.gameObject)
                .Set("_exitButton", exit.gameObject)
                .Set("_passAndPlayButton", _mainMulti)
                .Set("_playIn", playIn)
                .Set("_baseButtons", new[] { _mainMulti, _mainSettings, _mainHelp, _mainProfiles, _mainSingle });
        }

        /// <summary>Opens the profile list for an access point (1 single player, 2-5 the seats).</summary>
        private void ChooseProfile(GameObject from, int accessPoint)
        {
            Switch(from, _selectPanel, _slots[0]);
            _select.SetUpProfiles(accessPoint);
            _select.ChangePage(0);
        }

        /// <summary>Opens the modifiers from a mode panel, which Back returns to.</summary>
        private void OpenModifiers(GameObject from, Button button)
        {
            _mods.ModBackSet(from);
            _mods.ModBackButtonSet(button.gameObject);
            Switch(from, _modPanel, _modFirst.gameObject);
        }

        private void SinglePanel()
        {
            var (holder, panel) = Holder("Single Player");
            _singlePanel = panel;
            _single = holder.AddComponent<SingleModeMenu>();
            Heading("Title", panel, "Single Player", .1f, .87f, .62f, .95f);

            Backdrop(panel, "Profile", .1f, .77f, .3f, .84f);
            _singleProfile = Button("Profile", panel, "", () => ChooseProfile(_singlePanel, 1), .32f, .77f, .62f, .84f);
            _singleFirst = _singleProfile;
            Backdrop(panel, "Mode", .1f, .68f, .3f, .75f);
            var mode = ArrowToggle("Mode", panel, "18 Hole", () => _single.ChangeMode(-1), () => _single.ChangeMode(1), .32f, .68f, .62f, .75f);
            Backdrop(panel, "Seed", .1f, .59f, .3f, .66f);
            var seed = ArrowToggle("Seed Type", panel, "Random", () => _single.ChangeSeedText(-1), () => _single.ChangeSeedText(1), .32f, .59f, .62f, .66f);
            var seedBox = Field("Seed", panel, "0", .32f, .5f, .55f, .57f);
            var minus = Button("Minus", panel, "-", () => _single.MinusSeed(), .56f, .5f, .62f, .57f);
            var warning = Ui("Seed Warning", panel, .1f, .44f, .62f, .5f);
            var warningText = Label("Text", warning, "");
            Backdrop(panel, "Modifiers", .1f, .35f, .3f, .42f);
            Button modifiers = null;
            modifiers = Button("Modifiers", panel, "Default", () => OpenModifiers(_singlePanel, modifiers), .32f, .35f, .62f, .42f);

            Backdrop(panel, "Best Scores", .66f, .77f, .9f, .84f);
            var best = new List<GameObject>();
            for (int i = 0; i < 5; i++)
            {
                var row = Ui("Best " + (i + 1), panel, .66f, .68f - i * .09f, .9f, .75f - i * .09f);
                var image = Ui("Image", row);
                image.AddComponent<Image>();
                Label("Name", image, "", .05f, 0, .7f, 1);
                Label("Score", image, "", .7f, 0, .95f, 1);
                best.Add(row);
            }

            var help = Ui("Mode Help", panel, .1f, .14f, .9f, .32f);
            help.AddComponent<Image>();
            var helpText = Label("Text", help, "");
            _singleBack = Button("Back", panel, "Back", () => Switch(_singlePanel, _mainPanel, _main.MainMenuSelected), .195f, .01f, .495f, .11f);
            var play = Button("Play", panel, "Play", () => _single.LoadGame(), .505f, .01f, .805f, .11f);
            var web = Ui("Web Input", panel, .2f, .6f, .8f, .7f);
            var webText = Label("Text", web, "");
            web.SetActive(false);

            _single.Set("_modeText", mode.Value)
                .Set("_modifierText", modifiers.GetComponentInChildren<Text>())
                .Set("_seedText", seed.Value)
                .Set("_setSeedText", seedBox.textComponent)
                .Set("_playButton", play)
                .Set("_seedBox", seedBox.gameObject)
                .Set("_seedMinus", minus.gameObject)
                .Set("_modifierButton", modifiers)
                .Set("_seedWarningObject", warning)
                .Set("_seedWarning", warningText)
                .Set("_leaderboardObjects", best)
                .Set("_modeHelp", help)
                .Set("_modeHelpText", helpText)
                .Set("_profileText", _singleProfile.GetComponentInChildren<Text>())
                .Set("_wpInput", web)
                .Set("_wpText", webText);
            LinkNavigation(panel);
            panel.SetActive(false);
        }

        private void MultiPanel()
        {
            var (holder, panel) = Holder("Multiplayer");
            _multiPanel = panel;
            _multi = holder.AddComponent<MultiModeMenu>();
            Heading("Title", panel, "Multiplayer", .02f, .9f, .3f, .97f);

            Backdrop(panel, "Mode", .02f, .81f, .3f, .87f);
            var mode = ArrowToggle("Mode", panel, "Stroke Play", () => _multi.ChangeMode(-1), () => _multi.ChangeMode(1), .02f, .74f, .3f, .8f);
            _multiFirst = mode.Row;
            Backdrop(panel, "Players", .02f, .66f, .3f, .72f);
            var players = ArrowToggle("Players", panel, "Two Players", () => _multi.ChangePlayerCount(-1), () => _multi.ChangePlayerCount(1), .02f, .59f, .3f, .65f);
            Backdrop(panel, "Length", .02f, .51f, .3f, .57f);
            var length = ArrowToggle("Length", panel, "18 Holes", () => _multi.ChangeMPLength(-1), () => _multi.ChangeMPLength(1), .02f, .44f, .3f, .5f);
            Backdrop(panel, "Modifiers", .02f, .36f, .3f, .42f);
            Button modifiers = null;
            modifiers = Button("Modifiers", panel, "Default", () => OpenModifiers(_multiPanel, modifiers), .02f, .29f, .3f, .35f);
            var help = Ui("Mode Help", panel, .02f, .12f, .3f, .27f);
            help.AddComponent<Image>();
            var helpText = Label("Text", help, "");

            var seats = new List<GameObject>();
            var profiles = new List<GameObject>();
            var guests = new List<GameObject>();
            var profileTexts = new List<Text>();
            var names = new List<InputField>();
            var handicaps = new List<InputField>();
            var labels = new List<Text>();
            var values = new List<Text>();
            var invertXs = new List<Text>();
            var invertYs = new List<Text>();
            for (int i = 0; i < 4; i++)
            {
                var seatNumber = i;
                var x = .32f + i * .165f;
                var seat = Ui("Seat " + (i + 1), panel, x, .12f, x + .16f, .97f);
                Label("Title", seat, "Player " + (i + 1), 0, .92f, 1, 1);
                _seatProfiles[i] = Button("Profile", seat, "", () => ChooseProfile(_multiPanel, seatNumber + 2), 0, .82f, 1, .9f);
                Label("Handicap Label", seat, "Handicap", 0, .72f, .55f, .8f);
                var handicap = Field("Handicap" + (i + 1), seat, "0", .6f, .72f, 1, .8f);
                handicap.onEndEdit.AddListener(_ => _multi.UpdatePlayers());
                var guest = Ui("Guest", seat, 0, 0, 1, .7f);
                var name = Field("Name" + (i + 1), guest, "", 0, .85f, 1, 1);
                name.onEndEdit.AddListener(_ => _multi.UpdatePlayers());
                invertXs.Add(CheckRow("Invert X", guest, "Invert X", false, check => () => _multi.ChangeInvert(check), 0, .7f, 1, .82f));
                invertYs.Add(CheckRow("Invert Y", guest, "Invert Y", false, check => () => _multi.ChangeInvert(check), 0, .55f, 1, .67f));
                var stats = Ui("Stats", seat, 0, 0, 1, .7f);
                labels.Add(Label("Stat", stats, "", 0, .75f, 1, 1));
                values.Add(Label("Value", stats, "", 0, .5f, 1, .75f));
                seats.Add(seat);
                profiles.Add(stats);
                guests.Add(guest);
                profileTexts.Add(_seatProfiles[i].GetComponentInChildren<Text>());
                names.Add(name);
                handicaps.Add(handicap);
            }

            _multiBack = Button("Back", panel, "Back", () => Switch(_multiPanel, _mainPanel, _main.MainMenuSelected), .195f, .01f, .495f, .1f);
            // The modifiers' Back puts the single-player mode back, so Play sets multiplayer again.
            var play = Button("Play", panel, "Play", () =>
            {
                _multi.SetMultiplayerMode();
                _multi.LoadGame();
            }, .505f, .01f, .805f, .1f);

            _multi.Set("_modeText", mode.Value)
                .Set("_multiModifierText", modifiers.GetComponentInChildren<Text>())
                .Set("_playerText", players.Value)
                .Set("_lengthText", length.Value)
                .Set("_modeMPHelp", help)
                .Set("_modeMPHelpText", helpText)
                .Set("_playButton", play)
                .Set("_playerNames", seats)
                .Set("_playerProfile", profiles)
                .Set("_playerGuest", guests)
                .Set("_playerProfileTexts", profileTexts)
                .Set("_playerNameTexts", names)
                .Set("_playerHandicapTexts", handicaps)
                .Set("_playerStatTexts", labels.Concat(values))
                .Set("_playerInvertXs", invertXs)
                .Set("_playerInvertYs", invertYs)
                .Set("_playerCountObjs", seats);
            LinkNavigation(panel);
            panel.SetActive(false);
        }

        private void ModifierPanel()
        {
            var (holder, panel) = Holder("Modifiers");
            _modPanel = panel;
            _mods = holder.AddComponent<ModifierMenu>();
            Heading("Title", panel, "Modifiers", .2f, .89f, .8f, .97f);

            Backdrop(panel, "Ball Shape", .05f, .79f, .22f, .86f);
            var shape = ArrowToggle("Shape", panel, "Round", () => _mods.ChangeBall(-1), () => _mods.ChangeBall(1), .23f, .79f, .48f, .86f);
            _modFirst = shape.Row;
            Backdrop(panel, "Gravity", .52f, .79f, .69f, .86f);
            var gravity = ArrowToggle("Gravity", panel, "Earth", () => _mods.ChangeGravity(-1), () => _mods.ChangeGravity(1), .7f, .79f, .95f, .86f);

            // Sections hold check rows: label texts and toggles four levels below the menu.
            var course = Ui("Course", panel, .05f, .38f, .48f, .77f);
            var courseChecks = new List<Text>();
            var courseNames = new[] { "Flat Lands", "Hilly", "Curves", "Portal Walls" };
            for (int i = 0; i < courseNames.Length; i++)
            {
                var index = i;
                courseChecks.Add(CheckRow(courseNames[i], course, courseNames[i], false, _ => () => _mods.ChangeCourse(index), 0, 1 - (i + 1) * .25f, 1, 1 - i * .25f - .03f));
                OnSelect(courseChecks[i].transform.parent.parent, () => _mods.HoverModHelp(2 + index));
            }
            var ball = Ui("Ball", panel, .52f, .38f, .95f, .77f);
            var ballChecks = new List<Text>();
            var ballNames = new[] { "Sticky Ball", "No Grow", "Invisiball" };
            for (int i = 0; i < ballNames.Length; i++)
            {
                var index = i;
                ballChecks.Add(CheckRow(ballNames[i], ball, ballNames[i], false, _ => () => _mods.ChangeBallMods(index), 0, 1 - (i + 1) * .25f, 1, 1 - i * .25f - .03f));
                OnSelect(ballChecks[i].transform.parent.parent, () => _mods.HoverModHelp(6 + index));
            }
            var standard = Button("Default", panel, "Default", () => _mods.ChangeToDefault(), .05f, .27f, .3f, .35f);
            var options = Ui("Options", panel, .33f, .27f, .95f, .35f);
            var random = CheckRow("Random", options, "Random Modifiers", false, _ => () => _mods.ChangeToRandom(), 0, 0, .48f, 1);
            var inverse = CheckRow("Inverted Ball Size", options, "Inverted Ball Size", false, _ => () => _mods.ChangeToInverse(), .52f, 0, 1, 1);
            // Selecting a modifier shows its help.
            OnSelect(shape.Row, () => _mods.HoverModHelp(0));
            OnSelect(gravity.Row, () => _mods.HoverModHelp(1));
            OnSelect(standard, () => _mods.HoverModHelp(9));
            OnSelect(random.transform.parent.parent, () => _mods.HoverModHelp(10));
            OnSelect(inverse.transform.parent.parent, () => _mods.HoverModHelp(11));

            // The help's arrows page through all twelve entries; its text sits in "Help".
            var modHelp = ArrowToggle("Mod Help", panel, "", () => _mods.ChangeModHelp(-1), () => _mods.ChangeModHelp(1), .05f, .12f, .95f, .25f);
            var helpArea = modHelp.Row.transform.Find("Value").gameObject;
            helpArea.name = "Help";
            _modBack = Button("Back", panel, "Back", () =>
            {
                _modPanel.SetActive(false);
                _mods.ModBack();
            }, .35f, .01f, .65f, .1f);

            _mods.Set("_shapeText", shape.Value)
                .Set("_gravityText", gravity.Value)
                .Set("_courseButtons", courseChecks)
                .Set("_ballButtons", ballChecks)
                .Set("_inverseButton", inverse)
                .Set("_randomText", random)
                .Set("_modHelp", helpArea)
                .Set("_modHelpText", modHelp.Value);
            LinkNavigation(panel);
            panel.SetActive(false);
        }

        private void SelectPanel()
        {
            var (holder, panel) = Holder("Profile Select");
            _selectPanel = panel;
            _select = holder.AddComponent<ProfileSelectMenu>();
            Heading("Title", panel, "Profiles", .2f, .86f, .8f, .96f);
            for (int i = 0; i < 6; i++)
            {
                var x = i % 2 == 0 ? .195f : .505f;
                var y = .7f - i / 2 * .15f;
                _slots.Add(Button("Slot " + (i + 1), panel, "", null, x, y, x + .3f, y + .12f).gameObject);
            }
            var page = ArrowToggle("Page", panel, "Page 1", () => _select.ChangePage(-1), () => _select.ChangePage(1), .35f, .25f, .65f, .33f);
            _selectBack = Button("Back", panel, "Back", () => _select.BackToPrevious(), .505f, .01f, .805f, .1f);
            var guest = Button("Guest", panel, "Guest", null, .195f, .01f, .495f, .1f);

            _select.Set("_profileButtons", _slots)
                .Set("_pageObjects", new[] { page.Row.gameObject })
                .Set("_backObject", _selectBack.gameObject)
                .Set("_guestObject", guest.gameObject)
                .Set("_pageNumber", page.Value)
                .Set("_backOpenObjects", new[] { _mainPanel, _singlePanel, _multiPanel, _multiPanel, _multiPanel, _multiPanel })
                .Set("_backSelectObjects", new[] { _mainProfiles.gameObject, _singleProfile.gameObject }.Concat(_seatProfiles.Select(b => b.gameObject)));
            LinkNavigation(panel);
            panel.SetActive(false);
        }

        private void ProfilePanel()
        {
            var (holder, panel) = Holder("Profile Menu");
            _profilePanel = panel;
            _profile = holder.AddComponent<ProfileMenu>();

            void BackToList()
            {
                Switch(_profilePanel, _selectPanel, null);
                _select.ChangePage(0);
                _profile.SelectOnExit();
            }

            var name = Heading("Profile Name", panel, "", .2f, .88f, .6f, .97f);
            InputField nameInput = null;
            var edit = Button("Edit Name", panel, "Edit Name", () =>
            {
                nameInput.gameObject.SetActive(true);
                Select(nameInput.gameObject);
            }, .62f, .88f, .8f, .97f);
            nameInput = Field("Rename", panel, "", .2f, .88f, .6f, .97f);
            nameInput.onEndEdit.AddListener(_ =>
            {
                _profile.ChangeName();
                nameInput.gameObject.SetActive(false);
                Select(edit.gameObject);
            });
            var invertX = CheckRow("Invert X", panel, "Invert X", false, _ => () => _profile.ChangeInvertX(), .05f, .79f, .45f, .86f);
            var invertY = CheckRow("Invert Y", panel, "Invert Y", false, _ => () => _profile.ChangeInvertY(), .55f, .79f, .95f, .86f);
            var page = ArrowToggle("Page", panel, "Page 1", () => _profile.SetUpAwardments(-1), () => _profile.SetUpAwardments(1), .35f, .7f, .65f, .77f);

            var awards = Ui("Awards", panel, .05f, .13f, .95f, .68f);
            var images = new List<Image>();
            var awardNames = new List<Text>();
            var descriptions = new List<Text>();
            for (int i = 0; i < 6; i++)
            {
                var x = i % 2 * .5f;
                var y = 1 - (i / 2 + 1) / 3f;
                var award = Ui("Award " + (i + 1), awards, x, y + .01f, x + .49f, y + 1 / 3f - .01f);
                var image = Ui("Image", award, 0, .1f, .18f, .9f);
                images.Add(image.AddComponent<Image>());
                awardNames.Add(Label("Name", award, "", .2f, .5f, 1, 1));
                descriptions.Add(Label("Description", award, "", .2f, 0, 1, .5f));
            }

            var stats = Ui("Stats", panel, .05f, .13f, .95f, .68f);
            var columns = new[] { "Rounds", "Won", "Holes", "Shots", "Holes In One" };
            var headings = new[] { "Rounds Played", "Rounds Won", "Holes Played", "Shots Taken", "Holes In One" };
            var top = Ui("Columns", stats, 0, .875f, 1, 1);
            for (int c = 0; c < columns.Length; c++) Label(columns[c], top, headings[c], .3f + c * .14f, 0, .44f + c * .14f, 1);
            var table = columns.Select(_ => new List<Text>()).ToList();
            var headers = new List<Text>();
            for (int r = 0; r < 7; r++)
            {
                var row = Ui("Row " + (r + 1), stats, 0, (6 - r) / 8f, 1, (7 - r) / 8f);
                headers.Add(Label("Stat", row, "", 0, 0, .3f, 1));
                for (int c = 0; c < columns.Length; c++) table[c].Add(Label(columns[c], row, "", .3f + c * .14f, 0, .44f + c * .14f, 1));
            }

            var delete = Button("Delete", panel, "Delete", null, .83f, .01f, .99f, .1f);
            var confirm = Ui("Delete Confirm", panel, .25f, .3f, .75f, .6f);
            confirm.AddComponent<Image>();
            Label("Question", confirm, "Delete this profile?", 0, .5f, 1, 1);
            var yes = Button("Confirm Delete", confirm, "Delete", () =>
            {
                _profile.DeleteSave();
                BackToList();
            }, .05f, .05f, .475f, .45f);
            _profileKeep = Button("Keep Profile", confirm, "Keep", () =>
            {
                confirm.SetActive(false);
                Select(delete.gameObject);
            }, .525f, .05f, .95f, .45f);
            delete.onClick.AddListener(() =>
            {
                confirm.SetActive(true);
                Select(yes.gameObject);
            });
            _profileSave = Button("Save", panel, "Back", () =>
            {
                _profile.SaveOnExit();
                BackToList();
            }, .35f, .01f, .65f, .1f);
            _profileCancel = Button("Cancel", panel, "Cancel", BackToList, .505f, .01f, .805f, .1f);

            _profile.Set("_awardmentImage", images)
                .Set("_awardmentName", awardNames)
                .Set("_awardmentDescription", descriptions)
                .Set("_statHeaders", headers)
                .Set("_statRounds", table[0])
                .Set("_statRoundsWon", table[1])
                .Set("_statHolesPlayed", table[2])
                .Set("_statShotsTaken", table[3])
                .Set("_statHolesInOne", table[4])
                .Set("_profileName", name)
                .Set("_editNameButton", edit.gameObject)
                .Set("_profileNameInput", nameInput)
                .Set("_deleteButton", delete.gameObject)
                .Set("_deleteConfirmObjs", confirm)
                .Set("_invertXText", invertX)
                .Set("_invertYText", invertY)
                .Set("_awardmentBase", awards)
                .Set("_statBase", stats)
                .Set("_pageNumber", page.Value)
                .Set("_saveButton", _profileSave)
                .Set("_cancelButton", _profileCancel);
            LinkNavigation(panel);
            nameInput.gameObject.SetActive(false);
            confirm.SetActive(false);
            stats.SetActive(false);
            panel.SetActive(false);
        }

        private static readonly (string title, string[] lines)[] HelpPages =
        {
            ("Controls", new string[0]),
            ("Single Player Modes 1", new[]
            {
                "18 Hole: eighteen holes; the ball grows a size with every shot and shrinks two when holed.",
                "9 Hole: the same over nine holes.",
                "Endless: holes without end, saved between sessions; holed balls shrink one size."
            }),
            ("Single Player Modes 2", new[]
            {
                "Timed Grow: the ball grows every 15 seconds; holing it buys time.",
                "Power Grow: the ball grows for every 300% of shot power used.",
                "Hole Grow: eighteen holes; the ball grows every two holes."
            }),
            ("Multiplayer Modes", new[]
            {
                "Stroke Play: players grow for each shot over the best score on a hole.",
                "Match Play: the best on a hole shrink and the rest grow."
            }),
            ("Modifiers 1", new[]
            {
                "Ball Shape: round, egg or square.",
                "Gravity: Earth, or Mars at 38% of it.",
                "Flat Lands, Hilly, Curves: the pieces holes are made of.",
                "Portal Walls: the screen's sides warp the ball across."
            }),
            ("Modifiers 2", new[]
            {
                "Sticky Ball: the ball sticks where it first lands.",
                "No Grow: the ball keeps its size.",
                "Invisiball: the ball shows only when it hits something.",
                "Random: new modifiers every hole. Inverted: growing shrinks."
            })
        };

        private static readonly (string name, string[] lines)[] Guides =
        {
            ("Touch", new[] { "Drag and release to shoot.", "Three fingers cancel a shot.", "Tap the buttons to zoom, see the scorecard or pause." }),
            ("Xbox 360", new[] { "Right stick: aim, then release the aim button to shoot.", "A: select, B: back.", "Zoom, Scorecard and Pause on the shoulder and Start buttons." }),
            ("DualShock 4", new[] { "Right stick: aim, then release the aim button to shoot.", "Cross: select, Circle: back.", "Zoom, Scorecard and Pause on the shoulder and Options buttons." }),
            ("Keyboard and Mouse", new[] { "Drag with the left button and release to shoot.", "Right click cancels a shot.", "Click the buttons to zoom, see the scorecard or pause." }),
            ("Phone", new[] { "Aim with the joystick on your phone and let go to shoot.", "Your phone's buttons zoom, show the scorecard and pause." })
        };

        private void HelpPanel()
        {
            var (holder, panel) = Holder("Help");
            _helpPanel = panel;
            _help = holder.AddComponent<HelpMenu>();
            var page = ArrowToggle("Page", panel, "Controls", () => _help.ChangeHelpPage(-1), () => _help.ChangeHelpPage(1), .3f, .86f, .7f, .95f);
            _helpFirst = page.Row;
            var pagesArea = Ui("Pages", panel, .05f, .12f, .95f, .84f);
            var pages = new List<GameObject>();
            foreach (var (title, lines) in HelpPages)
            {
                var p = Ui(title, pagesArea);
                for (int i = 0; i < lines.Length; i++) Label("Line " + (i + 1), p, lines[i], 0, 1 - (i + 1) * .2f, 1, 1 - i * .2f);
                pages.Add(p);
            }
            var guides = new List<GameObject>();
            foreach (var (name, lines) in Guides)
            {
                var g = Ui(name, pages[0]);
                for (int i = 0; i < lines.Length; i++) Label("Line " + (i + 1), g, lines[i], 0, 1 - (i + 1) * .25f, 1, 1 - i * .25f);
                g.SetActive(false);
                guides.Add(g);
            }
            _helpBack = Button("Back", panel, "Back", () => Switch(_helpPanel, _mainPanel, _mainHelp.gameObject), .35f, .01f, .65f, .1f);
            _help.Set("_helpPageNumber", page.Value).Set("_helpPages", pages).Set("_helpControls", guides);
            LinkNavigation(panel);
            panel.SetActive(false);
        }

        private void InfoPanels()
        {
            var (holder, panel) = Holder("More Info");
            _infoPanel = panel;
            _info = holder.AddComponent<MoreInfoMenu>();
            Heading("Title", panel, "More Info", .2f, .85f, .8f, .95f);
            Label("About", panel, "A mini golf game of growing balls and made-up holes.", .1f, .6f, .9f, .8f);
            _infoCredits = Button("Credits", panel, "Credits", () => Switch(_infoPanel, _creditsPanel, _creditsBack.gameObject), .35f, .42f, .65f, .52f);
            Button("Website", panel, "Website", () => _info.FollowLink("https://example.com/"), .35f, .28f, .65f, .38f);
            _infoBack = Button("Back", panel, "Back", () => Switch(_infoPanel, _mainPanel, _mainInfo.gameObject), .35f, .01f, .65f, .1f);
            LinkNavigation(panel);
            panel.SetActive(false);

            var (credits, creditsPanel) = Holder("Credits");
            _creditsPanel = creditsPanel;
            credits.AddComponent<CreditsMenu>();
            Heading("Title", creditsPanel, "Credits", .2f, .85f, .8f, .95f);
            Label("Music", creditsPanel, "Music: Readers! Do You Read?; Unfoldment, Revealment, Evolution, Exposition, Integration, Arson; Out of the Skies, Under the Earth", .1f, .5f, .9f, .8f);
            Label("Note", creditsPanel, "This build plays silent placeholder clips in their place.", .1f, .35f, .9f, .5f);
            _creditsBack = Button("Back", creditsPanel, "Back", () => Switch(_creditsPanel, _infoPanel, _infoCredits.gameObject), .35f, .01f, .65f, .1f);
            LinkNavigation(creditsPanel);
            creditsPanel.SetActive(false);
        }

        /// <summary>"Select" and "Back" prompts, an icon for each controller type beside each.</summary>
        private void Prompts()
        {
            var holder = Ui("Button Prompts", _canvas);
            var panel = Ui("Panel", holder);
            var prompts = holder.AddComponent<MenuButtonPrompts>();
            var icons = new Dictionary<string, List<GameObject>> { ["Xbox 360"] = new List<GameObject>(), ["Xbox One"] = new List<GameObject>(), ["DualShock 4"] = new List<GameObject>() };
            Text Prompt(string name, string label, string xbox, string ps, float xMin, float xMax)
            {
                var group = Ui(name, panel, xMin, .92f, xMax, .99f);
                icons["Xbox 360"].Add(Label("Xbox 360", group, xbox, 0, 0, .3f, 1).gameObject);
                icons["Xbox One"].Add(Label("Xbox One", group, xbox, 0, 0, .3f, 1).gameObject);
                icons["DualShock 4"].Add(Label("DualShock 4", group, ps, 0, 0, .3f, 1).gameObject);
                return Label("Text", group, label, .32f, 0, 1, 1);
            }
            Prompt("Select", "Select", "A", "✕", .6f, .78f);
            var back = Prompt("Back", "Back", "B", "○", .8f, .98f);
            prompts.Set("_backPrompt", back)
                .Set("_xbox360Prompts", icons["Xbox 360"])
                .Set("_xboxOnePrompts", icons["Xbox One"])
                .Set("_ps4Prompts", icons["DualShock 4"])
                .Set("_quitPrompt", back.transform.parent.gameObject);
            panel.SetActive(false);
        }
    }
}
