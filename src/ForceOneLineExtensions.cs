/*
 * Keeps UI Text on a single line. Every overload funnels into the GameObject array overload, which
 * drops null and repeated objects, walks each object's Text components in its children (inactive
 * ones included), sets their line spacing to 100 and swaps ordinary spaces for non-breaking ones.
 * Each overload returns its input unchanged, so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class ForceOneLineExtensions
{
	public static Component ForceOneLine(this Component obj)
	{
		ForceOneLine(obj?.gameObject);
		return obj;
	}

	public static List<Component> ForceOneLine(this List<Component> objects)
	{
		ForceOneLine(objects?.ToArray());
		return objects;
	}

	public static IEnumerable<Component> ForceOneLine(this IEnumerable<Component> objects)
	{
		ForceOneLine(objects?.ToArray());
		return objects;
	}

	public static Component[] ForceOneLine(this Component[] objects)
	{
		// Nulls are dropped before gameObject is read, and the resulting sequence goes through the
		// IEnumerable overload, which copies it to an array.
		ForceOneLine(objects?.Where(obj => obj != null).Select(obj => obj.gameObject));
		return objects;
	}

	public static GameObject ForceOneLine(this GameObject go)
	{
		ForceOneLine(new GameObject[]{go});
		return go;
	}

	public static List<GameObject> ForceOneLine(this List<GameObject> gameObjects)
	{
		ForceOneLine(gameObjects?.ToArray());
		return gameObjects;
	}

	public static IEnumerable<GameObject> ForceOneLine(this IEnumerable<GameObject> gameObjects)
	{
		ForceOneLine(gameObjects?.ToArray());
		return gameObjects;
	}

	public static GameObject[] ForceOneLine(this GameObject[] gameObjects)
	{
		GameObject[] validObjects = gameObjects?.Where(go => go != null).Distinct().ToArray();
		if(validObjects == null || validObjects.Length == 0)
		{
			return gameObjects;
		}

		foreach(GameObject current in validObjects)
		{
			foreach(Text text in current.GetComponentsInChildren<Text>(true))
			{
				text.lineSpacing = 100f;
				text.text = ForceOneLine(text.text);
			}
		}

		return gameObjects;
	}

	public static string ForceOneLine(this string str)
	{
		// U+00A0 is a non-breaking space, so the text layout cannot wrap at these positions.
		return str.Replace(" ", "\u00A0");
	}
}
