// The console player: stands in for the Unity player. It builds the scenes from its scene table,
// runs frames on the stand-in engine and turns typed commands into mouse, keyboard and screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GamePlayer
{
    /// <summary>The length of a placeholder's array or list fields, as the code indexes them (Type.field).</summary>
    public static readonly Dictionary<string, int> fillLengths = new Dictionary<string, int>
    {
        { "Troop.faceSelectButtons", 4 },
        { "BattleCommanderInfoController.sideButtons", 4 },
        { "FightCheckController.orderButtons", 4 },
        { "TroopDataController.weapons", 2 },
        { "TroopDataController.ablitys", 3 },
        { "FightUnit76.hitPoints", 1 },
        { "FightUnit117.hitPoints", 1 },
        { "FightUnit117.weapon1Points", 4 },
        { "FightUnit117.fieldPoints", 1 },
        { "StartGameController.factionButtons", Informations.factionNum },
        { "DialogueController.selectOptionButtons", 6 },
        { "FleetRecruitController.recruitButtons", 2 * FleetRecruitController.pageSize },
        { "FleetRecruitController.unitButtons", FleetRecruitController.unitMax },
        { "FleetDisbandController.unitButtons", FleetRecruitController.unitMax },
        { "FleetTransferController.leftButtons", FleetRecruitController.unitMax },
        { "FleetTransferController.rightButtons", FleetRecruitController.unitMax },
        { "PolicyUIController.policyButtons", Informations.policyNum },
        { "CommanderLevelUpController.skillButtons", 3 },
        { "SaveLoadUIController.slots", Informations.saveSoltNum + 1 },
        { "SelectGovernorController.govButtons", 6 },
        { "PersonnelUIController.personButtons", 6 },
        { "PlanetManageController.planetButtons", 6 },
        { "PlanetManageController.fortButtons", 4 },
    };

    /// <summary>How many blank sprites Resources.LoadAll gives for a path (1 when not listed).</summary>
    public static readonly Dictionary<string, int> loadAllCounts = new Dictionary<string, int>
    {
        { "Map/mapFog", 16 },
        { "Map/faceSelectBlue", 4 },
        { "Map/faceSelectWhite", 4 },
        { "MapUnits/mapUnit001Color", 80 },
        { "MapUnits/mapUnit002Color", 80 },
        { "MapUnits/mapUnit003Color", 80 },
        { "MapUnits/mapUnit004Color", 80 },
        { "MapUnits/mapUnit010Color", 80 },
        { "MapUnits/mapUnit117Color", 80 },
    };

    /// <summary>The scene table: each scene's root object and the component the scene would hold.</summary>
    public static readonly Dictionary<string, KeyValuePair<string, Type>> scenes = new Dictionary<string, KeyValuePair<string, Type>>
    {
        { "Leadin", new KeyValuePair<string, Type>("Leadin", typeof(Leadin)) },
        { "StartGame", new KeyValuePair<string, Type>("StartGame", typeof(StartGameController)) },
        { "Strategy", new KeyValuePair<string, Type>("StrategyController", typeof(StrategyController)) },
        { "Battle", new KeyValuePair<string, Type>("Board", typeof(BattleController)) },
    };

    /// <summary>The root component of the scene being played.</summary>
    public Component root;

    public static int Main(string[] args)
    {
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[i + 1];
        }
        GamePlayer player = new GamePlayer(data);
        player.stateChanged = state => Console.WriteLine("  (" + state + ")");
        player.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line == "quit" || line == "exit") break;
            Console.WriteLine("> " + line);
            Console.WriteLine(player.Execute(line));
        }
        return 0;
    }

    /// <summary>A fresh engine; saves and collections go under dataPath (a folder of its own when null).</summary>
    public GamePlayer(string dataPath = null)
    {
        Runtime.Reset();
        Runtime.resourcesPath = FindResources();
        Runtime.fillLength = (type, field) =>
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (fillLengths.TryGetValue(t.Name + "." + field, out int n)) return n;
            }
            return 0;
        };
        Runtime.loadAllCount = path => loadAllCounts.TryGetValue(path, out int n) ? n : 1;
        Runtime.sceneBuilder = BuildScene;
        // Unlike Unity, where Application.persistentDataPath is read-only and fixed by the
        // platform, this stub lets the player set it; without a --data path each player gets its
        // own new temporary folder, so saves from separate runs stay apart.
        Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-player-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        // Unlike Unity, where Input.mousePosition is read-only and follows the real pointer, this
        // stub lets it be assigned; the player starts it at the screen centre and SetMouse moves
        // it.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
    }

    private static string FindResources()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string r = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(r) && Directory.Exists(Path.Combine(d.FullName, "stubs"))) return r;
            }
        }
        return "Resources";
    }

    /// <summary>Loads the first scene, "Leadin", as the game's build does.</summary>
    public void Start(string scene = "Leadin")
    {
        Runtime.LoadScene(scene);
        Frame();
        Frame();
    }

    private void BuildScene(string name)
    {
        root = null;
        if (!scenes.TryGetValue(name, out KeyValuePair<string, Type> entry))
        {
            Console.Error.WriteLine("no scene " + name);
            return;
        }
        GameObject go = Runtime.Blank(entry.Key, null);
        root = entry.Value != null ? go.AddComponent(entry.Value) : go.transform;
        SetMouse(Input.mousePosition);
    }

    /// <summary>Called with the scene and state each time the scene's state machine changes state.</summary>
    public Action<string> stateChanged;
    private string lastState;

    /// <summary>One frame, reporting a change of state.</summary>
    public void Frame()
    {
        Runtime.Frame();
        string state = State();
        if (state != lastState)
        {
            lastState = state;
            stateChanged?.Invoke(state);
        }
    }

    /// <summary>Runs game time, frame by frame.</summary>
    public void Wait(float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds / Runtime.frameStep));
        for (int i = 0; i < frames; i++) Frame();
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public string Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        int errors = Runtime.errors.Count;
        string result;
        try
        {
            result = Run(words);
        }
        catch (Exception e)
        {
            result = "error: " + e.Message;
        }
        for (int i = errors; i < Runtime.errors.Count; i++)
        {
            result += (result.Length > 0 ? "\n" : "") + "game error: " + Runtime.errors[i].Split('\n')[0];
        }
        return result;
    }

    private string Run(string[] w)
    {
        switch (w[0])
        {
            case "wait":
                Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
                return "";
            case "click":
                return Click(w[1]);
            case "hold":
                return Click(w[1], float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
            case "press":
                Rewired.Player p = Rewired.ReInput.players.GetPlayer(0);
                if (w.Length > 2) p.axes[w[1]] = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture);
                else p.buttonsDown.Add(w[1]);
                Frame();
                p.buttonsDown.Clear();
                p.axes.Clear();
                return "";
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                if (w.Length > 2)
                {
                    Input.HoldKey(key);
                    Wait(float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
                    Input.ReleaseKey(key);
                }
                else Input.PressKey(key);
                Frame();
                Frame();
                return "";
            case "map":
                return Map(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
            case "show":
                return Show(w.Length > 1 ? w[1] : "");
            case "state":
                return State();
            default:
                return "unknown command " + w[0];
        }
    }

    /// <summary>The scene and its state machine's current state.</summary>
    public string State()
    {
        string state = root is StateMachine sm && sm.CurrentState != null ? sm.CurrentState.GetType().Name : "-";
        return "scene " + Runtime.sceneName + " state " + state;
    }

    /// <summary>The object at a field path from the scene's root component, such as upUICtrl.saveButton or slots[2].selectButton.</summary>
    public object Resolve(string path)
    {
        object current = root;
        if (path.Length == 0) return current;
        foreach (string part in path.Split('.'))
        {
            string name = part;
            int index = -1;
            int b = part.IndexOf('[');
            if (b >= 0)
            {
                name = part.Substring(0, b);
                index = int.Parse(part.Substring(b + 1, part.Length - b - 2));
            }
            if (current == null) throw new ArgumentException("nothing at " + path);
            object next = Member(current, name);
            if (index >= 0)
            {
                if (next is IList list) next = list[index];
                else if (next is GameObject g) next = g.transform.GetChild(index).gameObject;
                else if (next is Component c) next = c.transform.GetChild(index).gameObject;
                else throw new ArgumentException(name + " is not a list");
            }
            current = next;
        }
        return current;
    }

    private static object Member(object target, string name)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
            PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(target);
        }
        if (target is GameObject go) return go.transform.Find(name)?.gameObject;
        if (target is Component c) return c.transform.Find(name)?.gameObject;
        throw new ArgumentException("no member " + name + " on " + target.GetType().Name);
    }

    private static GameObject ObjectOf(object o)
    {
        if (o is GameObject g) return g;
        if (o is Component c) return c.gameObject;
        return null;
    }

    /// <summary>Pointer down and up on the object (held for seconds of frames), then its Button's onClick, as the event system would.</summary>
    public string Click(string path, float seconds = 0)
    {
        GameObject go = ObjectOf(Resolve(path));
        if (go == null) return "nothing to click at " + path;
        if (!go.activeInHierarchy) return path + " is not shown";
        // Unlike Unity's event system, which raycasts and sends pointer events only to the topmost
        // object under the pointer, this sends them straight to the object at the path, even when
        // other UI covers it.
        PointerEventData data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        if (seconds > 0) Wait(seconds);
        foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        Button button = go.GetComponent<Button>();
        // Unity's Button invokes onClick from its own pointer-click handler; here no
        // IPointerClickHandler is called, and onClick is invoked directly after the up handlers
        // when the Button is enabled and interactable.
        if (button != null && button.enabled && button.interactable) button.onClick.Invoke();
        Frame();
        return "";
    }

    /// <summary>Puts the mouse over a map point: the screen position the camera shows it at.</summary>
    public string Map(float x, float y)
    {
        SetMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)));
        Frame();
        return "";
    }

    /// <summary>Puts the mouse at a screen position, telling the scene's root where it is.</summary>
    private void SetMouse(Vector3 screen)
    {
        Input.mousePosition = screen;
        MethodInfo set = root?.GetType().GetMethod("SetMousePosition");
        if (set != null) set.Invoke(root, new object[] { (Vector2)screen });
    }

    /// <summary>The texts of the active UI under the object at path.</summary>
    public string Show(string path)
    {
        GameObject go = ObjectOf(Resolve(path));
        if (go == null) return "nothing at " + path;
        StringBuilder sb = new StringBuilder();
        foreach (Text text in go.GetComponentsInChildren<Text>())
        {
            if (!string.IsNullOrEmpty(text.text)) sb.AppendLine(PathOf(text.transform, go.transform) + ": " + text.text);
        }
        return sb.ToString().TrimEnd();
    }

    private static string PathOf(Transform t, Transform top)
    {
        string s = t.name;
        for (Transform p = t.parent; p != null && p != top.parent; p = p.parent)
        {
            if (p == top) break;
            s = p.name + "/" + s;
        }
        return s;
    }
}
