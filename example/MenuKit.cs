// The menus' widgets, laid out as the menu scripts look them up: "Backdrop" labels, arrow toggles
// ("< value >" with an ArrowSelectHighlight), check rows (row / label / "Toggle" / "Box" / "Check"),
// input fields, and explicit navigation set from where the widgets sit, as the editor would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    public static class MenuKit
    {
        /// <summary>An arrow toggle: the selectable row, its value text and its two arrows.</summary>
        public class Arrows
        {
            public Button Row;
            public Text Value;
            public Button Left, Right;
        }

        /// <summary>A label on a plate, named "Backdrop" so the menus fit it.</summary>
        public static Text Backdrop(GameObject parent, string label, float xMin, float yMin, float xMax, float yMax)
        {
            var plate = Ui("Backdrop", parent, xMin, yMin, xMax, yMax);
            plate.AddComponent<Image>();
            return Label("Text", plate, label);
        }

        /// <summary>
        /// "name" / "Left" "&lt;", "Value", "Right" "&gt;": the row is the selectable (left and right on
        /// it step the value through its ArrowSelectHighlight); the arrows themselves are clicked, never
        /// navigated to. A row with no value text gets an empty "Value" area to fill.
        /// </summary>
        public static Arrows ArrowToggle(string name, GameObject parent, string value, UnityAction left, UnityAction right,
            float xMin, float yMin, float xMax, float yMax, bool valueText = true)
        {
            var row = Ui(name, parent, xMin, yMin, xMax, yMax);
            row.AddComponent<Image>();
            var button = row.AddComponent<CustomButton>();
            var l = Btn("Left", row, "<", left, 0, 0, .15f, 1);
            var center = Ui("Value", row, .15f, 0, .85f, 1);
            var text = valueText ? center.AddComponent<Text>() : null;
            if (text != null)
            {
                text.text = value;
                text.fontSize = 30;
                text.alignment = TextAnchor.MiddleCenter;
            }
            var r = Btn("Right", row, ">", right, .85f, 0, 1, 1);
            NoNavigation(l);
            NoNavigation(r);
            row.AddComponent<ArrowSelectHighlight>()
                .Set("_leftArrow", l)
                .Set("_rightArrow", r)
                .Set("_centerObjects", new[] { (RectTransform)center.transform });
            return new Arrows { Row = button, Value = text, Left = l, Right = r };
        }

        /// <summary>
        /// A check row: "name" / "Text" (the label, left aligned) and "Toggle" (the button) / "Box" /
        /// "Check" (a "✓" when on). Returns the Check text; its button is two levels up.
        /// </summary>
        public static Text CheckRow(string name, GameObject parent, string label, bool on, Func<Text, UnityAction> onClick,
            float xMin, float yMin, float xMax, float yMax)
        {
            var row = Ui(name, parent, xMin, yMin, xMax, yMax);
            var text = Label("Text", row, label, 0, 0, .75f, 1);
            text.alignment = TextAnchor.MiddleLeft;
            var toggle = Btn<CustomButton>("Toggle", row, null, null, .8f, 0, 1, 1);
            var box = Ui("Box", toggle.gameObject, .1f, .1f, .9f, .9f);
            box.AddComponent<Image>();
            var check = Label("Check", box, on ? "✓" : string.Empty);
            toggle.onClick.AddListener(onClick(check));
            return check;
        }

        public static Button Button(string name, GameObject parent, string label, UnityAction onClick,
            float xMin, float yMin, float xMax, float yMax) =>
            Btn<CustomButton>(name, parent, label, onClick, xMin, yMin, xMax, yMax);

        /// <summary>An input field with its "Text" child as the text component.</summary>
        public static InputField Field(string name, GameObject parent, string text, float xMin, float yMin, float xMax, float yMax)
        {
            var go = Ui(name, parent, xMin, yMin, xMax, yMax);
            go.AddComponent<Image>();
            var field = go.AddComponent<CustomInputField>();
            var label = Label("Text", go, text, .05f, 0, .95f, 1);
            field.textComponent = label;
            field.text = text;
            return field;
        }

        public static Text Heading(string name, GameObject parent, string text, float xMin, float yMin, float xMax, float yMax)
        {
            var t = Label(name, parent, text, xMin, yMin, xMax, yMax);
            t.fontSize = 40;
            return t;
        }

        /// <summary>Runs an action whenever the object is selected, as an EventTrigger's Select entry does.</summary>
        public static void OnSelect(Component target, UnityAction action) =>
            target.gameObject.AddComponent<SelectTrigger>().Selected.AddListener(action);

        public static void NoNavigation(Selectable s)
        {
            var nav = s.navigation;
            nav.mode = Navigation.Mode.None;
            s.navigation = nav;
        }

        public static void Select(GameObject go) => EventSystem.current.SetSelectedGameObject(go);

        /// <summary>Hides one panel and shows another, selecting an object in it.</summary>
        public static void Switch(GameObject from, GameObject to, GameObject select)
        {
            from.SetActive(false);
            to.SetActive(true);
            Select(select);
        }

        /// <summary>
        /// Sets explicit navigation between the selectables under root (hidden and disabled ones
        /// included, as the editor links them; the menus skip those at run time), each direction to the
        /// best one that way by Unity's automatic rule. Arrow toggles get no left or right neighbour,
        /// since left and right change their value. Selectables set to no navigation are left out.
        /// </summary>
        public static void LinkNavigation(GameObject root)
        {
            var all = root.GetComponentsInChildren<Selectable>(true).Where(s => s.navigation.mode != Navigation.Mode.None).ToList();
            var rects = all.ToDictionary(s => s, s => Place((RectTransform)s.transform));
            foreach (var s in all)
            {
                var nav = new Navigation { mode = Navigation.Mode.Explicit };
                nav.selectOnUp = Best(s, Vector2.up, all, rects);
                nav.selectOnDown = Best(s, Vector2.down, all, rects);
                if (s.GetComponent<ArrowSelectHighlight>() == null)
                {
                    nav.selectOnLeft = Best(s, Vector2.left, all, rects);
                    nav.selectOnRight = Best(s, Vector2.right, all, rects);
                }
                s.navigation = nav;
            }
        }

        private static Selectable Best(Selectable from, Vector2 dir, List<Selectable> all, Dictionary<Selectable, Rect> rects)
        {
            var r = rects[from];
            var edge = r.center + Vector2.Scale(r.size, dir * .5f);
            Selectable best = null;
            var bestScore = float.NegativeInfinity;
            foreach (var s in all)
            {
                if (s == from) continue;
                var v = rects[s].center - edge;
                var dot = Vector2.Dot(dir, v);
                if (dot <= 0) continue;
                var score = dot / v.sqrMagnitude;
                if (score > bestScore)
                {
                    bestScore = score;
                    best = s;
                }
            }
            return best;
        }

        /// <summary>Where a rect sits on a 16:9 screen, from the anchors down from its canvas.</summary>
        private static Rect Place(RectTransform rt)
        {
            var min = Vector2.zero;
            var size = new Vector2(16, 9);
            var chain = new List<RectTransform>();
            for (var t = rt; t != null && t.GetComponent<Canvas>() == null; t = t.parent as RectTransform) chain.Add(t);
            chain.Reverse();
            foreach (var t in chain)
            {
                min += Vector2.Scale(size, t.anchorMin);
                size = Vector2.Scale(size, t.anchorMax - t.anchorMin);
            }
            return new Rect(min, size);
        }
    }

    /// <summary>Stands where Unity's EventTrigger would, with a Select entry only.</summary>
    public class SelectTrigger : MonoBehaviour, ISelectHandler
    {
        public readonly UnityEvent Selected = new UnityEvent();

        public void OnSelect(BaseEventData eventData) => Selected.Invoke();
    }
}
