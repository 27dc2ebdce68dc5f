/*
 * Holds the chosen game mode, modifier set and seed choice in static fields that any menu can read
 * or change, and builds the display strings from them. The static constructor sizes
 * CourseModifiers and BallModifiers to one flag per enum member. Code throughout indexes these
 * lists by casting enum members to int, so those enum values must match list positions.
 * DefaultModifiers writes exactly the state that DefaultCheck accepts. SelectRandomModifiers
 * rerolls every field except RandomModifiers and InverseSizing, and it keeps at least one of
 * Flat_Lands, Hilly and Curves on.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class ModeSettings
{
    public static int Mode;

    public static int BallShapeModifier;
    public static int GravityModifier;
    public static List<bool> CourseModifiers;
    public static List<bool> BallModifiers;
    public static bool RandomModifiers;
    public static bool InverseSizing;

    public static int SeedType;
    public static int Seed;

    static ModeSettings()
    {
        CourseModifiers = new List<bool>();
        BallModifiers = new List<bool>();
        foreach (CourseModifier enumModifier in Enum.GetValues(typeof(CourseModifier)))
        {
            // Course modifiers numbered below 3 start on and the rest off, the same layout
            // DefaultModifiers restores.
            CourseModifiers.Add((int)enumModifier < 3);
        }

        foreach (BallModifier enumModifier in Enum.GetValues(typeof(BallModifier)))
        {
            BallModifiers.Add(false);
        }
    }

    /// <summary>
    /// Mode 6 is also the value GetModeName labels "Multiplayer".
    /// </summary>
    public static bool Multiplayer { get { return Mode == 6; } }

    public static string ModeName { get { return GetModeName(); } }

    public static string ModifierName
    {
        get
        {
            if (RandomModifiers)
            {
                // In random mode, inversion is the only fixed choice shown, so GetHoleModifierName
                // leaves it out when RandomModifiers is set.
                return InverseSizing ? "Inverted Ball Size, Random Modifier" : "Random Modifier";
            }
            else
            {
                return GetHoleModifierName();
            }
        }
    }

    /// <summary>
    /// With default modifiers, a trailing space remains, e.g. Mode 0 gives "18 Hole ".
    /// </summary>
    public static string ModeAndModifier { get { return ModeName + " " + (DefaultCheck() ? string.Empty : ModifierName); } }

    public static string SeedTypeName
    {
        get
        {
            // 0 is random, 1 is set, and any other value is daily.
            return SeedType == 0 ? "Random Seed" : SeedType == 1 ? "Set Seed" : "Daily Seed";
        }
    }

    public static string ModeAndSeed { get { return ModeName + " " + SeedTypeName; } }

    public static void DefaultModifiers()
    {
        BallShapeModifier = 0;
        GravityModifier = 0;
        for (int i = 0; i < CourseModifiers.Count; i++)
        {
            CourseModifiers[i] = i < 3;
        }
        for (int i = 0; i < BallModifiers.Count; i++)
        {
            BallModifiers[i] = false;
        }
        RandomModifiers = false;
        InverseSizing = false;
    }

    public static bool DefaultCheck()
    {
        // Any non-zero shape or gravity value, or random or inverse mode, fails at once. Otherwise
        // the first three course flags must be on, every later course flag off, and no ball flag
        // set.
        if (BallShapeModifier == 0 && GravityModifier == 0 && !RandomModifiers && !InverseSizing)
        {
            for (int i = 0; i < CourseModifiers.Count; i++)
            {
                if (i < 3 && !CourseModifiers[i])
                {
                    return false;
                }
                if (i >= 3 && CourseModifiers[i])
                {
                    return false;
                }
            }
            foreach (var modifier in BallModifiers)
            {
                if (modifier)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    public static void SelectRandomModifiers()
    {
        // The int overload of Random.Range excludes the maximum, so this picks any index of
        // BallShape.
        BallShapeModifier = UnityEngine.Random.Range(0, Enum.GetValues(typeof(BallShape)).Length);
        GravityModifier = UnityEngine.Random.Range(0, Enum.GetValues(typeof(Gravity)).Length);
        for (int i = 0; i < CourseModifiers.Count; i++)
        {
            if (i < 3)
            {
                // Range(0, 99) yields 0..98. Here 66 of the 99 values are not multiples of 3, so
                // each of the first three course flags is on with chance 2/3. The later course
                // flags and the ball flags use == 0 and are on with chance 1/3.
                CourseModifiers[i] = UnityEngine.Random.Range(0, 99) % 3 != 0;
            }
            else
            {
                CourseModifiers[i] = UnityEngine.Random.Range(0, 99) % 3 == 0;
            }
        }
        for (int i = 0; i < BallModifiers.Count; i++)
        {
            BallModifiers[i] = UnityEngine.Random.Range(0, 99) % 3 == 0;
        }
        if (!CourseModifiers[(int)CourseModifier.Flat_Lands] && !CourseModifiers[(int)CourseModifier.Hilly] && !CourseModifiers[(int)CourseModifier.Curves])
        {
            // Picks index 0, 1 or 2 with equal chance, so at least one terrain flag ends up on.
            CourseModifiers[UnityEngine.Random.Range(0, 99) % 3] = true;
        }
    }

    public static void RandomToggle()
    {
        RandomModifiers = !RandomModifiers;
    }

    public static void InverseToggle()
    {
        InverseSizing = !InverseSizing;
    }

    public static string GetHoleModifierName()
    {
        string modifierName = string.Empty;
        if (InverseSizing && !RandomModifiers)
        {
            if (modifierName.Length > 0)
            {
                modifierName += ", ";
            }
            // The separator check is kept so the order of these blocks can change freely.
            modifierName += "Inverted Ball Size";
        }
        if (BallShapeModifier > 0)
        {
            if (modifierName.Length > 0)
            {
                modifierName += ", ";
            }
            modifierName += Enum.GetName(typeof(BallShape), BallShapeModifier) + " Ball";
        }
        if (GravityModifier > 0)
        {
            if (modifierName.Length > 0)
            {
                modifierName += ", ";
            }
            modifierName += Enum.GetName(typeof(Gravity), GravityModifier) + " Gravity";
        }
        for (int i = 0; i < CourseModifiers.Count; i++)
        {
            // When all three terrain flags are on, positions below 3 are skipped so the default
            // terrain is not listed. For example, with InverseSizing on, shape 1, and course flags
            // 0–3 on, the result is "Inverted Ball Size, <shape 1 name> Ball, <course 3 name>".
            if (i < 3 && CourseModifiers[(int)CourseModifier.Flat_Lands] && CourseModifiers[(int)CourseModifier.Hilly] && CourseModifiers[(int)CourseModifier.Curves])
            {
                continue;
            }
            if (CourseModifiers[i])
            {
                if (modifierName.Length > 0)
                {
                    modifierName += ", ";
                }
                string name = Enum.GetName(typeof(CourseModifier), i);
                // A list position with no enum member of that value adds no name; underscores
                // become spaces, so Flat_Lands shows as "Flat Lands".
                if (name != null)
                {
                    name = name.Replace('_', ' ');
                    modifierName += name;
                }
            }
        }
        for (int i = 0; i < BallModifiers.Count; i++)
        {
            if (BallModifiers[i])
            {
                if (modifierName.Length > 0)
                {
                    modifierName += ", ";
                }
                string name = Enum.GetName(typeof(BallModifier), i);
                if (name != null)
                {
                    name = name.Replace('_', ' ');
                    modifierName += name;
                }
            }
        }
        return modifierName;
    }

    private static string GetModeName()
    {
        switch (Mode)
        {
            case 0:
                return "18 Hole";
            case 1:
                return "9 Hole";
            case 2:
                return "Endless";
            case 3:
                return "Timed Grow";
            case 4:
                return "Power Grow";
            case 5:
                return "Hole Grow";
            case 6:
                return "Multiplayer";
            default:
                return "No Mode";
        }
    }
}
