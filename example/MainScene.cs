// "Main Scene", the play scene, built in code as Unity would load it from the scene file.
//
// What a player clicks: on the HUD "Zoom", "Scorecard" and "Pause"; in the pause menu "Resume",
// "Settings", "Restart" and "Main Menu"; on the scorecard "Close" (mid-round), "Play Again", "Menu"
// and "Leaderboard" (Google Play only); the pop-ups ("Award Pop Up", "Player Pop Up", "Stuck Pop Up")
// close early when clicked. The ball is aimed by a mouse drag or the aim stick and Aim Button.
// SocialSystemToggle and KeepMusic come alive from the menu (DontDestroyOnLoad) and are not built here.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;
using Button = UnityEngine.UI.Button;

namespace Example
{
    public static class MainScene
    {
        private static readonly string[] PromptTypes = { "Xbox 360", "DualShock 4", "Xbox One" };

        public static void Build(Options options)
        {
            // GameSettings switches between mouse and controller in play; one is built here unless
            // one lives on from the menu.
            if (Object.FindObjectOfType<GameSettings>() == null) Obj("Game Settings").AddComponent<GameSettings>();

            var camera = Obj("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.GetComponent<Camera>().orthographic = true;
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<CameraSet>();

            Obj("EventSystem").AddComponent<EventSystem>();

            var prompts = PromptTypes.ToDictionary(t => t, t => new List<GameObject>());

            // The canvas holds GameUI; "HUD" is the part hidden when the round ends.
            var canvas = Ui("Canvas", null);
            canvas.AddComponent<Canvas>();
            var scaler = canvas.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            canvas.AddComponent<GraphicRaycaster>();
            canvas.AddComponent<BestFit>();

            var border = Ui("Multi Border", canvas).AddComponent<Image>();
            border.color = Color.black;

            var hud = Ui("HUD", canvas);
            var holeText = HudText("Hole", hud, 0.01f, 0.92f, 0.3f, 0.99f);
            var shotText = HudText("Shot", hud, 0.01f, 0.85f, 0.3f, 0.92f);
            var leftText = HudText("Left", hud, 0.01f, 0.78f, 0.3f, 0.85f);
            var scoreText = HudText("Score", hud, 0.01f, 0.71f, 0.3f, 0.78f);
            var shotPower = HudText("Shot Power", hud, 0.35f, 0.9f, 0.65f, 0.99f);

            var topButtons = Ui("Top Buttons", hud, 0.7f, 0.9f, 0.99f, 0.99f);
            var gameUI = canvas.AddComponent<GameUI>();
            var scorecard = Ui("Scorecard", canvas).AddComponent<Scorecard>();
            var zoom = MenuKit.Button("Zoom", topButtons, "Zoom", gameUI.ToggleZoom, 0, 0, 0.32f, 1);
            var scorecardButton = MenuKit.Button("Scorecard", topButtons, "Scorecard", gameUI.ToggleScorecard, 0.34f, 0, 0.66f, 1);
            var pause = MenuKit.Button("Pause", topButtons, "Pause", GameUI.ShowPause, 0.68f, 0, 1, 1);

            // Controller prompts: a glyph per controller type and a label, shown in controller mode.
            var controllerPrompt = Ui("Controller Prompt", hud, 0.7f, 0.8f, 0.99f, 0.9f);
            var zoomPrompt = Prompt("Zoom Prompt", controllerPrompt, prompts, 0, 0.32f);
            var zoomPromptText = Label("Zoom Prompt Text", controllerPrompt, "Zoom", 0, 0, 0.32f, 0.5f);
            var scorecardPrompt = Prompt("Scorecard Prompt", controllerPrompt, prompts, 0.34f, 0.66f);
            var scorecardPromptText = Label("Scorecard Prompt Text", controllerPrompt, "Scorecard", 0.34f, 0, 0.66f, 0.5f);
            var quitPrompt = Prompt("Pause Prompt", controllerPrompt, prompts, 0.68f, 1);
            var quitPromptText = Label("Pause Prompt Text", controllerPrompt, "Pause", 0.68f, 0, 1, 0.5f);
            controllerPrompt.SetActive(false);

            // Pause menu, and the settings page it opens.
            var quitMenu = Ui("Pause Menu", canvas, 0.3f, 0.2f, 0.7f, 0.8f);
            quitMenu.AddComponent<Image>();
            Label("Title", quitMenu, "Paused", 0.1f, 0.82f, 0.9f, 0.97f);
            var resume = MenuKit.Button("Resume", quitMenu, "Resume", GameUI.HideMenu, 0.1f, 0.62f, 0.9f, 0.77f);
            var settingsButton = MenuKit.Button("Settings", quitMenu, "Settings", null, 0.1f, 0.43f, 0.9f, 0.58f);
            var restart = MenuKit.Button("Restart", quitMenu, "Restart", scorecard.Restart, 0.1f, 0.24f, 0.9f, 0.39f);
            MenuKit.Button("Main Menu", quitMenu, "Main Menu", gameUI.QuitToMenu, 0.1f, 0.05f, 0.9f, 0.2f);
            MenuKit.LinkNavigation(quitMenu);
            quitMenu.SetActive(false);

            // The settings page (SettingsPanel.cs): its "Panel" opens from the pause menu; Back closes it.
            var settingsMenu = SettingsPanel.Build(canvas, GameUI.HideMenu);
            var settings = settingsMenu.transform.Find("Panel").gameObject;
            settingsButton.onClick.AddListener(() =>
            {
                settings.SetActive(true);
                settingsMenu.SetProfile();
                var screen = settings.transform.Find("Screen");
                MenuKit.Select((screen.gameObject.activeSelf ? screen.Find("Pre Change/Resolution") : settings.transform.Find("Volume Row/Volume")).gameObject);
            });

            // The scorecard: mid-round "Current scores" with Close, at the end the result with Play
            // Again and Menu. Hole numbers, scores and totals are cloned from "Number" into "Table".
            var card = Ui("Card", scorecard.gameObject, 0.05f, 0.05f, 0.95f, 0.95f);
            card.AddComponent<Image>();
            var title = Label("Title", card, "Current scores", 0.1f, 0.87f, 0.9f, 0.97f);
            var modeText = Label("Mode", card, "", 0.1f, 0.8f, 0.9f, 0.87f);
            var seedText = Label("Seed", card, "", 0.1f, 0.73f, 0.9f, 0.8f);
            var table = Ui("Table", card, 0.02f, 0.36f, 0.98f, 0.72f);
            var singleLabels = Ui("Single Labels", table);
            Label("Hole", singleLabels, "Hole", 0, 0.6f, 0.08f, 0.8f);
            Label("Score", singleLabels, "Score", 0, 0.4f, 0.08f, 0.6f);
            Label("Par", singleLabels, "Par", 0, 0.2f, 0.08f, 0.4f);
            singleLabels.SetActive(false);
            var multiLabels = Ui("Multi Labels", table);
            Label("Hole", multiLabels, "Hole", 0, 0.8f, 0.1f, 1);
            var backdrops = new List<Image>();
            var titles = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                backdrops.Add(Ui("Backdrop " + (i + 1), multiLabels, 0, 0.6f - 0.2f * i, 1, 0.8f - 0.2f * i).AddComponent<Image>());
                titles.Add(Label("Player " + (i + 1), multiLabels, "", 0, 0.6f - 0.2f * i, 0.1f, 0.8f - 0.2f * i).gameObject);
            }
            multiLabels.SetActive(false);
            var total = Label("Total", table, "Total", 0.9f, 0.6f, 0.975f, 0.8f);
            var bestScore = Label("Best Score", card, "", 0.1f, 0.26f, 0.48f, 0.34f);
            var finalScore = Label("Final Score", card, "", 0.52f, 0.26f, 0.9f, 0.34f);
            var buttons = Ui("Buttons", card, 0.1f, 0.05f, 0.9f, 0.2f);
            buttons.AddComponent<CanvasGroup>();
            var leaderboard = MenuKit.Button("Leaderboard", buttons, "Leaderboard", scorecard.ShowLeaderboard, 0, 0, 0.3f, 1);
            var playAgain = MenuKit.Button("Play Again", buttons, "Play Again", scorecard.Restart, 0.35f, 0, 0.65f, 1);
            MenuKit.Button("Menu", buttons, "Menu", gameUI.QuitToMenu, 0.7f, 0, 1, 1);
            // Sharing has no script behind it in this build; the object stays hidden.
            var share = Ui("Share", buttons, 0.7f, 1.05f, 1, 1.5f);
            share.SetActive(false);
            var close = MenuKit.Button("Close", card, "Close", gameUI.ToggleScorecard, 0.35f, 0.05f, 0.65f, 0.2f);
            close.gameObject.AddComponent<CanvasGroup>();
            var menuSelectPrompt = Prompt("Menu Select Prompt", card, prompts, 0.02f, 0.08f, 0.02f, 0.12f);
            var templates = Ui("Templates", scorecard.gameObject);
            var number = Label("Number", templates, "");
            templates.SetActive(false);
            MenuKit.LinkNavigation(card);
            card.SetActive(false);

            // Pop-ups: each plays its clip in, holds and goes out; a click sends it out at once.
            var playerPopUp = Ui("Player Pop Up", canvas, 0.35f, 0.6f, 0.65f, 0.7f);
            var playerPopUpBack = playerPopUp.AddComponent<Image>();
            var playerPopUpText = Label("Text", playerPopUp, "");
            var playerPopUpAnim = PopUpAnimation(playerPopUp, "AwardPopUp", 4);
            DismissOnClick(playerPopUp, gameUI, playerPopUpAnim);

            var modPopUp = Ui("Modifier Pop Up", canvas, 0.3f, 0.01f, 0.7f, 0.07f);
            modPopUp.AddComponent<Image>();
            var modPopUpText = Label("Text", modPopUp, "");
            var modPopUpAnim = PopUpAnimation(modPopUp, "ModPopUp", 1);

            var stuckPopUp = Ui("Stuck Pop Up", canvas, 0.35f, 0.45f, 0.65f, 0.55f);
            stuckPopUp.AddComponent<Image>();
            Label("Text", stuckPopUp, "Ball stuck! Put back where it was hit from");
            var stuckPopUpAnim = PopUpAnimation(stuckPopUp, "AwardPopUp", 4);
            DismissOnClick(stuckPopUp, gameUI, stuckPopUpAnim);

            var awardPopUp = Ui("Award Pop Up", canvas, 0.6f, 0.05f, 0.99f, 0.2f);
            awardPopUp.AddComponent<Image>();
            var awardImage = Ui("Image", awardPopUp, 0.02f, 0.1f, 0.22f, 0.9f).AddComponent<Image>();
            var awardName = Label("Name", awardPopUp, "", 0.25f, 0.5f, 0.98f, 0.95f);
            var awardDescription = Label("Description", awardPopUp, "", 0.25f, 0.05f, 0.98f, 0.5f);
            var awardPopUpAnim = PopUpAnimation(awardPopUp, "AwardPopUp", 4);
            DismissOnClick(awardPopUp, gameUI, awardPopUpAnim);
            awardPopUp.SetActive(false);

            var menuPrompt = Prompt("Menu Prompt", canvas, prompts, 0.4f, 0.6f, 0, 0.05f);
            menuPrompt.SetActive(false);

            var tutorial = Ui("Tutorial", canvas, 0.3f, 0.3f, 0.7f, 0.6f).AddComponent<Tutorial>();
            var hint = Ui("Hint", tutorial.gameObject);
            var ballHint = PopUpAnimation(Ui("Ball", hint, 0.45f, 0.7f, 0.55f, 0.9f), "Ball", 3, true);
            ballHint.gameObject.AddComponent<Image>();
            var mouseHint = Hint("Mouse", hint, "Drag away from the ball to aim, let go to shoot", false);
            var touchHint = Hint("Touch", hint, "Drag away from the ball to aim, let go to shoot", false);
            var controllerHint = Hint("Controller", hint, "Aim with the aim stick, let go of the aim button to shoot", true);
            var airConsoleHint = Hint("AirConsole", hint, "Aim with the stick on your phone, then press Shoot", true);
            hint.SetActive(false);

            // The course: ground, balls, piece prefabs and HoleCreation; walls at the screen edges.
            var hudTexts = new[] { holeText, shotText, leftText, scoreText, shotPower }.Select(t => t.GetComponent<TextColorAdjust>()).ToList();
            Pieces.AddHoleCreation(Obj("Course").transform, hudTexts);
            var walls = new[] { Wall("Left Wall", -1), Wall("Right Wall", 1) };

            var offScreenArrow = Obj("Off Screen Arrow");
            offScreenArrow.AddComponent<SpriteRenderer>();
            var offScreenAimArrow = Obj("Off Screen Aim Arrow", offScreenArrow);
            offScreenAimArrow.AddComponent<SpriteRenderer>();
            offScreenAimArrow.SetActive(false);
            offScreenArrow.SetActive(false);

            var sounds = Obj("Sounds");
            Obj("Ball Properties").AddComponent<BallProperties>()
                .Set("_ballLayer", 1 << Pieces.BallLayer)
                .Set("_groundLayer", 1 << Pieces.GroundLayer)
                .Set("_groundAndWallLayer", (1 << Pieces.GroundLayer) | (1 << Pieces.WallLayer) | (1 << Pieces.PortalWallLayer))
                .Set("_offScreenAimArrow", offScreenAimArrow)
                .Set("_offScreenArrow", offScreenArrow)
                .Set("_shotPower", shotPower)
                .Set("_ballHitSound", Sound("Ball Hit", sounds, 0.2f))
                .Set("_ballHoledSound", Sound("Ball Holed", sounds, 1))
                .Set("_shotReadySound", Sound("Shot Ready", sounds, 0.3f))
                .Set("_walls", walls);

            gameUI
                .Set("_scoreText", scoreText)
                .Set("_shotText", shotText)
                .Set("_holeText", holeText)
                .Set("_leftText", leftText)
                .Set("_quitButton", pause)
                .Set("_quitMenu", quitMenu)
                .Set("_restartButton", restart)
                .Set("_settingsMenu", settings)
                .Set("_settingsButton", settingsButton)
                .Set("_gameUI", hud)
                .Set("_gameOverSound", Sound("Game Over", sounds, 2))
                .Set("_gameEndedSound", Sound("Game Ended", sounds, 2))
                .Set("_multiBorder", border)
                .Set("_achievementPopUp", awardPopUp)
                .Set("_achievementName", awardName)
                .Set("_achievementDescription", awardDescription)
                .Set("_achievementImage", awardImage)
                .Set("_popUp", awardPopUpAnim)
                .Set("_mpPopUp", playerPopUp)
                .Set("_mpPopText", playerPopUpText)
                .Set("_mpPopBackground", playerPopUpBack)
                .Set("_mpPopUpAnim", playerPopUpAnim)
                .Set("_multiColours", new List<Color> { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.95f, 0.85f, 0.2f), new Color(0.2f, 0.75f, 0.3f) })
                .Set("_modPopUp", modPopUp)
                .Set("_modPopText", modPopUpText)
                .Set("_modPopUpAnim", modPopUpAnim)
                .Set("_stuckPopUp", stuckPopUp)
                .Set("_stuckPopUpAnim", stuckPopUpAnim)
                .Set("_zoomButton", zoom)
                .Set("_scorecardButton", scorecardButton)
                .Set("_quitSelected", resume)
                .Set("_menuPrompt", menuPrompt)
                .Set("_zoomPrompt", zoomPrompt)
                .Set("_scorecardPrompt", scorecardPrompt)
                .Set("_quitPrompt", quitPrompt)
                .Set("_zoomPromptText", zoomPromptText)
                .Set("_scorecardPromptText", scorecardPromptText)
                .Set("_quitPromptText", quitPromptText)
                .Set("_controllerPrompt", controllerPrompt)
                .Set("_topButtons", topButtons)
                .Set("_xbox360Prompts", prompts["Xbox 360"])
                .Set("_ps4Prompts", prompts["DualShock 4"])
                .Set("_xboxOnePrompts", prompts["Xbox One"])
                .Set("_scorecard", scorecard)
                .Set("_graphicRaycaster", canvas.GetComponent<GraphicRaycaster>());

