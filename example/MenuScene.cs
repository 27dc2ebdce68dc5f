// The "Menu" scene, built in code as Unity would load it from the scene file.
// Top level, in the order their Awake runs: SocialSystemToggle (with its inactive "GameJoltAPI" and
// "AirConsole" children; AirConsoleSettings rides on the latter), GameSettings, Music (KeepMusic), Main Camera
// (CameraSet), EventSystem, Menu Properties (GeneralMenuProperties), Canvas (every menu, see
// MenuPanels.cs), Title Canvas (the title the expo mode fades in), Back Action (AndroidClose) and
// Course, the decorative hole (HoleCreation, its balls and pieces: Pieces.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    public static class MenuScene
    {
        /// <summary>The three placeholder clips' lengths in seconds, in playlist order.</summary>
        public static readonly int[] TrackSeconds = { 60, 75, 45 };

        public static void Build(Options options)
        {
            new MenuBuild(options).Run();
        }
    }

    /// <summary>One build of the scene; the panels it makes refer to each other through its fields.</summary>
    internal partial class MenuBuild
    {
        private readonly Options _options;
        private GameObject _canvas;
        private readonly List<TextColorAdjust> _titles = new List<TextColorAdjust>();

        public MenuBuild(Options options)
        {
            _options = options;
        }

        public void Run()
        {
            SocialToggle();
            Obj("GameSettings").AddComponent<GameSettings>();
            Music();

            var camera = Obj("Main Camera");
            camera.tag = "MainCamera";
            var cam = camera.AddComponent<Camera>();
            cam.orthographic = true;
            camera.AddComponent<AudioListener>();
            camera.AddComponent<CameraSet>();

            var events = Obj("EventSystem");
            var eventSystem = events.AddComponent<EventSystem>();

            // Before the canvas, so its Update sees a selection before the prompts clear it.
            var properties = Obj("Menu Properties").AddComponent<GeneralMenuProperties>();

            _canvas = Ui("Canvas", null);
            _canvas.AddComponent<Canvas>();
            var scaler = _canvas.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.matchWidthOrHeight = .5f;
            _canvas.AddComponent<GraphicRaycaster>();
            var canvasAlpha = _canvas.AddComponent<CanvasGroup>();
            _canvas.AddComponent<BestFit>();
            Panels();
            eventSystem.firstSelectedGameObject = _mainSingle.gameObject;

            var titleCanvas = Ui("Title Canvas", null);
            titleCanvas.AddComponent<Canvas>();
            var titleScaler = titleCanvas.AddComponent<CanvasScaler>();
            titleScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            titleScaler.referenceResolution = new Vector2(1920, 1080);
            var title = Ui("Title", titleCanvas);
            var titleAlpha = title.AddComponent<CanvasGroup>();
            titleAlpha.alpha = 0;
            _titles.Add(TitleColour(MenuKit.Heading("Text", title, "Mini Golf", .1f, .55f, .9f, .9f)));
            properties.Set("_canvasAlpha", canvasAlpha).Set("_titleAlpha", titleAlpha);

            Obj("Back Action").AddComponent<AndroidClose>().Set("_backButtons", _backButtons);

            // The decorative hole, rebuilt every 8 s; the titles turn dark or light with its sky.
            Pieces.AddHoleCreation(Obj("Course").transform, _titles);
        }

        /// <summary>A title over the sky: white on a dark one, black on a light one.</summary>
        private static TextColorAdjust TitleColour(Text title) =>
            title.gameObject.AddComponent<TextColorAdjust>().Set("_checkBack", true).Set("_mark", .5f);

        /// <summary>First, since every other Awake reads its flags.</summary>
        private void SocialToggle()
        {
            var social = Obj("SocialSystemToggle");
            social.AddComponent<SocialSystemToggle>()
                .Set("_gameJolt", _options.Has("gamejolt"))
                .Set("_googlePlay", _options.Has("googleplay"))
                .Set("_kartridge", _options.Has("kartridge"))
                .Set("_airConsole", _options.Has("airconsole"))
                .Set("_expoMode", _options.Has("expo"));
            SocialLists.Fill(social.GetComponent<SocialSystemToggle>());
            var jolt = Obj("GameJoltAPI", social);
            jolt.SetActive(false);
            jolt.AddComponent<GameJolt.API.GameJoltAPI>();
            var air = Obj("AirConsole", social);
            air.SetActive(false);
            air.AddComponent<NDream.AirConsole.AirConsole>();
            // Kept with the plug-in across scene loads: it follows every scene (sceneLoaded) and
            // keeps resending the views and the background colour in play too.
            air.AddComponent<AirConsoleSettings>();
        }

        private void Music()
        {
            var music = Obj("Music");
            music.AddComponent<AudioSource>();
            var clips = new AudioClip[MenuScene.TrackSeconds.Length];
            for (int i = 0; i < clips.Length; i++)
                clips[i] = AudioClip.Create("Track " + (i + 1), MenuScene.TrackSeconds[i] * 44100, 2, 44100, false);
            music.AddComponent<KeepMusic>().Set("_musicArray", clips);
        }
    }
}
