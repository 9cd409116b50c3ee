/// <summary>
/// The game's session state that outlives a scene: the player's faction, the date, the language,
/// the tutorial step, the history flags and the collections unlocked across games.
/// </summary>
public class Controller
{
    public static int playFaction;
    public static int month = 1;
    public static int Year;
    /// <summary>
    /// "CN" or "EN".
    /// </summary>
    public static string languageSelect = "EN";
    public static int teachStep;
    public static bool[] historyEvents = new bool[64];
    /// <summary>
    /// Unlocked across games and kept in their own file by RecordController: commanders by id - 1,
    /// events by number, unit types by id - 1.
    /// </summary>
    public static bool[] commanderCollections = new bool[200];
    public static bool[] eventCollections = new bool[64];
    public static bool[] unitCollections = new bool[200];
}
