/*
 * Picks the text for the device language out of a serialized list of language and text pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A text per language; the device language is used, else English.
/// </summary>
[Serializable]
public class LocalizedString
{
    public List<LocalizedItem> items;

    public string GetTranslatedItem()
    {
        string english = "";
        foreach (LocalizedItem item in items)
        {
            if (item.language == Application.systemLanguage)
            {
                // An exact match wins as soon as it is found, even after an English entry.
                return item.text;
            }
            if (item.language == SystemLanguage.English)
            {
                // If there are several English entries, the last one is kept as the fallback. With
                // no match and no English entry, "" is returned.
                english = item.text;
            }
        }
        return english;
    }
}

[Serializable]
public class LocalizedItem
{
    public SystemLanguage language;
    public string text;
}
