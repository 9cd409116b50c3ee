using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu texts of the selected language, read from Resources/Language/&lt;languageSelect&gt;
/// as lines of id, a tab and the text, with {0}, {1} for the arguments. An id the table lacks shows
/// as [id] followed by its arguments.
/// </summary>
public class LanguageCollect
{
    private static LanguageCollect instance;
    private string language;
    private Dictionary<int, string> menuNames = new Dictionary<int, string>();

    public static LanguageCollect Instance
    {
        get
        {
            if (instance == null || instance.language != Controller.languageSelect)
            {
                instance = new LanguageCollect();
                instance.Load(Controller.languageSelect);
            }
            return instance;
        }
    }

    private void Load(string lang)
    {
        language = lang;
        TextAsset asset = Resources.Load<TextAsset>("Language/" + lang);
        if (asset == null)
        {
            return;
        }
        foreach (string line in asset.text.Split('\n'))
        {
            string[] cells = line.TrimEnd('\r').Split('\t');
            int id;
            if (cells.Length >= 2 && int.TryParse(cells[0], out id))
            {
                menuNames[id] = cells[1].Replace("\\n", "\n");
            }
        }
    }

    /// <summary>The text of id with args put in; callers may pass null for no arguments.</summary>
    public string GetMenuName(int id, params string[] args)
    {
        args = args ?? new string[0];
        string text;
        if (!menuNames.TryGetValue(id, out text))
        {
            return "[" + id + "]" + (args.Length > 0 ? " " + string.Join(" ", args) : "");
        }
        return string.Format(text, args);
    }

    /// <summary>
    /// The current date as the menus show it (text 1927): the year and the month of the year, a
    /// remainder of 0 shown as month 12.
    /// </summary>
    public string ShowTime()
    {
        int month = Controller.month % 12 == 0 ? 12 : Controller.month % 12;
        return GetMenuName(1927, Controller.Year.ToString(), month.ToString());
    }
}
