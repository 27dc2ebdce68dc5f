// One run of the game as a player starts it: loads the prefs file, registers the scenes, opens
// "Menu" and carries out the example's commands, printing what they show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public class Game
    {
        private readonly Options _options;
        private readonly TextWriter _out;

        public Game(Options options, TextWriter output)
        {
            _options = options;
            _out = output;
        }

        public bool Ended { get; private set; }

        public void Start()
        {
            PlayerPrefs.Load(_options.PrefsFile);
            Phones.Load(_options.PrefsFile);
            Engine.SceneBuilders["Menu"] = () => MenuScene.Build(_options);
            Engine.SceneBuilders["Main Scene"] = () => MainScene.Build(_options);
            Engine.LoadFirstScene("Menu");
            Engine.Frame();
            Engine.Broadcast("OnApplicationFocus", true);
        }

        public void Stop()
        {
            Engine.Exit();
            PlayerPrefs.Save();
            Phones.Save(_options.PrefsFile);
        }

        public void Execute(string line)
        {
            var hash = line.IndexOf('#');
            if (hash >= 0) line = line.Substring(0, hash);
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            try
            {
                Run(words[0].ToLowerInvariant(), words.Skip(1).ToArray(), line.Trim());
            }
            catch (FormatException)
            {
                _out.WriteLine($"bad number in: {line.Trim()}");
            }
            catch (IndexOutOfRangeException)
            {
                _out.WriteLine($"missing argument in: {line.Trim()}");
            }
            if (Engine.QuitRequested) Ended = true;
        }

        private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        private void Run(string command, string[] args, string line)
        {
            switch (command)
            {
                case "frames":
                    Engine.Frames((int)Number(args[0]));
                    break;
                case "wait":
                    Engine.Seconds(Number(args[0]));
                    break;
                case "show":
                    Show();
                    break;
                case "click":
                    Click(Rest(line, 1));
                    break;
                case "type":
                    Type(args[0], args.Length > 1 ? Rest(line, 2) : string.Empty);
                    break;
                case "select":
                    var target = FindObject(Rest(line, 1), go => true);
                    if (target == null) return;
                    EventSystem.current.SetSelectedGameObject(target);
                    Engine.Frame();
                    break;
                case "press":
                    var button = Rest(line, 1);
                    if (!Buttons.Contains(button))
                    {
                        _out.WriteLine($"unknown button: {button}");
                        return;
                    }
                    Input.Tap(button);
                    Engine.Frame();
                    break;
                case "axis":
                    var axis = string.Join(" ", args.Take(args.Length - 1));
                    if (!Axes.Contains(axis))
                    {
                        _out.WriteLine($"unknown axis: {axis}");
                        return;
                    }
                    Input.SetAxis(axis, Number(args[args.Length - 1]));
                    break;
                case "key":
                    if (!Enum.TryParse(args[0], out KeyCode key))
                    {
                        _out.WriteLine($"unknown key: {args[0]}");
                        return;
                    }
                    Input.Tap(key.ToString());
                    Engine.Frame();
                    break;
                case "mouse":
                    Mouse(args[0], Number(args[1]), Number(args[2]));
                    break;
                case "resize":
                    Screen.SetResolution((int)Number(args[0]), (int)Number(args[1]), Screen.fullScreen);
                    Engine.Frame();
                    break;
                case "phone":
                    Phones.Run(args, line, _out);
                    Engine.Frame();
                    break;
                case "quit":
                    Ended = true;
                    break;
                default:
                    _out.WriteLine($"unknown command: {command}");
                    break;
            }
        }

        private static readonly string[] Buttons = { "Submit", "Cancel", "Pause", "Zoom", "Scorecard", "Aim Button" };
        private static readonly string[] Axes = { "Horizontal", "Vertical", "Aim Stick H", "Aim Stick V", "Mouse X" };

        private static string Rest(string line, int skip)
        {
            var parts = line.Split(' ', skip + 1, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > skip ? parts[skip].Trim() : throw new IndexOutOfRangeException();
        }

        private void Mouse(string action, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            switch (action)
            {
                case "down": Input.Press("mouse 0"); break;
                case "up": Input.Release("mouse 0"); break;
                case "move": break;
                default:
                    _out.WriteLine($"unknown mouse action: {action}");
                    return;
            }
            Engine.Frame();
        }

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>An active object by full path, path ending or unique name; prints a line when none or several fit.</summary>
        private GameObject FindObject(string name, Func<GameObject, bool> fits)
        {
            var all = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(fits).ToList();
            var found = all.Where(g => PathOf(g.transform) == name).ToList();
            if (found.Count == 0) found = all.Where(g => PathOf(g.transform).EndsWith("/" + name)).ToList();
            if (found.Count == 1) return found[0];
            _out.WriteLine(found.Count == 0 ? $"no such object: {name}" : $"ambiguous name: {name} ({string.Join(", ", found.Select(g => PathOf(g.transform)))})");
            return null;
        }

        private void Click(string name)
        {
            var go = FindObject(name, g => g.GetComponent<Button>() != null);
            if (go == null) return;
            var button = go.GetComponent<Button>();
            if (!button.IsInteractable())
            {
                _out.WriteLine($"not interactable: {name}");
                return;
            }
            EventSystem.current?.SetSelectedGameObject(go);
            button.onClick.Invoke();
            Engine.Frame();
        }

        private void Type(string name, string text)
        {
            var go = FindObject(name, g => g.GetComponent<InputField>() != null);
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (!field.IsInteractable())
            {
                _out.WriteLine($"not interactable: {name}");
                return;
            }
            // Selecting focuses the field; ending the edit unfocuses it and raises onEndEdit, as on the host.
            EventSystem.current?.SetSelectedGameObject(go);
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            Engine.Frame();
        }

        /// <summary>A pop-up rests out of view until its "AwardPopUp" clip plays it in (and out again).</summary>
        private static bool OutOfView(GameObject go) =>
            go.GetComponentsInParent<Animation>().Any(a => a["AwardPopUp"] != null && !a.IsPlaying("AwardPopUp"));

        /// <summary>A colour as RRGGBBAA.</summary>
        private static string Colour(Color c) => ColorUtility.ToHtmlStringRGB(c) + ((int)Math.Round(Mathf.Clamp01(c.a) * 255)).ToString("X2");

        private void Show()
        {
            var o = new StringBuilder();
            o.AppendLine($"scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
            var selected = EventSystem.current?.currentSelectedGameObject;
            o.AppendLine($"selected: {(selected ? PathOf(selected.transform) : "none")}");
            foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                // A canvas group faded right out hides what is under it.
                if (go.GetComponentsInParent<CanvasGroup>().Aggregate(1f, (a, g) => a * g.alpha) <= 0) continue;
                var field = go.GetComponent<InputField>();
                if (field != null) o.AppendLine($"{PathOf(go.transform)} = \"{field.text}\" (input)");
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled && go.GetComponentInParent<InputField>() == null && !OutOfView(go)) o.AppendLine($"{PathOf(go.transform)} = \"{text.text}\" (size {text.fontSize}, colour {Colour(text.color)})");
                var button = go.GetComponent<Button>();
                if (button != null && !button.IsInteractable()) o.AppendLine($"{PathOf(go.transform)} (not interactable)");
            }
            if (BallProperties.CurrentBall)
            {
                var p = BallProperties.CurrentBall.transform.position;
                o.AppendLine($"ball: {p.x:F2}, {p.y:F2}");
                o.AppendLine($"ball in play: {BallProperties.CurrentBall.name}, alpha {BallProperties.CurrentBall.GetComponent<SpriteRenderer>().color.a:0.##}");
                o.AppendLine($"hole: {BallProperties.HoleBounds.center.x:F2}, {BallProperties.HoleBounds.center.y:F2}");
                o.AppendLine($"camera size: {CameraSet.Camera.orthographicSize:F2}");
            }
            o.AppendLine($"volume: {AudioListener.volume:0.##}");
            _out.Write(o.ToString());
        }
    }
}
