using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's texts by id, read once from Localization.txt beside the game's assembly: lines
/// "id TAB text", where a variable is written {name}. An unknown id gives "#" + id.
/// </summary>
public static class Localization
{
    private const string FILE_NAME = "Localization.txt";

    private static Dictionary<int, string> _Texts;

    public static string GetLocalization(int id)
    {
        if (_Texts == null)
        {
            LoadTexts();
        }
        string text;
        return _Texts.TryGetValue(id, out text) ? text : "#" + id;
    }

    private static void LoadTexts()
    {
        _Texts = new Dictionary<int, string>();
        string path = Path.Combine(System.AppContext.BaseDirectory, FILE_NAME);
        if (!File.Exists(path))
        {
            return;
        }
        foreach (string line in File.ReadAllLines(path))
        {
            int tab = line.IndexOf('\t');
            int id;
            if (tab > 0 && int.TryParse(line.Substring(0, tab), out id))
            {
                _Texts[id] = line.Substring(tab + 1);
            }
        }
    }
}
