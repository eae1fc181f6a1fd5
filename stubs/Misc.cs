// Stand-in for the game engine: inspector attributes, saved preferences and the application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public class HeaderAttribute : Attribute
{
    /// <summary>
    /// The text is dropped here; Unity keeps it in the attribute's header field.
    /// </summary>
    public HeaderAttribute(string header)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

// Kept in a file so saved values survive a restart of the process.
public static class PlayerPrefs
{
    private static string CurrentPath = Path.Combine(Path.GetTempPath(), "stand-in-engine", "playerprefs.txt");
    private static Dictionary<string, object> Values;

    // Stand-in only: the file; changing it reloads from the new file on next access.
    public static string FilePath
    {
        get => CurrentPath;
        set
        {
            CurrentPath = value;
            Values = null;
        }
    }

    public static float GetFloat(string key, float defaultValue = 0f) =>
        Store.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

    public static int GetInt(string key, int defaultValue = 0) =>
        Store.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

    /// <summary>
    /// Values reach the file only through Save; Unity also writes them when the application quits,
    /// which this stub never does.
    /// </summary>
    public static void SetFloat(string key, float value) => Store[key] = value;
    public static void SetInt(string key, int value) => Store[key] = value;

    // Lines of key, type (f, i or s) and value, separated by tabs.
    public static void Save()
    {
        var lines = new List<string>();
        foreach (KeyValuePair<string, object> pair in Store)
        {
            string type = pair.Value is float ? "f" : pair.Value is int ? "i" : "s";
            lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(CurrentPath)));
        File.WriteAllLines(CurrentPath, lines);
    }

    private static Dictionary<string, object> Store
    {
        get
        {
            if (Values != null) return Values;
            Values = new Dictionary<string, object>();
            if (!File.Exists(CurrentPath)) return Values;
            foreach (string line in File.ReadAllLines(CurrentPath))
            {
                string[] parts = line.Split('\t', 3);
                if (parts.Length < 3) continue;
                CultureInfo c = CultureInfo.InvariantCulture;
                Values[parts[0]] = parts[1] == "f" ? float.Parse(parts[2], c) : parts[1] == "i" ? int.Parse(parts[2], c) : parts[2];
            }
            return Values;
        }
    }
}

public enum SystemLanguage
{
    /// <summary>
    /// Unity's enum lists many more languages with other numbers, so integer values do not carry
    /// over.
    /// </summary>
    English,
    Spanish,
    ChineseSimplified,
    ChineseTraditional,
    French,
    German,
    Unknown,
}

public static class Application
{
    // From the current UI culture of the process.
    public static SystemLanguage systemLanguage
    {
        get
        {
            string[] parts = CultureInfo.CurrentUICulture.Name.Split('-');
            bool Has(string part) => Array.IndexOf(parts, part) >= 0;
            switch (parts[0])
            {
                case "en": return SystemLanguage.English;
                case "es": return SystemLanguage.Spanish;
                case "fr": return SystemLanguage.French;
                case "de": return SystemLanguage.German;
                case "zh":
                    bool traditional = Has("Hant") || !Has("Hans") && (Has("TW") || Has("HK") || Has("MO"));
                    return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                default: return SystemLanguage.Unknown;
            }
        }
    }
}