            scorecard
                .Set("_gameEndScreen", card)
                .Set("_gameEndText", title)
                .Set("_seedText", seedText)
                .Set("_modeText", modeText)
                .Set("_bestScoreText", bestScore)
                .Set("_finalScoreText", finalScore)
                .Set("_shareButton", share)
                .Set("_buttons", buttons)
                .Set("_closeButton", close)
                .Set("_scoreCardNumber", number)
                .Set("_totalPosition", total.rectTransform)
                .Set("_leaderboardButton", leaderboard)
                .Set("_menuSelectPrompt", menuSelectPrompt)
                .Set("_endSelected", playAgain)
                .Set("_midSelected", close)
                .Set("_singleScorecardText", singleLabels)
                .Set("_multiScorecardText", multiLabels)
                .Set("_mpPopUp", playerPopUp)
                .Set("_modPopUp", modPopUp)
                .Set("_stuckPopUp", stuckPopUp)
                .Set("_playerTitles", titles)
                .Set("_playerBackdrops", backdrops);

            tutorial
                .Set("_ball", ballHint)
                .Set("_mouse", mouseHint)
                .Set("_touch", touchHint)
                .Set("_controller", controllerHint)
                .Set("_airConsole", airConsoleHint);
        }

        /// <summary>A HUD text that turns white or black against the background behind it.</summary>
        private static Text HudText(string name, GameObject parent, float xMin, float yMin, float xMax, float yMax)
        {
            var text = Label(name, parent, "", xMin, yMin, xMax, yMax);
            text.alignment = TextAnchor.MiddleLeft;
            text.gameObject.AddComponent<TextColorAdjust>().Set("_checkBack", true).Set("_mark", 0.5f);
            return text;
        }

