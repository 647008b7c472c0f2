using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's own settings, written to "customprefs.txt" under Application.persistentDataPath
/// by Save and by every SetEntry at once: one "key TAB value" line per entry, with backslash, tab,
/// newline and carriage return escaped. Loaded lazily on first use; Load replaces what is in memory.
/// </summary>
public static class CustomPlayerPrefs
{
    #region Fields

    private const string FILE_NAME = "customprefs.txt";

    private static Dictionary<string, string> _Entries;

    #endregion

    #region Public Functions

    public static string GetString(string key, string defaultValue)
    {
        string value;
        return Entries.TryGetValue(key, out value) ? value : defaultValue;
    }

    //The stored text converted with the invariant culture, or default(T) when absent
    public static T GetEntry<T>(string key)
    {
        string value;
        if (!Entries.TryGetValue(key, out value))
        {
            return default(T);
        }
        return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    public static void SetEntry(string key, string value)
    {
        Entries[key] = value;
        Save();
    }

    public static void SetEntry(string key, int value)
    {
        SetEntry(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SetEntry(string key, float value)
    {
        SetEntry(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void Save()
    {
        StringBuilder text = new StringBuilder();
        foreach (KeyValuePair<string, string> entry in Entries)
        {
            text.Append(Escape(entry.Key)).Append('\t').Append(Escape(entry.Value)).Append('\n');
        }
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, text.ToString());
    }

    //Reads the saved file back, replacing the entries in memory (no file: no entries)
    public static void Load()
    {
        _Entries = new Dictionary<string, string>();
        if (!File.Exists(FilePath))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(FilePath))
        {
            int tab = line.IndexOf('\t');
            if (tab >= 0)
            {
                _Entries[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }
    }

    #endregion

    #region Private Functions

    private static Dictionary<string, string> Entries
    {
        get
        {
            if (_Entries == null)
            {
                Load();
            }
            return _Entries;
        }
    }

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
    }

    private static string Escape(string text)
    {
        return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
    }

    private static string Unescape(string text)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\\' && i + 1 < text.Length)
            {
                c = text[++i];
                if (c == 't') c = '\t';
                else if (c == 'n') c = '\n';
                else if (c == 'r') c = '\r';
            }
            result.Append(c);
        }
        return result.ToString();
    }

    #endregion
}
