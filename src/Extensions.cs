using System;
using System.Globalization;
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Below 1000 the whole part; above, three significant digits truncated and a suffix for each
    /// factor of 1000: K, M, B, T, then aa, ab, ... (4350 gives "4.35K", 1e15 gives "1aa").
    /// </summary>
    public static string ToShortString(this double value)
    {
        if (value < 1)
        {
            return "0";
        }

        string digits = Math.Floor(value).ToString("F0", CultureInfo.InvariantCulture);
        int group = (digits.Length - 1) / 3;
        if (group == 0)
        {
            return digits;
        }

        int whole = digits.Length - group * 3;
        string fraction = digits.Substring(whole, 3 - whole).TrimEnd('0');
        string result = fraction.Length > 0 ? digits.Substring(0, whole) + "." + fraction : digits.Substring(0, whole);

        if (group <= 4)
        {
            return result + "KMBT"[group - 1];
        }
        group -= 5;
        return result + (char)('a' + group / 26) + (char)('a' + group % 26);
    }

    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    /// <summary>
    /// Finds the active parent by name, then its child by name even when the child is inactive.
    /// </summary>
    public static GameObject BetterFind(string parentName, string childName)
    {
        GameObject parent = GameObject.Find(parentName);
        if (parent == null)
        {
            return null;
        }
        Transform child = parent.transform.Find(childName);
        return child == null ? null : child.gameObject;
    }
}
