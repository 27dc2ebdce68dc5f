// Building blocks for the scenes: what the Unity editor does when it lays out a scene file.
// Objects with readable names, RectTransforms by anchors, UI parts, and serialized fields set by
// name (each name is checked, so a renamed field fails loudly).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static class SceneKit
    {
        /// <summary>A plain object under parent (null for a scene root).</summary>
        public static GameObject Obj(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        public static GameObject Obj(string name, GameObject parent, params Type[] components) =>
            Obj(name, parent == null ? null : parent.transform, components);

        /// <summary>A UI object filling the part of its parent between the anchors (fractions of the parent's rect).</summary>
        public static GameObject Ui(string name, GameObject parent, float xMin = 0, float yMin = 0, float xMax = 1, float yMax = 1)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent.transform, false);
            var rt = (RectTransform)go.transform;
            rt.anchorMin = new Vector2(xMin, yMin);
            rt.anchorMax = new Vector2(xMax, yMax);
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        public static Text Label(string name, GameObject parent, string text, float xMin = 0, float yMin = 0, float xMax = 1, float yMax = 1)
        {
            var t = Ui(name, parent, xMin, yMin, xMax, yMax).AddComponent<Text>();
            t.text = text;
            t.fontSize = 30;
            t.alignment = TextAnchor.MiddleCenter;
            return t;
        }

        /// <summary>A button with an Image and a child Text "Text"; onClick runs the action.</summary>
        public static Button Btn(string name, GameObject parent, string label, UnityAction onClick, float xMin = 0, float yMin = 0, float xMax = 1, float yMax = 1) =>
            Btn<Button>(name, parent, label, onClick, xMin, yMin, xMax, yMax);

        public static T Btn<T>(string name, GameObject parent, string label, UnityAction onClick, float xMin = 0, float yMin = 0, float xMax = 1, float yMax = 1) where T : Button
        {
            var go = Ui(name, parent, xMin, yMin, xMax, yMax);
            go.AddComponent<Image>();
            var b = go.AddComponent<T>();
            if (label != null) Label("Text", go, label);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>Sets a serialized (usually private) field by name, searching base classes.</summary>
        public static T Set<T>(this T target, string field, object value) where T : class
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, Convert(value, f.FieldType));
                return target;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>Reads a field by name, searching base classes (for tests and checks).</summary>
        public static object Get(this object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            // Lists and arrays given as any sequence of the element type.
            if (value is System.Collections.IEnumerable seq && !(value is string))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
                var items = seq.Cast<object>().Select(v => Convert(v, element)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            // A GameObject given where one of its components is wanted, or the other way round.
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type) ?? throw new ArgumentException($"{go.name} has no {type.Name}");
            if (value is Component c && type == typeof(GameObject)) return c.gameObject;
            if (type == typeof(LayerMask) && value is int mask) return (LayerMask)mask;
            return System.Convert.ChangeType(value, type);
        }
    }
}