        /// <summary>A button glyph for each controller type (GameUI shows the chosen type's).</summary>
        private static GameObject Prompt(string name, GameObject parent, Dictionary<string, List<GameObject>> prompts, float xMin, float xMax, float yMin = 0.5f, float yMax = 1)
        {
            var prompt = Ui(name, parent, xMin, yMin, xMax, yMax);
            foreach (var type in PromptTypes)
            {
                var glyph = Ui(type, prompt);
                glyph.AddComponent<Image>();
                prompts[type].Add(glyph);
            }
            return prompt;
        }

        private static Animation PopUpAnimation(GameObject go, string clipName, float length, bool loop = false)
        {
            var animation = go.AddComponent<Animation>();
            var clip = new AnimationClip { name = clipName, length = length, legacy = true, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
            animation.AddClip(clip, clipName);
            animation.clip = clip;
            return animation;
        }

        private static void DismissOnClick(GameObject popUp, GameUI gameUI, Animation animation)
        {
            var button = popUp.AddComponent<Button>();
            button.onClick.AddListener(() => gameUI.EndPopUp(animation));
            MenuKit.NoNavigation(button);
        }

        /// <summary>A tutorial hint: a looping clip named after the input; controller hints scale their first child.</summary>
        private static Animation Hint(string name, GameObject parent, string text, bool child)
        {
            var go = Ui(name, parent, 0, 0, 1, 0.65f);
            var animation = PopUpAnimation(go, name, 3, true);
            Label(child ? "Stick" : "Text", go, text);
            go.SetActive(false);
            return animation;
        }

        /// <summary>A wall just outside the screen edge at x = side * 10.75, reaching well above the view.</summary>
        private static GameObject Wall(string name, int side)
        {
            var wall = Obj(name);
            wall.layer = Pieces.WallLayer;
            wall.transform.position = new Vector3(side * 11.25f, 95, 0);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 200);
            return wall;
        }

        private static AudioSource Sound(string name, GameObject parent, float seconds)
        {
            var source = Obj(name, parent).AddComponent<AudioSource>();
            source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
            return source;
        }
    }
}
