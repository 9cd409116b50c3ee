/*
 * Runs one grid-based fleet battle from loading to reporting the result. Start snapshots unit
 * experience and launches InitBattleData, which loads the map layers, assigns the static attack
 * and defence fleets to the Player, PlayerAid, Enemy and EnemyAid roles, builds the turn order and
 * enters BattleInitState. After that, battle states drive the fight through CheckSide, FleetEnter,
 * the range and movement searches, and the TP helpers. Most of these share the tiles dictionary,
 * whose MapTile.troop records which troop stands on each cell. The static fleet fields at the
 * bottom must be set before the scene starts, because Start reads attackFleet without a null
 * check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleController : StateMachine
{
	/// <summary>
	/// Start fills this with each attack fleet unit's Exp, in the same order as attackFleet.units.
	/// The next three lists do the same for the attack aid, defence and defence aid fleets, and
	/// stay empty when that fleet is null.
	/// </summary>
	[HideInInspector] public List<int> attackUnitExps = new List<int>();
	[HideInInspector] public List<int> attackAidUnitExps = new List<int>();
	[HideInInspector] public List<int> defenceUnitExps = new List<int>();
	[HideInInspector] public List<int> defenceAidUnitExps = new List<int>();

	/// <summary>
	/// Round counter. CheckSide raises it each time the side index wraps past the end of sideTurn,
	/// and ends the battle once it passes Informations.battleTurnLimit.
	/// </summary>
	[HideInInspector] public int turnCount;

	// 战斗参加方
	[HideInInspector] public bool playerAttack = true;
	/// <summary>
	/// LoadMap fills these four role slots from the static attack and defence fleets, depending on
	/// which belongs to Controller.playFaction. A slot stays null when that fleet does not exist,
	/// for example enemyFleet when the player attacks a planet that has no defending fleet.
	/// </summary>
	[HideInInspector] public Fleet playerFleet;
	[HideInInspector] public Fleet enemyFleet;
	[HideInInspector] public Fleet playerAidFleet;
	[HideInInspector] public Fleet enemyAidFleet;
	/// <summary>
	/// SettleUnit appends every spawned non-fortress troop to the list for its side. Destroyed or
	/// retreated troops stay in these lists, and the side queries skip them through isDestory and
	/// isRetreat.
	/// </summary>
	[HideInInspector] public List<Troop> playerTroops = new List<Troop>();
	[HideInInspector] public List<Troop> enemyTroops = new List<Troop>();
	[HideInInspector] public List<Troop> playerAidTroops = new List<Troop>();
	[HideInInspector] public List<Troop> enemyAidTroops = new List<Troop>();
	/// <summary>
	/// Every fortress-type troop lands here whatever side it fights for, so the side queries read
	/// Side from each fort rather than relying on this list.
	/// </summary>
	[HideInInspector] public List<Troop> defenceForts = new List<Troop>();
	[HideInInspector] public Troop actTroop;
	[HideInInspector] public UnitAbility actAbility;
	[HideInInspector] public Weapon actWeapon;

	//Points and maps
	[HideInInspector] public Point selectPoint = new Point(-1, -1);

	/// <summary>
	/// Grid keyed by map point, rebuilt by LoadMap with one MapTile per cell from (0,0) to (xMax-1,
	/// yMax-1). Most lookups index it directly, so an off-map point throws unless it has passed
	/// CheckPoint first.
	/// </summary>
	[HideInInspector] public Dictionary<Point, MapTile> tiles = new Dictionary<Point, MapTile>();
	/// <summary>
	/// CreateFog adds one fog object per tile here and LoadMap empties it. Dictionary.Add throws on
	/// a repeated key, so CreateFog must not run twice on the same map without a LoadMap in
	/// between.
	/// </summary>
	private Dictionary<Point, Fog> fogs = new Dictionary<Point, Fog>();

	//MapEffect
	public Transform mapRoof;

	/// <summary>
	/// Parent transforms for spawned objects. LoadMap destroys all their children so that a reload
	/// starts from an empty board.
	/// </summary>
	public Transform planetRoof;
	public Transform playerArmyRoof;
	public Transform enemyArmyRoof;
	public Transform playerAidRoof;
	public Transform enemyAidRoof;
	public Transform fortressRoof;
	public Transform effectRoof;
	public Transform fogRoof;
	/// <summary>
	/// actionRegion holds weapon and ability highlights; moveRegion holds movement and lead-range
	/// highlights. ClearActionRange and ClearMoveRange empty them separately.
	/// </summary>
	public Transform actionRegion;
	public Transform moveRegion;
	public Transform indicator;
	public Transform enemySelect;

	[HideInInspector] public Sprite[] fogSprite;

	/// <summary>
	/// Distance in pixels from a screen edge within which the pointer scrolls the camera in
	/// MoveCamera.
	/// </summary>
	private int cameraBorder = 1;
	/// <summary>
	/// Scroll speed in world units per second; MoveCamera scales it by Time.deltaTime.
	/// </summary>
	private float cameraMoveSpeed = 3;
	public bool isCamControll;

	//================亮显图片====================================
	[HideInInspector] public UnityEngine.Sprite[] faceSelectBlue;

	/// <summary>
	/// SetFaceSelectColor indexes both sheets by facing value, so each needs at least four sprites.
	/// </summary>
	[HideInInspector] public UnityEngine.Sprite[] faceSelectWhite;

	/// <summary>
	/// Map size in tiles: xMax columns and yMax rows, both read from the stone layer in LoadMap.
	/// </summary>
	[HideInInspector] public int xMax;
	[HideInInspector] public int yMax;
	/// <summary>
	/// Inset that LoadMap subtracts from each side of the map extent when it computes the camera
	/// bounds.
	/// </summary>
	private float camDistanceX;
	private float camDistanceY;
	/// <summary>
	/// Camera position limits shared by SetCam, MoveCam and MoveCamera.
	/// </summary>
	private float cameraPosMinX;
	private float cameraPosMaxX;
	private float cameraPosMinY;
	private float cameraPosMaxY;

	//===========================TP
	[HideInInspector] public int playerTPMax;

	/// <summary>
	/// Upper limit of each side's tactics points. AddTp clamps into [0, max], and TPClear raises
	/// the max by Informations.tacticsCostAdd after each reset.
	/// </summary>
	[HideInInspector] public int enemyTPMax;
	[HideInInspector] public int playerAidTPMax;
	[HideInInspector] public int enemyAidTPMax;

	//==========================AI
	[HideInInspector] public int playerTP;

	/// <summary>
	/// Current tactics points per side. They grow only while that side's fleet exists and its
	/// flagship flag is set.
	/// </summary>
	[HideInInspector] public int enemyTP;
	[HideInInspector] public int playerAidTP;
	[HideInInspector] public int enemyAidTP;
	/// <summary>
	/// Behaviour of each computer-controlled side, chosen by CheckAI.
	/// </summary>
	public AIType enemyAI;
	public AIType playerAidAI;
	public AIType enemyAidAI;

	//"==========================Combat related==============
	private Point planetPoint = new Point(-1, -1);

	/// <summary>
	/// Spawn cells filled by LoadMap from the army layer: code 0 defender, 1 west, 2 north, 3 east,
	/// 4 south, 5 fortress.
	/// </summary>
	private List<Point> defenceBeginPos = new List<Point>();
	private List<Point> fortressPos = new List<Point>();
	private List<Point> westBeginPos = new List<Point>();
	private List<Point> northBeginPos = new List<Point>();
	private List<Point> eastBeginPos = new List<Point>();
	private List<Point> southBeginPos = new List<Point>();
	/// <summary>
	/// Each of these is assigned by reference to one of the begin lists, so two roles can share a
	/// list. FleetEnter draws from a copy, so the shared lists keep all their cells.
	/// </summary>
	[HideInInspector] public List<Point> playerPos = new List<Point>();
	[HideInInspector] public List<Point> playerAidPos = new List<Point>();
	[HideInInspector] public List<Point> enemyPos = new List<Point>();
	[HideInInspector] public List<Point> enemyAidPos = new List<Point>();

	/// <summary>
	/// Facing given to each role's troops at spawn. LoadMap sets it to point toward the opposing
	/// side.
	/// </summary>
	private Directions playerDir = Directions.East;

	private Directions playerAidDir = Directions.East;
	private Directions enemyDir = Directions.East;
	private Directions enemyAidDir = Directions.East;

	//"UI Menu"
	private SpriteRenderer mapGrid;

	/// <summary>
	/// Scene references wired in the inspector. Battle states and UI reach them through this
	/// controller.
	/// </summary>
	public BattleUILangeuage UILanguage;
	public FadeIn fadeIn;
	public FadeOut fadeOut;

	public BattleLeftUpController leftUpCtrl;
	public BattleLeftUpCOMController leftUpCOMCtrl;
	public GameObject TurnEndBack;
	public Button turnEndButton;
	public GameObject tipPanel;
	public Text tipText;
	public TroopActButtonController troopActCtrl;
	public TileInfoController tileInfoCtrl;
	public TroopDataController troopDataCtrl;
	public BattleOptionUI battleOptionCtrol;
	public BattleCommanderInfoController commanderInfoCtrl;
	public BattleEndController battleEndCtrl;
	public BattleMissionController missionCtrl;
	public TurnShowController turnShowCtrl;
	public TacticsShow tacticsShow;
	public BattleName battleName;
	public FightCheckController fightCheckCtrl;
	public FightUIController fightUICtrl;
	public DialogueController dialogueCtrl;
	public FightController fightCtrl;
	public GameObject UIMask;

	/// <summary>
	/// Fixed UI offsets: a centre position plus one 960-unit step right or left. The up and down
	/// variants are shifted 270 units vertically.
	/// </summary>
	[HideInInspector] public Vector3 menuTransformCenter = new Vector3(0, 0, 0);
	[HideInInspector] public Vector3 menuTransformRight = new Vector3(960, 0, 0);
	[HideInInspector] public Vector3 menuTransformLeft = new Vector3(-960, 0, 0);

	[HideInInspector] public Vector3 upmenuTransformCenter = new Vector3(0, -270, 0);
	[HideInInspector] public Vector3 upmenuTransformRight = new Vector3(960, -270, 0);
	[HideInInspector] public Vector3 upmenuTransformLeft = new Vector3(-960, -270, 0);

	[HideInInspector] public Vector3 downmenuTransformCenter = new Vector3(0, 270, 0);
	[HideInInspector] public Vector3 downmenuTransformRight = new Vector3(960, 270, 0);
	[HideInInspector] public Vector3 downmenuTransformLeft = new Vector3(-960, 270, 0);

	//arrive meter
	public int currentSide;

	/// <summary>
	/// Order in which sides act within a round, built by SetSideTurn. currentSide indexes it and
	/// starts at -1, so the first CheckSide lands on index 0.
	/// </summary>
	public List<Sides> sideTurn = new List<Sides>();

	/// <summary>
	/// Side the planet forts fight for, set when LoadMap spawns them.
	/// </summary>
	public Sides fortSide;

	/// <summary>
	/// Rounds until a fleet arrives. 0 means present from the start, a positive value is counted
	/// down by CheckArrive, and -1 marks a fleet that is not in this battle.
	/// </summary>
	[HideInInspector] public int playerArrive;

	[HideInInspector] public int playerAidArrive;

	[HideInInspector] public int enemyArrive;

	[HideInInspector] public int enemyAidArrive;

	/// <summary>
	/// Set when a fleet has arrived but its units are not yet on the map. FleetEnter places them
	/// and clears the flag.
	/// </summary>
	[HideInInspector] public bool playerNeedArrange;

	[HideInInspector] public bool playerAidNeedArrange;

	[HideInInspector] public bool enemyNeedArrange;

	[HideInInspector] public bool enemyAidNeedArrange;

	/// <summary>
	/// True from the moment FleetEnter places the fleet until FlagShipFall. While it is false,
	/// AddTp and AddDestroyTp grant that side nothing.
	/// </summary>
	[HideInInspector] public bool playerFlagship;

	[HideInInspector] public bool playerAidFlagship;

	[HideInInspector] public bool enemyFlagship;

	[HideInInspector] public bool enemyAidFlagship;

	/// <summary>
	/// Faction per role, with -1 meaning no faction. SetTroopSprite uses these to pick troop
	/// colours.
	/// </summary>
	public int playerFactionId = -1;
	public int enemyFactionId = -1;
	public int playerAidFactionId = -1;
	public int enemyAidFactionId = -1;

	//==============Controll===================
	private void Awake()
	{
		// Loads the shared sprite sheets once per scene and hides both selection markers;
		// InitBattleData hides them again on each map load.
		battleName.gameObject.SetActive(true);
		/////Load Resource
		//map
		fogSprite = Resources.LoadAll<Sprite>("Map/mapFog");

		faceSelectBlue = Resources.LoadAll<Sprite>("Map/faceSelectBlue");
		faceSelectWhite = Resources.LoadAll<Sprite>("Map/faceSelectWhite");

		indicator.gameObject.SetActive(false);
		enemySelect.gameObject.SetActive(false);
	}

	private void Update()
	{
		// Edge and keyboard scrolling runs only while isCamControll is set; the camera stays put
		// whenever it is cleared.
		if (isCamControll)
		{
			MoveCamera();
		}
	}

	/// <summary>
	/// MoveCamera reads this stored value instead of polling the pointer, so edge scrolling follows
	/// whatever was last passed to SetMousePosition.
	/// </summary>
	public Vector2 mousePosition;

	public void SetMousePosition(Vector2 screenPosition)
	{
		mousePosition = screenPosition;
	}

	private void Start()
	{
		// attackFleet is read without a null check, so it must be set; the other three fleets are
		// optional.
		fadeIn.gameObject.SetActive(true);
		attackUnitExps.Clear();
		defenceUnitExps.Clear();
		attackAidUnitExps.Clear();
		defenceAidUnitExps.Clear();
		// Resets the once-per-battle guard used by the southern event in FleetEnter.
		southHero = false;
		for (int i = 0; i < attackFleet.units.Count; i++)
		{
			attackUnitExps.Add(attackFleet.units[i].Exp);
		}

		if (defenceFleet != null)
		{
			for (int i = 0; i < defenceFleet.units.Count; i++)
			{
				defenceUnitExps.Add(defenceFleet.units[i].Exp);
			}
		}
		if (attackAidFleet != null)
		{
			for (int i = 0; i < attackAidFleet.units.Count; i++)
			{
				attackAidUnitExps.Add(attackAidFleet.units[i].Exp);
			}
		}
		if (defenceAidFleet != null)
		{
			for (int i = 0; i < defenceAidFleet.units.Count; i++)
			{
				defenceAidUnitExps.Add(defenceAidFleet.units[i].Exp);
			}
		}

		turnEndButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4550));
		// Setup continues as a coroutine; no battle state runs until InitBattleData reaches
		// ChangeState.
		StartCoroutine(InitBattleData());
	}

	//=============BattleInit=============================
	public IEnumerator InitBattleData()
	{
		if (indicator.gameObject.activeSelf)
		{
			indicator.gameObject.SetActive(false);
		}
		if (enemySelect.gameObject.activeSelf)
		{
			enemySelect.gameObject.SetActive(false);
		}

		selectPoint = new Point(-1, -1);
		int mapType = 0;
		int mapId = 1;
		bool noFog = false;
		// The player attacks when their faction owns either attacking fleet; otherwise the player
		// is on the defending side.
		if (attackFleet.faction == Controller.playFaction || (attackAidFleet != null && attackAidFleet.faction == Controller.playFaction))
		{
			playerAttack = true;
		}
		else
		{
			playerAttack = false;
		}

		// A planet battle uses the planet's fixed battlefield (type 2). A battle with any aid
		// fleet picks map 1 to 8 of type 1, and a plain duel picks map 1 to 4 of type 0, because
		// the integer Random.Range excludes its upper bound.
		if (planetId != 0)
		{
			mapType = 2;
			mapId = Informations.Instance.GetPlanet(planetId).battleField;
		}
		else if (attackAidFleet != null || defenceAidFleet != null)
		{
			mapType = 1;
			mapId = UnityEngine.Random.Range(1, 9);
		}
		else
		{
			mapType = 0;
			mapId = UnityEngine.Random.Range(1, 5);
		}

		// noFog is always false here, so every tile starts undiscovered until CheckFog or ClearFog
		// reveals it.
		yield return LoadMap(mapType, mapId, noFog);
		// Turn order is built only after LoadMap, because SetArrive reads the playerFleet and
		// playerAidFleet slots that LoadMap assigns.
		SetSideTurn();
		// Starting at -1 makes the first CheckSide increment select sideTurn[0].
		currentSide = -1;
		yield return new WaitForSeconds(0.1f);
		ChangeState<BattleInitState>();
	}

	//LoadMap
	public IEnumerator LoadMap(int battleType, int id, bool noFog)
	{
		// Clears every spawned map, planet, troop, fort, fog and effect object before the new map
		// is built.
		for (int i = mapRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(mapRoof.GetChild(i).gameObject);
		}
		for (int i = planetRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(planetRoof.GetChild(i).gameObject);
		}
		for (int i = playerArmyRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(playerArmyRoof.GetChild(i).gameObject);
		}
		for (int i = playerAidRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(playerAidRoof.GetChild(i).gameObject);
		}
		for (int i = enemyArmyRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(enemyArmyRoof.GetChild(i).gameObject);
		}
		for (int i = enemyAidRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(enemyAidRoof.GetChild(i).gameObject);
		}
		for (int i = fortressRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(fortressRoof.GetChild(i).gameObject);
		}
		for (int i = fogRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(fogRoof.GetChild(i).gameObject);
		}
		for (int i = effectRoof.childCount - 1; i >= 0; i--)
		{
			Destroy(effectRoof.GetChild(i).gameObject);
		}

		// Removes highlight overlays left from a previous map.
		ClearMoveRange();
		ClearActionRange();

		string stone = "";
		string army = "";
		string planet = "";

		string mapName = "";

		//Read Map geographic data and army data

		tiles.Clear();
		fogs.Clear();
		fortressPos.Clear();
		defenceBeginPos.Clear();
		westBeginPos.Clear();
		northBeginPos.Clear();
		eastBeginPos.Clear();
		southBeginPos.Clear();
		// The three layer files and the prefab differ only by the type letter: S for 0, L for 1, P
		// for 2. Any other battleType leaves the paths empty.
		switch (battleType)
		{
			case 0:
				stone = "Map/MapDatas/mapS" + id + "_stone";
				army = "Map/MapDatas/mapS" + id + "_fleet";
				planet = "Map/MapDatas/mapS" + id + "_planet";
				mapName = "Prefabs/Battle/Maps/mapS" + id;
				break;

			case 1:
				stone = "Map/MapDatas/mapL" + id + "_stone";
				army = "Map/MapDatas/mapL" + id + "_fleet";
				planet = "Map/MapDatas/mapL" + id + "_planet";
				mapName = "Prefabs/Battle/Maps/mapL" + id;
				break;

			case 2:
				stone = "Map/MapDatas/mapP" + id + "_stone";
				army = "Map/MapDatas/mapP" + id + "_fleet";
				planet = "Map/MapDatas/mapP" + id + "_planet";
				mapName = "Prefabs/Battle/Maps/mapP" + id;
				break;
		}
		// Each layer is a grid of comma-separated integers, one row per line; a negative value
		// means nothing in that cell.
		TextAsset stoneText = Resources.Load<TextAsset>(stone);
		TextAsset armyText = Resources.Load<TextAsset>(army);
		TextAsset planetText = Resources.Load<TextAsset>(planet);
		// Rows are split on '\r' and the last piece is dropped (Length - 1), so the file must end
		// with a line break. With CRLF endings each later row keeps a leading '\n', which
		// int.Parse accepts as leading whitespace.
		string[] stoneRowArray = (stoneText.text).Split('\r');
		//row=yMax-1,column=xMax
		Reverse(stoneRowArray);//Each row of data from bottom to top
		// Reverse moves the bottom text row to index 0, so the row index equals the tile y and y
		// grows upward.
		string[][] stoneArrayData = new string[stoneRowArray.Length - 1][];
		for (var i = 0; i < stoneRowArray.Length - 1; i++)
		{
			stoneArrayData[i] = stoneRowArray[i].Split(',');
		}
		// yMax counts the real rows and xMax takes the column count of the first row. Every row
		// must be at least that wide, or the tile loop indexes past its end.
		yMax = stoneRowArray.Length - 1;
		xMax = stoneArrayData[0].Length;
		// These bounds follow PointToPostion: x runs from 0.32 at (0,0) to about 0.32 + (xMax +
		// yMax) * 0.32, and y from xMax * -0.16 to yMax * 0.16. For a 20 x 10 map that gives x in
		// [0.32, 9.92] and y in [-3.2, 1.6] before the camDistance inset.
		cameraPosMinX = 0.32f + camDistanceX;
		cameraPosMaxX = (float)(0.32 + (xMax + yMax) * 0.32) - camDistanceX;
		cameraPosMinY = (float)(xMax * -0.16) + camDistanceY;
		cameraPosMaxY = (float)(yMax * 0.16) - camDistanceY;
		// The army and planet layers are parsed the same way. They must be at least as large as
		// the stone layer, because the tile loop indexes all three with the same x and y.
		string[] armyRowArray = (armyText.text).Split('\r');
		Reverse(armyRowArray);//Each row of data from bottom to top
		string[][] armyArrayData = new string[armyRowArray.Length - 1][];
		for (var i = 0; i < armyRowArray.Length - 1; i++)
		{
			armyArrayData[i] = armyRowArray[i].Split(',');
		}
		string[] planetRowArray = (planetText.text).Split('\r');
		//row=yMax-1,column=xMax
		Reverse(planetRowArray); //Each row of data from bottom to top
		string[][] planetArrayData = new string[planetRowArray.Length - 1][];
		for (var i = 0; i < planetRowArray.Length - 1; i++)
		{
			planetArrayData[i] = planetRowArray[i].Split(',');
		}

		yield return new WaitForSeconds(0.1f);

		//Prefab for Map Background
		GameObject mapObject;
		//Seabed map background generated
		mapObject = Instantiate(Resources.Load(mapName)) as GameObject;
		// The map prefab's first child must carry the grid SpriteRenderer that ShowGrid toggles.
		mapObject.transform.SetParent(mapRoof, false);
		mapGrid = mapObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
		ShowGrid();

		for (int y = 0; y < yMax; y++)
		{
			for (int x = 0; x < xMax; x++)
			{
				Point mapPoint = new Point(x, y);
				MapTile t = new MapTile()
				{
					point = mapPoint
				};

				// Any non-negative stone value makes the tile a reef with 0.1 cover. Reefs block
				// movement except for HugeBioSea units.
				if (int.Parse(stoneArrayData[y][x]) >= 0)
				{
					t.isReef = true;
					t.cover = 0.1f;
				}
				//行星
				if (int.Parse(planetArrayData[y][x]) >= 0)
				{
					// When several cells are marked, the last one scanned wins: the highest y,
					// then the highest x within that row.
					planetPoint = mapPoint;
				}
				//部队
				if (int.Parse(armyArrayData[y][x]) >= 0)
				{
					// Each spawn code adds the cell to one list; codes outside 0 to 5 are ignored.
					switch (int.Parse(armyArrayData[y][x]))
					{
						case 0:
							defenceBeginPos.Add(mapPoint);
							break;

						case 1:
							westBeginPos.Add(mapPoint);
							break;

						case 2:
							northBeginPos.Add(mapPoint);
							break;

						case 3:
							eastBeginPos.Add(mapPoint);
							break;

						case 4:
							southBeginPos.Add(mapPoint);
							break;

						case 5:
							fortressPos.Add(mapPoint);
							break;
					}
				}

				if (noFog)
				{
					t.discover = true;
				}

				tiles.Add(mapPoint, t);
			}
		}

		//initial troop

		Point defenceFleetPoint = new Point(-1, -1);
		// With no defending fleet the planet stands in as the defender, which requires planetId to
		// be non-zero.
		int defenceFactionId = 0;
		if (defenceFleet != null)
		{
			defenceFleetPoint = defenceFleet.point;
			defenceFactionId = defenceFleet.faction;
		}
		else
		{
			defenceFleetPoint = Informations.Instance.GetPlanet(planetId).point;
			defenceFactionId = Informations.Instance.GetPlanet(planetId).faction;
		}
		//防守方方向
		Directions defenceDir = Directions.East;
		// The x axis is checked first. A defender east of the attacker (dx > 0) faces West, and
		// one to the west faces East. Only when dx is 0 does dy choose South (dy > 0) or North,
		// and a zero offset also ends up facing North.
		Point defenceDis = defenceFleetPoint - attackFleet.point;
		if (defenceDis.x > 0)
		{
			defenceDir = Directions.West;
		}
		else if (defenceDis.x < 0)
		{
			defenceDir = Directions.East;
		}
		else if (defenceDis.y > 0)
		{
			defenceDir = Directions.South;
		}
		else
		{
			defenceDir = Directions.North;
		}

		// The main attacker starts on the edge it approached from. dx > 0 means it came from the
		// west, so it starts on westBeginPos facing East. With dx of 0 it starts south when dy > 0
		// and north otherwise.
		if (playerAttack)
		{
			enemyFleet = defenceFleet;
			enemyPos = defenceBeginPos;
			enemyDir = defenceDir;

			// This is the same offset as defenceDis, reused to pick the main attacker's edge.
			Point attackDis = defenceFleetPoint - attackFleet.point;
			if (attackAidFleet == null)
			{
				playerFleet = attackFleet;
				playerAidFleet = null;
				if (attackDis.x > 0)
				{
					playerPos = westBeginPos;
					playerDir = Directions.East;
				}
				else if (attackDis.x < 0)
				{
					playerPos = eastBeginPos;
					playerDir = Directions.West;
				}
				else if (attackDis.y > 0)
				{
					playerPos = southBeginPos;
					playerDir = Directions.North;
				}
				else
				{
					playerPos = northBeginPos;
					playerDir = Directions.South;
				}
			}
			else
			{
				// Aid fleets choose their edge from the larger axis of their own offset, with ties
				// going to the x axis. Example: offset (2, -3) uses y, and dy < 0 gives the north
				// edge facing South. An offset of (0, 0) lands on the east edge.
				Point attackAidDis = defenceFleetPoint - attackAidFleet.point;
				if (attackFleet.faction == Controller.playFaction)
				{
					playerFleet = attackFleet;
					playerAidFleet = attackAidFleet;
					if (attackDis.x > 0)
					{
						playerPos = westBeginPos;
						playerDir = Directions.East;
					}
					else if (attackDis.x < 0)
					{
						playerPos = eastBeginPos;
						playerDir = Directions.West;
					}
					else if (attackDis.y > 0)
					{
						playerPos = southBeginPos;
						playerDir = Directions.North;
					}
					else
					{
						playerPos = northBeginPos;
						playerDir = Directions.South;
					}
					if (Mathf.Abs(attackAidDis.x) >= Mathf.Abs(attackAidDis.y))
					{
						if (attackAidDis.x > 0)
						{
							playerAidPos = westBeginPos;
							playerAidDir = Directions.East;
						}
						else
						{
							playerAidPos = eastBeginPos;
							playerAidDir = Directions.West;
						}
					}
					else
					{
						if (attackAidDis.y > 0)
						{
							playerAidPos = southBeginPos;
							playerAidDir = Directions.North;
						}
						else
						{
							playerAidPos = northBeginPos;
							playerAidDir = Directions.South;
						}
					}
				}
				else//playerAidFleet == Controller.playerFactionId
				{
					// Here the player owns the aid fleet, so the roles swap. playerFleet takes the
					// aid fleet with its edge, and the main attacker becomes playerAidFleet on the
					// main edge.
					playerFleet = attackAidFleet;
					playerAidFleet = attackFleet;
					if (attackDis.x > 0)
					{
						playerAidPos = westBeginPos;
						playerAidDir = Directions.East;
					}
					else if (attackDis.x < 0)
					{
						playerAidPos = eastBeginPos;
						playerAidDir = Directions.West;
					}
					else if (attackDis.y > 0)
					{
						playerAidPos = southBeginPos;
						playerAidDir = Directions.North;
					}
					else
					{
						playerAidPos = northBeginPos;
						playerAidDir = Directions.South;
					}
					if (Mathf.Abs(attackAidDis.x) >= Mathf.Abs(attackAidDis.y))
					{
						if (attackAidDis.x > 0)
						{
							playerPos = westBeginPos;
							playerDir = Directions.East;
						}
						else
						{
							playerPos = eastBeginPos;
							playerDir = Directions.West;
						}
					}
					else
					{
						if (attackAidDis.y > 0)
						{
							playerPos = southBeginPos;
							playerDir = Directions.North;
						}
						else
						{
							playerPos = northBeginPos;
							playerDir = Directions.South;
						}
					}
				}
			}

			//Defender assistance team or planet
			if (defenceAidFleet != null)
			{
				// Only the defending aid fleet needs an edge; the defender itself already holds
				// defenceBeginPos.
				enemyAidFleet = defenceAidFleet;
				Point defenceAidDis = defenceFleetPoint - defenceAidFleet.point;
				if (Mathf.Abs(defenceAidDis.x) >= Mathf.Abs(defenceAidDis.y))
				{
					if (defenceAidDis.x > 0)
					{
						enemyAidPos = westBeginPos;
						enemyAidDir = Directions.East;
					}
					else
					{
						enemyAidPos = eastBeginPos;
						enemyAidDir = Directions.West;
					}
				}
				else
				{
					if (defenceAidDis.y > 0)
					{
						enemyAidPos = southBeginPos;
						enemyAidDir = Directions.North;
					}
					else
					{
						enemyAidPos = northBeginPos;
						enemyAidDir = Directions.South;
					}
				}
			}
			else
			{
				enemyAidFleet = null;
			}
		}
		else
		{
			if (defenceAidFleet == null)
			{
				// The player defends with no aid, so the player's slot takes the defender cells.
				// In a planet battle without a defending fleet this leaves playerFleet null.
				playerFleet = defenceFleet;
				playerAidFleet = null;
				playerPos = defenceBeginPos;
				playerDir = defenceDir;
			}
			else
			{
				Point defenceAidDis = defenceFleetPoint - defenceAidFleet.point;
				// Whichever defending fleet belongs to the player takes the Player role on the
				// defender cells. The other fleet becomes PlayerAid on the edge given by its own
				// offset.
				if (defenceFactionId == Controller.playFaction)
				{
					playerFleet = defenceFleet;
					playerAidFleet = defenceAidFleet;
					playerPos = defenceBeginPos;
					playerDir = defenceDir;
					if (Mathf.Abs(defenceAidDis.x) >= Mathf.Abs(defenceAidDis.y))
					{
						if (defenceAidDis.x > 0)
						{
							playerAidPos = westBeginPos;
							playerAidDir = Directions.East;
						}
						else
						{
							playerAidPos = eastBeginPos;
							playerAidDir = Directions.West;
						}
					}
					else
					{
						if (defenceAidDis.y > 0)
						{
							playerAidPos = southBeginPos;
							playerAidDir = Directions.North;
						}
						else
						{
							playerAidPos = northBeginPos;
							playerAidDir = Directions.South;
						}
					}
				}
				else
				{
					playerAidFleet = defenceFleet;
					playerFleet = defenceAidFleet;
					playerAidPos = defenceBeginPos;
					playerAidDir = defenceDir;
					if (Mathf.Abs(defenceAidDis.x) >= Mathf.Abs(defenceAidDis.y))
					{
						if (defenceAidDis.x > 0)
						{
							playerPos = westBeginPos;
							playerDir = Directions.East;
						}
						else
						{
							playerPos = eastBeginPos;
							playerDir = Directions.West;
						}
					}
					else
					{
						if (defenceAidDis.y > 0)
						{
							playerPos = southBeginPos;
							playerDir = Directions.North;
						}
						else
						{
							playerPos = northBeginPos;
							playerDir = Directions.South;
						}
					}
				}
			}

			Point attackDis = defenceFleetPoint - attackFleet.point;
			// When the player defends, the main attacker always fills the Enemy role.
			enemyFleet = attackFleet;
			if (attackDis.x > 0)
			{
				enemyPos = westBeginPos;
				enemyDir = Directions.East;
			}
			else if (attackDis.x < 0)
			{
				enemyPos = eastBeginPos;
				enemyDir = Directions.West;
			}
			else if (attackDis.y > 0)
			{
				enemyPos = southBeginPos;
				enemyDir = Directions.North;
			}
			else
			{
				enemyPos = northBeginPos;
				enemyDir = Directions.South;
			}

			if (attackAidFleet != null)
			{
				enemyAidFleet = attackAidFleet;
				Point attackAidDis = defenceFleetPoint - attackAidFleet.point;
				if (Mathf.Abs(attackAidDis.x) >= Mathf.Abs(attackAidDis.y))
				{
					if (attackAidDis.x > 0)
					{
						enemyAidPos = westBeginPos;
						enemyAidDir = Directions.East;
					}
					else
					{
						enemyAidPos = eastBeginPos;
						enemyAidDir = Directions.West;
					}
				}
				else
				{
					if (attackAidDis.y > 0)
					{
						enemyAidPos = southBeginPos;
						enemyAidDir = Directions.North;
					}
					else
					{
						enemyAidPos = northBeginPos;
						enemyAidDir = Directions.South;
					}
				}
			}
			else
			{
				enemyAidFleet = null;
			}
		}

		// A null player or enemy slot takes the defender's faction, which is the planet owner when
		// there is no defending fleet.
		if (playerFleet != null)
		{
			playerFactionId = playerFleet.faction;
		}
		else
		{
			playerFactionId = defenceFactionId;
		}
		if (enemyFleet != null)
		{
			enemyFactionId = enemyFleet.faction;
		}
		else
		{
			enemyFactionId = defenceFactionId;
		}
		if (playerAidFleet != null)
		{
			playerAidFactionId = playerAidFleet.faction;
		}
		else
		{
			// With no player aid fleet, noPlanetFleetType 3 still gives the PlayerAid slot the
			// defender's faction; otherwise the slot stays -1.
			if (noPlanetFleetType == 3)
			{
				playerAidFactionId = defenceFactionId;
			}
			else
			{
				playerAidFactionId = -1;
			}
		}
		if (enemyAidFleet != null)
		{
			enemyAidFactionId = enemyAidFleet.faction;
		}
		else
		{
			enemyAidFactionId = -1;
		}

		yield return new WaitForSeconds(0.1f);
		//在星球上布置守备部队
		if (battleType == 2)
		{
			// The planet sprite and orbit tiles go down before any fort. Only the first five
			// entries of the planet's forts array are read, and each positive entry spawns one
			// fort unit built from that value.
			SettlePlanet(planetPoint);
			int[] forts = Informations.Instance.GetPlanet(planetId).forts;
			bool hasDef = false;
			for (int i = 0; i < 5; i++)
			{
				if (forts[i] > 0)
				{
					hasDef = true;
					break;
				}
			}
			if (hasDef)
			{
				// All forts share one new fleet of the defending faction.
				Fleet fortFleet = new Fleet(defenceFactionId);
				
				if (playerAttack)
				{
					fortSide = Sides.Enemy;
					for (int i = 0; i < 5; i++)
					{
						if (forts[i] > 0)
						{
							Unit fort = new Unit(forts[i], 0, fortFleet, false);
							// Each fort takes a random fortress cell and removes it, so no two
							// forts share a cell. fortressPos needs as many cells as forts; on an
							// empty list the index-0 lookup throws.
							Point fortPoint = fortressPos[UnityEngine.Random.Range(0, fortressPos.Count)];
							fortressPos.Remove(fortPoint);
							Troop fortTroop = SettleUnit(fort, fortPoint, defenceDir, Sides.Enemy, false);
							tiles[fortPoint].troop = fortTroop;
						}
					}
				}
				else
				{
					// Forts side with the player when the defender is the player's faction, and
					// with the player's ally otherwise.
					if (defenceFactionId == Controller.playFaction)
					{
						fortSide = Sides.Player;
					}
					else
					{
						fortSide = Sides.PlayerAid;
					}
					for (int i = 0; i < 5; i++)
					{
						if (forts[i] > 0)
						{
							Unit fort = new Unit(forts[i], 0, fortFleet, false);
							Point fortPoint = fortressPos[UnityEngine.Random.Range(0, fortressPos.Count)];
							fortressPos.Remove(fortPoint);
							Troop fortTroop = SettleUnit(fort, fortPoint, defenceDir, fortSide, false);
							tiles[fortPoint].troop = fortTroop;
						}
					}
				}
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Spawns a troop prefab for the unit and registers it in its side's list. It places the troop
	/// at point, or at the nearest acceptable free cell when point is taken. When look is set it
	/// centres the camera and plays the entry animation.
	/// </summary>
	public Troop SettleUnit(Unit unit, Point point, Directions dir, Sides side, bool look)
	{
		GameObject troopObject;
		troopObject = Instantiate(Resources.Load("Prefabs/Battle/Troop")) as GameObject;
		Troop t = troopObject.GetComponent<Troop>();
		t.SetTroop(unit, side);

		// Fortress units go under fortressRoof and into defenceForts regardless of side.
		if (unit.Type == (int)UnitType.Fortress)
		{
			troopObject.transform.SetParent(fortressRoof, false);
			defenceForts.Add(t);
		}
		else
		{
			switch (side)
			{
				case Sides.Player:
					troopObject.transform.SetParent(playerArmyRoof, false);
					playerTroops.Add(t);
					break;

				case Sides.PlayerAid:
					troopObject.transform.SetParent(playerAidRoof, false);
					playerAidTroops.Add(t);
					break;

				case Sides.Enemy:
					troopObject.transform.SetParent(enemyArmyRoof, false);
					enemyTroops.Add(t);
					break;

				case Sides.EnemyAid:
					troopObject.transform.SetParent(enemyAidRoof, false);
					enemyAidTroops.Add(t);
					break;
			}
		}
		//如果生成点已经有部队，则随机查找正方形范围一圈，有空的位置。
		if (tiles[point].troop != null)
		{
			// The search widens the radius one step at a time. GetCircle returns the whole
			// diamond, so inner cells are checked again each round, and the first free cell in
			// GetCircle's order is taken. Units with ability id 4 accept reef cells; all others
			// need a non-reef cell.
			bool found = false;
			int radius = 0;
			while (!found)
			{
				radius++;
				foreach (Point p in GetCircle(point, radius, false))
				{
					if (tiles[p].troop == null)
					{
						//优先空间海兽
						if (unit.AblityIds.Contains(4))
						{
							point = p;
							found = true;
							break;
						}
						else if (tiles[p].isReef == false)
						{
							point = p;
							found = true;
							break;
						}
					}
				}
			}
		}

		t.point = point;
		t.dir = dir;
		// SetTroopSprite picks the frame from dir and side, so it runs after both are assigned.
		SetTroopSprite(t);
		troopObject.transform.localPosition = PointToPostion(point);
		if (look)
		{
			SetCam(point);
			t.BornShow();
		}
		t.ShowLevel();
		// Registering the troop on its final tile marks the cell as occupied for later spawns and
		// movement costs.
		tiles[point].troop = t;
		t.SortingOrder();
		t.faceSelect.SetActive(false);
		return t;
	}

	public void SetTroopSprite(Troop troop)
	{
		string unitPath = "MapUnits/mapUnit";
		// Mold is zero-padded to three digits: 7 gives "MapUnits/mapUnit007Color", 42 gives
		// "mapUnit042Color" and 123 gives "mapUnit123Color".
		if (troop.unit.Mold < 10)
		{
			unitPath = unitPath + "00" + troop.unit.Mold;
		}
		else if (troop.unit.Mold < 100)
		{
			unitPath = unitPath + "0" + troop.unit.Mold;
		}
		else
		{
			unitPath = unitPath + troop.unit.Mold;
		}
		unitPath += "Color";
		Sprite[] troopSprites = Resources.LoadAll<Sprite>(unitPath);
		// The frame index is the faction's colorStyle * 4 plus the facing value. Example:
		// colorStyle 3 with facing value 2 gives 14. Any index above 79 falls back to 0, so each
		// sheet needs 80 sprites.
		switch (troop.Side)
		{
			case Sides.Player:
				int playerColor = Informations.Instance.GetFaction(playerFactionId).colorStyle * 4 + (int)troop.dir;
				if (playerColor > 79)
				{ playerColor = 0; }
				troop.sr.sprite = troopSprites[playerColor];
				break;

			case Sides.PlayerAid:
				int playerAidColor = Informations.Instance.GetFaction(playerAidFactionId).colorStyle * 4 + (int)troop.dir;
				if (playerAidColor > 79)
				{ playerAidColor = 0; }
				troop.sr.sprite = troopSprites[playerAidColor];
				break;

			case Sides.Enemy:
				int enemyColor = Informations.Instance.GetFaction(enemyFactionId).colorStyle * 4 + (int)troop.dir;
				if (enemyColor > 79)
				{ enemyColor = 0; }
				troop.sr.sprite = troopSprites[enemyColor];
				break;

			case Sides.EnemyAid:
				int enemyAidColor = Informations.Instance.GetFaction(enemyAidFactionId).colorStyle * 4 + (int)troop.dir;
				if (enemyAidColor > 79)
				{ enemyAidColor = 0; }
				troop.sr.sprite = troopSprites[enemyAidColor];
				break;
		}

		troop.flagUnit.SetActive(troop.unit.flagShip);
		troop.SortingOrder();
		// A diving troop stays drawn for Player and PlayerAid and is hidden on computer sides.
		// diveTime restarts at 0 each time a friendly diver's sprite is refreshed.
		if (troop.EffectListContain((int)Ability.Dive))
		{
			if (troop.Side == Sides.Player || troop.Side == Sides.PlayerAid)
			{
				troop.sr.enabled = true;
				troop.canvas.enabled = true;
				troop.diveShow = true;
				troop.diveTime = 0;
			}
			else
			{
				troop.sr.enabled = false;
				troop.canvas.enabled = false;
				troop.diveShow = false;
			}
		}
		else
		{
			troop.sr.enabled = true;
			troop.canvas.enabled = true;
			troop.diveShow = false;
		}
	}

	public void DisapearTroop(Troop troop)
	{
		// Centres on the troop and starts its vanish animation without waiting for it to end.
		SetCam(troop.point);
		StartCoroutine(troop.DisapearShow());
	}

	public void SettlePlanet(Point point)
	{
		// The prefab name combines planet type and owner colour style; type 2 owned by colour
		// style 5 loads "planetSprite2F5".
		Planet planet = Informations.Instance.GetPlanet(planetId);
		int factionColor = Informations.Instance.GetFaction(planet.faction).colorStyle;

		GameObject planetObject;
		planetObject = Instantiate(Resources.Load("Prefabs/Battle/PlanetSprite/planetSprite" + planet.planetType + "F" + factionColor)) as GameObject;
		planetObject.transform.SetParent(planetRoof, false);
		planetObject.transform.localPosition = PointToPostion(point);

		//添加扩散
		int minX = point.x - 1;
		// The 3 x 3 block around the planet, minus its (minX, minY) and (maxX, maxY) corners,
		// becomes 7 orbit tiles with 0.05 power and energy recovery. Tiles are indexed directly,
		// so the planet must not sit on the map edge.
		int maxX = point.x + 1;
		int minY = point.y - 1;
		int maxY = point.y + 1;
		for (int i = minX; i <= maxX; i++)
		{
			for (int j = minY; j <= maxY; j++)
			{
				if (i == minX && j == minY)
					continue;
				if (i == maxX && j == maxY)
					continue;
				Point p = new Point(i, j);
				tiles[p].orbit = true;
				tiles[p].powerRecover = 0.05f;
				tiles[p].energyRecover = 0.05f;
			}
		}
	}

	public void CreateFog()
	{
		// Creates one fog object per tile, named like "x3y5" for point (3, 5) and registered in
		// fogs for CheckFog.
		for (int x = 0; x < xMax; x++)
		{
			for (int y = 0; y < yMax; y++)
			{
				GameObject fogObject;
				fogObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/fog")) as GameObject;
				fogObject.transform.SetParent(fogRoof, false);
				Fog f = fogObject.GetComponent<Fog>();
				f.point = new Point(x, y);
				fogObject.transform.localPosition = PointToPostion(f.point);
				fogObject.name = ("x" + f.point.x + "y" + f.point.y);
				fogs.Add(f.point, f);
			}
		}
	}

	public void CheckFog()
	{
		// Reveals every tile within vision range (a diamond) of each living Player or PlayerAid
		// troop. Nothing here hides a tile again, so explored ground stays open. Fog sprites and
		// enemy visibility refresh only after all tiles are revealed.
		foreach (Troop t in GetFriendSide(Sides.Player))
		{
			int vision = t.Vision;
			foreach (Point p in GetCircle(t.point, vision, true))
			{
				// GetCircle already drops off-map points, so GetTile never returns null here.
				GetTile(p).discover = true;
			}
		}
		foreach (Fog f in fogs.Values)
		{
			f.CheckSprite();
		}
		foreach (Troop t in GetEnemySide(Sides.Player))
		{
			t.CheckEnemyVisible();
		}
	}

	public void ClearFog()
	{
		// Marks the whole map discovered, then runs the normal refresh so fog sprites and enemy
		// visibility update.
		foreach (MapTile t in tiles.Values)
		{
			t.discover = true;
		}
		CheckFog();
	}

	//=====================Base math=======================
	public static Point PostionToPoint(Vector3 postion)
	{
		// Inverts PointToPostion without removing its 0.32 x offset, and the int casts truncate
		// toward zero. Example: position (1.28, -0.16) gives y = 2 - 0.5 = 1.5, truncated to 1,
		// and x = 2 + 0.5 = 2.5, truncated to 2, which is point (2, 1).
		int y = (int)(postion.x / 0.64 + postion.y / 0.32);
		int x = (int)(postion.x / 0.64 - postion.y / 0.32);
		return new Point(x, y);
	}

	public static Vector3 PointToPostion(Point point)
	{
		// Isometric projection: a step in x moves 0.32 right and 0.16 down, and a step in y moves
		// 0.32 right and 0.16 up. Example: (2, 1) maps to (1.28, -0.16, 0).
		float x = (float)(0.32 + (point.x + point.y) * 0.32);
		float y = (float)((point.y - point.x) * 0.16);
		float z = 0;
		return new Vector3(x, y, z);
	}

	//Reverse Array
	public void Reverse(string[] arr)
	{
		// Reverses every element except the last, which stays in place. LoadMap relies on this
		// because the last piece after the final '\r' is the empty tail it drops. Example:
		// ["r2","r1","r0",""] becomes ["r0","r1","r2",""].
		for (int i = 0, j = arr.Length - 2; i < j; i++, j--)
		{
			string temp = arr[j];
			arr[j] = arr[i];
			arr[i] = temp;
		}
	}

	//游标卡尺
	public void SetCam(Point point)
	{
		// Jumps the camera to the tile's position, clamped separately on each axis and keeping the
		// camera's z.
		Vector3 target = PointToPostion(point);
		if (target.x > cameraPosMaxX)
		{
			target.x = cameraPosMaxX;
		}

		if (target.x < cameraPosMinX)
		{
			target.x = cameraPosMinX;
		}

		if (target.y > cameraPosMaxY)
		{
			target.y = cameraPosMaxY;
		}

		if (target.y < cameraPosMinY)
		{
			target.y = cameraPosMinY;
		}

		Camera.main.transform.position = new Vector3(target.x, target.y, Camera.main.transform.position.z);
	}

	public IEnumerator MoveCam(Vector3 pos)
	{
		// Clamps the target the same way as SetCam, then waits 0.1 seconds, the duration passed to
		// MoveTo, so a caller yielding on this resumes after the move.
		if (pos.x > cameraPosMaxX)
		{
			pos.x = cameraPosMaxX;
		}

		if (pos.x < cameraPosMinX)
		{
			pos.x = cameraPosMinX;
		}

		if (pos.y > cameraPosMaxY)
		{
			pos.y = cameraPosMaxY;
		}

		if (pos.y < cameraPosMinY)
		{
			pos.y = cameraPosMinY;
		}

		Camera.main.transform.MoveTo(new Vector3(pos.x, pos.y, Camera.main.transform.position.z), 0.1f);
		yield return new WaitForSeconds(0.1f);
	}

	public void MoveCamera()
	{
		// Scrolls from the screen edges or WASD, clamping each axis separately. Opposite
		// directions both apply in the same frame and cancel out.
		if (mousePosition.x <= cameraBorder || Input.GetKey(KeyCode.A))
		{
			float xTemp = Camera.main.transform.position.x;
			xTemp -= (cameraMoveSpeed * Time.deltaTime);
			xTemp = Mathf.Clamp(xTemp, cameraPosMinX, cameraPosMaxX);
			Camera.main.transform.position = new Vector3(xTemp, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
		if (mousePosition.x >= Screen.width - cameraBorder || Input.GetKey(KeyCode.D))
		{
			float xTemp = Camera.main.transform.position.x;
			xTemp += (cameraMoveSpeed * Time.deltaTime);
			xTemp = Mathf.Clamp(xTemp, cameraPosMinX, cameraPosMaxX);
			Camera.main.transform.position = new Vector3(xTemp, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}

		if (mousePosition.y <= cameraBorder || Input.GetKey(KeyCode.S))
		{
			float yTemp = Camera.main.transform.position.y;
			yTemp -= (cameraMoveSpeed * Time.deltaTime);
			yTemp = Mathf.Clamp(yTemp, cameraPosMinY, cameraPosMaxY);
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, yTemp, Camera.main.transform.position.z);
		}

		if (mousePosition.y >= Screen.height - cameraBorder || Input.GetKey(KeyCode.W))
		{
			float yTemp = Camera.main.transform.position.y;
			yTemp += (cameraMoveSpeed * Time.deltaTime);
			yTemp = Mathf.Clamp(yTemp, cameraPosMinY, cameraPosMaxY);
			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, yTemp, Camera.main.transform.position.z);
		}
	}

	public bool CheckPoint(Point point)
	{
		// Valid cells run from 0 to xMax-1 and from 0 to yMax-1.
		if (point.x >= xMax || point.y >= yMax || point.x < 0 || point.y < 0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	public MapTile GetTile(Point point)
	{
		if (CheckPoint(point))
		{
			// Returns null for off-map points, so callers that use the result unchecked must pass
			// an in-range point.
			return tiles[point];
		}
		else
		{
			return null;
		}
	}

	public bool CheckCover(Point point)
	{
		// Returns true for off-map points and discovered tiles; only in-range tiles still under
		// fog return false.
		if (!CheckPoint(point))
		{
			return true;
		}

		if (tiles[point].discover)
		{
			return true;
		}

		return false;
	}

	//Point
	//All points in the circle
	//=========================MovementRange=================

	public List<Point> GetCircle(Point center, int radius, bool hasCenter)
	{
		// Builds a Manhattan diamond where |i| + |j| <= radius, clipped to the map. Radius 1 gives
		// 5 points and radius 2 gives 13 in open space. hasCenter false removes the centre, so
		// radius 0 without the centre is an empty list.
		List<Point> points = new List<Point>();
		for (int i = -radius; i <= radius; i++)
		{
			for (int j = -(radius - Mathf.Abs(i)); j <= (radius - Mathf.Abs(i)); j++)
			{
				Point circlePoint = new Point(center.x + i, center.y + j);
				if (circlePoint.x >= xMax || circlePoint.y >= yMax || circlePoint.x < 0 || circlePoint.y < 0)
				{
					continue;
				}
				points.Add(circlePoint);
			}
		}
		if (!hasCenter)
		{
			points.Remove(center);
		}

		return points;
	}

	public List<Point> GetDirect(Point center, Directions dir, int length)
	{
		List<Point> points = new List<Point>();
		// Straight line starting one step from center: North is +y, South is -y, East is +x and
		// West is -x. Off-map cells are skipped, and a direction outside these four returns an
		// empty list.
		int stepX = 0;
		int stepY = 0;
		switch (dir)
		{
			case Directions.West:
				stepX = -1;
				break;

			case Directions.North:
				stepY = 1;
				break;

			case Directions.East:
				stepX = 1;
				break;

			case Directions.South:
				stepY = -1;
				break;

			default:
				return points;
		}
		for (int i = 1; i <= length; i++)
		{
			Point directPoint = new Point(center.x + stepX * i, center.y + stepY * i);
			if (CheckPoint(directPoint))
			{
				points.Add(directPoint);
			}
		}

		return points;
	}

	//All four directions
	public List<Point> GetDirect(Point center, int length)
	{
		// Up to 4 * length points, grouped West, North, East, South.
		List<Point> points = new List<Point>();
		points.AddRange(GetDirect(center, Directions.West, length));
		points.AddRange(GetDirect(center, Directions.North, length));
		points.AddRange(GetDirect(center, Directions.East, length));
		points.AddRange(GetDirect(center, Directions.South, length));
		return points;
	}

	//On the basis of before
	public void ShowPlayerMoveRange()
	{
		// selectPoint must be on the map, because its tile is used without a null check. The move
		// overlay appears only for a troop that has not finished acting and has no moveBackUp. The
		// flagship lead area is drawn for any selected troop.
		ClearMoveRange();
		MapTile tile = GetTile(selectPoint);
		if (tile.troop != null)
		{
			if (!tile.troop.actionOver)
			{
				if (tile.troop.moveBackUp == null)
				{
					Dictionary<Point, MoveCost> points = GetMoveArea(tile.troop);
					if (points.Count > 0)
					{
						foreach (Point p in new List<Point>(points.Keys))
						{
							GameObject moveRegionObject;
							moveRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/moveRegion")) as GameObject;
							moveRegionObject.transform.SetParent(moveRegion, false);
							moveRegionObject.transform.localPosition = PointToPostion(p);
						}
					}
				}
			}
			ShowLeadEffect(tile.troop);
		}
	}

	public void ShowOtherTroopMoveRange()
	{
		// Previews any troop's reach, ignoring whether it has acted. Enemy uses attackRegionShow,
		// EnemyAid uses otherMoveRegionShow, and Player and PlayerAid use supplyRegionShow.
		ClearMoveRange();
		MapTile tile = GetTile(selectPoint);
		if (tile.troop != null)
		{
			Dictionary<Point, MoveCost> points = GetMoveArea(tile.troop);
			if (points.Count > 0)
			{
				string showImg = "Prefabs/Battle/MapEffect/attackRegionShow";
				if (tile.troop.Side == Sides.EnemyAid)
				{
					showImg = "Prefabs/Battle/MapEffect/otherMoveRegionShow";
				}
				else if (tile.troop.Side == Sides.PlayerAid || tile.troop.Side == Sides.Player)
				{
					showImg = "Prefabs/Battle/MapEffect/supplyRegionShow";
				}
				foreach (Point p in new List<Point>(points.Keys))
				{
					GameObject moveRegionObject;
					moveRegionObject = Instantiate(Resources.Load(showImg)) as GameObject;
					moveRegionObject.transform.SetParent(moveRegion, false);
					moveRegionObject.transform.localPosition = PointToPostion(p);
				}
			}
			ShowLeadEffect(tile.troop);
		}
	}

	public void ClearMoveRange()
	{
		// This also removes the lead-range overlays, which ShowLeadEffect places under the same
		// parent.
		for (int i = moveRegion.childCount - 1; i >= 0; i--)
		{
			Destroy(moveRegion.GetChild(i).gameObject);
		}
	}

	//=========================WeaponRange=================

	public void ClearActionRange()
	{
		// Removes every weapon and ability highlight placed under actionRegion.
		for (int i = actionRegion.childCount - 1; i >= 0; i--)
		{
			Destroy(actionRegion.GetChild(i).gameObject);
		}
	}

	//仅限Player
	public int GetPointMoveCost(Troop troop, Point point)
	{
		// A cost of 100 acts as a block, because GetMoveArea drops any step that would leave less
		// than 0 movement. Off-map cells, undiscovered cells, cells with a non-diving enemy, and
		// reefs for units without HugeBioSea all cost 100. Every other cell costs 1, including
		// cells holding friendly troops.
		if (!CheckPoint(point))
		{
			return 100;
		}

		MapTile tile = GetTile(point);
		if (!tile.discover)
		{
			return 100;
		}
		if (tile.troop != null)
		{
			if (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain((int)Ability.Dive))
			{
				return 100;
			}
		}

		if (tile.isReef)
		{
			if (troop.unit.AblityIds.Contains((int)UnitAblity.HugeBioSea) == false)
			{
				return 100;
			}
			else
			{
				return 1;
			}
		}
		return 1;
	}

	public Dictionary<Point, MoveCost> GetMoveTargetArea(Troop troop)
	{
		// Removes the reachable cells where the troop may not stop. Any occupied cell is dropped
		// unless it holds a diving enemy. The loop walks a copied key list because the dictionary
		// cannot change while it is being enumerated.
		Dictionary<Point, MoveCost> moveArea = new Dictionary<Point, MoveCost>();
		moveArea = GetMoveArea(troop);
		if (moveArea.Count > 0)
		{
			List<Point> pointList = new List<Point>(moveArea.Keys);
			for (int i = 0; i < pointList.Count; i++)
			{
				MapTile tile = GetTile(pointList[i]);
				if (tile.troop != null)
				{
					if (tile.troop.EffectListContain((int)Ability.Dive) && troop.CheckEnemy(tile.troop) == false)
					{
						moveArea.Remove(pointList[i]);
					}
					else if (!tile.troop.EffectListContain((int)Ability.Dive))
					{
						moveArea.Remove(pointList[i]);
					}
				}
			}
		}
		return moveArea;
	}

	//Dicttionary<point,Move Left
	public Dictionary<Point, MoveCost> GetMoveArea(Troop troop)
	{
		//Current Step(include  original place), 0,MAX
		Dictionary<Point, MoveCost> tempList = new Dictionary<Point, MoveCost>();
		//Save all walkable area
		Dictionary<Point, MoveCost> targetList = new Dictionary<Point, MoveCost>();
		// Troops under Attached, ReinforceEffect or ArtilleryModel cannot move, so they get an
		// empty result.
		if (troop.EffectListContain((int)Ability.Attached) || troop.EffectListContain((int)Ability.ReinforceEffect) || troop.EffectListContain((int)Ability.ArtilleryModel))
		{
			return targetList;
		}
		//Add original place as start point
		if (troop.unit.AblityIds.Contains((int)UnitAblity.Speeding))
		{
			// Speeding troops jump: every cell of cost 1 within the currentMove diamond becomes a
			// direct destination. Each gets 0 movement left and the origin as its previous point,
			// whatever lies in between.
			foreach (Point circle in GetCircle(troop.point, troop.currentMove, false))
			{
				if (GetPointMoveCost(troop, circle) == 1)
				{
					MoveCost m = new MoveCost(0, troop.point);
					targetList.Add(circle, m);
				}
			}
			return targetList;
		}
		else
		{
			// Each MoveCost stores movement left and the previous point, so the result is a tree
			// of paths back to the origin, whose previous point is (-1, -1).
			MoveCost firstMove = new MoveCost(troop.currentMove, new Point(-1, -1));
			tempList.Add(troop.point, firstMove);

			//Start
			while (tempList.Count > 0)
			{
				// Each pass moves the whole frontier into targetList and queues its neighbours for
				// the next pass. With step costs of only 1 or 100, passes advance one step of
				// distance at a time, so a settled cell already holds its largest remaining
				// movement. Example: currentMove 3 on an open map settles the origin with 3, then
				// 4 cells with 2, 8 with 1 and 12 with 0, 25 cells in all.
				List<Point> keyList = new List<Point>(tempList.Keys);
				//add all the new move to keyList
				for (int i = keyList.Count - 1; i >= 0; i--)
				{
					//四个方向
					Point[] arroundPoints = new Point[4] { keyList[i].Up, keyList[i].Down, keyList[i].Left, keyList[i].Right };
					//判断移动之后下个点，如果能移动，则
					for (int j = 0; j < 4; j++)
					{
						//更近的距离已经存在，不进行下一步计算
						if (targetList.ContainsKey(arroundPoints[j]))
						{
							continue;
						}
						// While less than 100 movement is left, off-map neighbours cost 100 and
						// are never queued, so no separate bounds check is needed.
						int nextMovementLeft = tempList[keyList[i]].movementLeft - GetPointMoveCost(troop, arroundPoints[j]);
						//canmove
						if (nextMovementLeft >= 0)
						{
							//more cost
							if (tempList.ContainsKey(arroundPoints[j]))
							{
								//current cost more than next cost
								if (nextMovementLeft > tempList[arroundPoints[j]].movementLeft)
								{
									// A neighbour reached from two frontier cells keeps the route
									// with more movement left.
									tempList[arroundPoints[j]] = new MoveCost(nextMovementLeft, keyList[i]);
								}
							}
							else
							{
								tempList.Add(arroundPoints[j], new MoveCost(nextMovementLeft, keyList[i]));
							}
						}
					}
					// Settling the cell here stops later passes from re-queuing it, through the
					// targetList check above.
					targetList.Add(keyList[i], tempList[keyList[i]]);
					tempList.Remove(keyList[i]);
				}
			}
		}
		return targetList;
	}

	/// <summary>
	/// Same search as GetMoveArea, but uses AIPointMoveCost, which ignores fog, so computer sides
	/// can plan through undiscovered cells.
	/// </summary>
	public Dictionary<Point, MoveCost> GetAIMoveArea(Troop troop)
	{
		//Current Step(include  original place), 0,MAX
		Dictionary<Point, MoveCost> tempList = new Dictionary<Point, MoveCost>();
		//Save all walkable area
		Dictionary<Point, MoveCost> targetList = new Dictionary<Point, MoveCost>();
		//Add original place as start point
		MoveCost firstMove = new MoveCost(troop.currentMove, new Point(-1, -1));
		// The origin is queued before the immobility check, but that early return hands back the
		// still-empty targetList.
		tempList.Add(troop.point, firstMove);
		if (troop.EffectListContain((int)Ability.Attached) || troop.EffectListContain((int)Ability.ReinforceEffect) || troop.EffectListContain((int)Ability.ArtilleryModel))
		{
			return targetList;
		}
		if (troop.unit.AblityIds.Contains((int)UnitAblity.Speeding))
		{
			foreach (Point circle in GetCircle(troop.point, troop.currentMove, false))
			{
				if (AIPointMoveCost(troop, circle) == 1)
				{
					MoveCost m = new MoveCost(0, troop.point);
					targetList.Add(circle, m);
				}
			}
			return targetList;
		}
		else
		{
			//Start
			while (tempList.Count > 0)
			{
				List<Point> keyList = new List<Point>(tempList.Keys);
				//add all the new move to keyList
				for (int i = keyList.Count - 1; i >= 0; i--)
				{
					//四个方向
					Point[] arroundPoints = new Point[4] { keyList[i].Up, keyList[i].Down, keyList[i].Left, keyList[i].Right };
					//判断移动之后下个点，如果能移动，则
					for (int j = 0; j < 4; j++)
					{
						//更近的距离已经存在，不进行下一步计算
						if (targetList.ContainsKey(arroundPoints[j]))
						{
							continue;
						}
						int nextMovementLeft = tempList[keyList[i]].movementLeft - AIPointMoveCost(troop, arroundPoints[j]);
						//canmove
						if (nextMovementLeft >= 0)
						{
							//more cost
							if (tempList.ContainsKey(arroundPoints[j]))
							{
								//current cost more than next cost
								if (nextMovementLeft > tempList[arroundPoints[j]].movementLeft)
								{
									tempList[arroundPoints[j]] = new MoveCost(nextMovementLeft, keyList[i]);
								}
							}
							else
							{
								tempList.Add(arroundPoints[j], new MoveCost(nextMovementLeft, keyList[i]));
							}
						}
					}
					targetList.Add(keyList[i], tempList[keyList[i]]);
					tempList.Remove(keyList[i]);
				}
			}
		}
		return targetList;
	}

	public List<Point> GetMoveAreaNoTroop(Troop troop)
	{
		// Destinations for computer troops: reachable cells that are empty or hold a diving enemy.
		List<Point> noTroopArea = new List<Point>();
		Dictionary<Point, MoveCost> targetList = GetAIMoveArea(troop);
		if (targetList.Count > 0)
		{
			foreach (Point p in targetList.Keys)
			{
				MapTile t = GetTile(p);
				if (t.troop == null)
				{
					noTroopArea.Add(p);
				}
				else if (t.troop.CheckEnemy(troop) && t.troop.EffectListContain((int)Ability.Dive))
				{
					noTroopArea.Add(p);
				}
			}
		}

		return noTroopArea;
	}

	public Dictionary<Point, MoveCost> AIMapMoveArea(Troop troop)
	{
		// Searches routes across the whole map for computer planning. The 10000 budget lets the
		// search reach every connected cell, and movementLeft reads as 10000 minus the route cost.
		int allStep = 10000;
		//Current Step(include  original place), 0,MAX
		Dictionary<Point, MoveCost> tempList = new Dictionary<Point, MoveCost>();
		//Save all walkable area
		Dictionary<Point, MoveCost> targetList = new Dictionary<Point, MoveCost>();
		//Add original place as start point
		MoveCost firstMove = new MoveCost(allStep, new Point(-1, -1));
		tempList.Add(troop.point, firstMove);
		if (troop.EffectListContain((int)Ability.Attached) || troop.EffectListContain((int)Ability.ReinforceEffect) || troop.EffectListContain((int)Ability.ArtilleryModel))
		{
			// Unlike the other searches, an immobile troop here gets a map holding only its own
			// cell with the full budget.
			return tempList;
		}
		if (troop.unit.AblityIds.Contains((int)UnitAblity.Speeding))
		{
			// Speeding troops are costed by jumps: ceil(distance / MaxMove) * MaxMove. Example:
			// distance 7 with MaxMove 3 gives 3 jumps, so the cell gets 10000 - 9 = 9991. MaxMove
			// must be positive or the division throws, and this branch uses the fog-aware
			// GetPointMoveCost.
			foreach (Point p in new List<Point>(tiles.Keys))
			{
				if (GetPointMoveCost(troop, p) == 1)
				{
					int times = p.Distance(troop.point) / troop.MaxMove;
					if (p.Distance(troop.point) % troop.MaxMove > 0)
					{
						times++;
					}
					MoveCost m = new MoveCost(allStep - times * troop.MaxMove, troop.point);
					targetList.Add(p, m);
				}
			}
			return targetList;
		}
		else
		{
			//Start
			while (tempList.Count > 0)
			{
				List<Point> keyList = new List<Point>(tempList.Keys);
				//add all the new move to keyList
				for (int i = keyList.Count - 1; i >= 0; i--)
				{
					//四个方向
					Point[] arroundPoints = new Point[4] { keyList[i].Up, keyList[i].Down, keyList[i].Left, keyList[i].Right };
					//判断移动之后下个点，如果能移动，则
					for (int j = 0; j < 4; j++)
					{
						//更近的距离已经存在，不进行下一步计算
						if (targetList.ContainsKey(arroundPoints[j]))
						{
							continue;
						}
						int nextMovementLeft = tempList[keyList[i]].movementLeft - AIPointMoveCost(troop, arroundPoints[j]);
						//canmove
						if (nextMovementLeft >= 0)
						{
							//more cost
							if (tempList.ContainsKey(arroundPoints[j]))
							{
								//current cost more than next cost
								if (nextMovementLeft > tempList[arroundPoints[j]].movementLeft)
								{
									tempList[arroundPoints[j]] = new MoveCost(nextMovementLeft, keyList[i]);
								}
							}
							else
							{
								tempList.Add(arroundPoints[j], new MoveCost(nextMovementLeft, keyList[i]));
							}
						}
					}
					targetList.Add(keyList[i], tempList[keyList[i]]);
					tempList.Remove(keyList[i]);
				}
			}
		}
		return targetList;
	}

	public int AIPointMoveCost(Troop troop, Point point)
	{
		// Blocked cells cost 10001, one more than AIMapMoveArea's 10000 budget, so no route can
		// enter them even from the start. Unlike GetPointMoveCost, fog plays no part here.
		if (!CheckPoint(point))
		{
			return 10001;
		}

		MapTile tile = GetTile(point);

		if (tile.troop != null)
		{
			if (tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain((int)Ability.Dive))
			{
				return 10001;
			}
		}

		if (tile.isReef)
		{
			if (troop.unit.AblityIds.Contains((int)UnitAblity.HugeBioSea) == false)
			{
				return 10001;
			}
			else
			{
				return 1;
			}
		}
		return 1;
	}

	//Type Area
	//                int  A circle Centered  on  yourself,radius 
	//                int  B four directions,length 
	//                int  C self
	//                int  D all around,length 
	public List<Point> GetWeaponRange(Troop troop, UnitWeapon weapon, bool allDir)
	{
		// rangeType 0 is the troop's own cell, and 1 is a diamond of range without the centre. 2
		// is the four adjacent cells, 3 is four lines of range, and 4 is lines of effectRange in
		// all directions or only the facing one. Any other type gives an empty list.
		List<Point> list = new List<Point>();
		switch (weapon.rangeType)
		{
			//yourself
			case 0:
				list.Add(troop.point);
				break;
			case 1:
				list = GetCircle(troop.point, weapon.range, false);
				break;
			case 2:
				list = GetCircle(troop.point, 1, false);
				break;

			case 3:
				list = GetDirect(troop.point, weapon.range);
				break;

			case 4:
				if (allDir)
				{
					list = GetDirect(troop.point, weapon.effectRange);
				}
				else
				{
					list = GetDirect(troop.point, troop.dir, weapon.effectRange);
				}
				break;
		}
		return list;
	}

	public List<Point> GetAblityRange(Troop troop, UnitAbility ablity, bool allDir)
	{
		// Unlike weapons, type 1 here includes the centre, and types 3 and 4 both use lines of
		// range.
		List<Point> list = new List<Point>();
		switch (ablity.rangeType)
		{
			//yourself
			case 0:
				list.Add(troop.point);
				break;
			case 1:
				list = GetCircle(troop.point, ablity.range, true);
				break;
			case 2:
				list = GetCircle(troop.point, 1, false);
				break;

			case 3:
			case 4:
				if (allDir)
				{
					list = GetDirect(troop.point, ablity.range);
				}
				else
				{
					list = GetDirect(troop.point, troop.dir, ablity.range);
				}
				break;
		}
		return list;
	}

	//仅影响操作模式
	public void ShowWeaponRange(Troop troop, UnitWeapon weapon)
	{
		// Strong attackRegion tiles mark the cells the weapon will hit, and pale attackRegionShow
		// tiles mark the rest of its reach, as chosen by weapon.target.
		ClearActionRange();
		//Show on the basis of the selected color
		List<Point> areaList = GetWeaponRange(troop, weapon, true);
		switch (weapon.target)
		{
			// Target 0 ignores areaList and marks the effectRange diamond around the troop, centre
			// included.
			case 0:
				//Show extra range
				foreach (Point p in GetCircle(troop.point, weapon.effectRange, true))
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				break;
			//Only enemies within range

			case 1:
				//show area and enemy in blue
				foreach (Point p in areaList)
				{
					// Target 1 marks a cell as hittable only when it is discovered and holds a
					// non-diving enemy.
					MapTile tile = GetTile(p);
					if (tile.discover && tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain((int)Ability.Dive))
					{
						GameObject attackRegionObject;
						attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
						attackRegionObject.transform.SetParent(actionRegion, false);
						attackRegionObject.transform.localPosition = PointToPostion(p);
					}
					else
					{
						GameObject attackRegionObject;
						attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
						attackRegionObject.transform.SetParent(actionRegion, false);
						attackRegionObject.transform.localPosition = PointToPostion(p);
					}
				}
				break;
			//Show extra range around the selected point
			case 2:
				// Target 2: when selectPoint is within reach, the effectRange diamond around it is
				// drawn strong and taken out of areaList so those cells are not drawn twice. That
				// diamond may extend past the reach.
				if (areaList.Contains(selectPoint))
				{
					foreach (Point p in GetCircle(selectPoint, weapon.effectRange, true))
					{
						areaList.Remove(p);
						GameObject attackRegionObject;
						attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
						attackRegionObject.transform.SetParent(actionRegion, false);
						attackRegionObject.transform.localPosition = PointToPostion(p);
					}
				}
				foreach (Point p in areaList)
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				break;
			//Only effect enemy
			case 3:
				// Target 3: the line in the facing direction is strong and the lines in the other
				// directions are pale.
				foreach (Point p in GetWeaponRange(troop, weapon, false))
				{
					areaList.Remove(p);
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				foreach (Point p in areaList)
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				break;
		}
	}

	//仅影响操作模式
	public void ShowAblityRange(Troop troop, UnitAbility ability)
	{
		// Line ranges use only the facing direction. Target 1 marks visible enemies like weapons
		// do, target 4 marks cells holding non-enemy troops with supplyRegion, and target 0 draws
		// the effectRange diamond without the centre. Other targets only clear the overlay.
		ClearActionRange();
		//Show on the basis of the selected color
		List<Point> areaList = GetAblityRange(troop, ability, false);
		if (ability.target == 1)
		{
			//show detail area
			foreach (Point p in areaList)
			{
				MapTile tile = GetTile(p);
				if (tile.discover && tile.troop != null && tile.troop.CheckEnemy(troop) && !tile.troop.EffectListContain((int)Ability.Dive))
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegion")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				else
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/attackRegionShow")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
			}
		}

		if (ability.target == 4)
		{
			foreach (Point p in areaList)
			{
				MapTile tile = GetTile(p);
				bool isFriend = false;
				if (tile.troop != null && !tile.troop.CheckEnemy(troop))
				{
					isFriend = true;
				}
				//show detail area
				if (isFriend)
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegion")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
				else
				{
					GameObject attackRegionObject;
					attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegionShow")) as GameObject;
					attackRegionObject.transform.SetParent(actionRegion, false);
					attackRegionObject.transform.localPosition = PointToPostion(p);
				}
			}
		}
		if (ability.target == 0)
		{
			//Show extra range
			foreach (Point p in GetCircle(troop.point, ability.effectRange, false))
			{
				GameObject attackRegionObject;
				attackRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/supplyRegion")) as GameObject;
				attackRegionObject.transform.SetParent(actionRegion, false);
				attackRegionObject.transform.localPosition = PointToPostion(p);
			}
		}
	}

	public void SetFaceSelectColor(Troop troop)
	{
		// Facing buttons are indexed by direction value, and only the button for the current dir
		// gets the blue sprite.
		for (int i = 0; i < 4; i++)
		{
			if (i == (int)troop.dir)
			{
				troop.faceSelectButtons[i].image.sprite = faceSelectBlue[i];
			}
			else
			{
				troop.faceSelectButtons[i].image.sprite = faceSelectWhite[i];
			}
		}
	}

	public void ReplaceFaceSelectColor(Troop troop)
	{
		// Resets all four facing buttons to white, with no direction highlighted.
		for (int i = 0; i < 4; i++)
		{
			troop.faceSelectButtons[i].image.sprite = faceSelectWhite[i];
		}
	}

	public void AddDestroyTp(Sides side, int TpCount)
	{
		// The acting side gets the full amount and every other side gets 75%, truncated, so 10
		// gives 7. Sides without a fleet or a flagship get nothing, and AddTp repeats that check.
		int otherSideTp = (int)(TpCount * 0.75);
		switch (side)
		{
			case Sides.Player:
				if (playerFleet != null && playerFlagship)
				{
					AddTp(Sides.Player, TpCount);
				}
				if (enemyFleet != null && enemyFlagship)
				{
					AddTp(Sides.Enemy, otherSideTp);
				}
				if (playerAidFleet != null && playerAidFlagship)
				{
					AddTp(Sides.PlayerAid, otherSideTp);
				}
				if (enemyAidFleet != null && enemyAidFlagship)
				{
					AddTp(Sides.EnemyAid, otherSideTp);
				}
				break;

			case Sides.PlayerAid:
				if (playerFleet != null && playerFlagship)
				{
					AddTp(Sides.Player, otherSideTp);
				}
				if (enemyFleet != null && enemyFlagship)
				{
					AddTp(Sides.Enemy, otherSideTp);
				}
				if (playerAidFleet != null && playerAidFlagship)
				{
					AddTp(Sides.PlayerAid, TpCount);
				}
				if (enemyAidFleet != null && enemyAidFlagship)
				{
					AddTp(Sides.EnemyAid, otherSideTp);
				}
				break;

			case Sides.Enemy:
				if (playerFleet != null && playerFlagship)
				{
					AddTp(Sides.Player, otherSideTp);
				}
				if (enemyFleet != null && enemyFlagship)
				{
					AddTp(Sides.Enemy, TpCount);
				}
				if (playerAidFleet != null && playerAidFlagship)
				{
					AddTp(Sides.PlayerAid, otherSideTp);
				}
				if (enemyAidFleet != null && enemyAidFlagship)
				{
					AddTp(Sides.EnemyAid, otherSideTp);
				}
				break;

			case Sides.EnemyAid:
				if (playerFleet != null && playerFlagship)
				{
					AddTp(Sides.Player, otherSideTp);
				}
				if (enemyFleet != null && enemyFlagship)
				{
					AddTp(Sides.Enemy, otherSideTp);
				}
				if (playerAidFleet != null && playerAidFlagship)
				{
					AddTp(Sides.PlayerAid, otherSideTp);
				}
				if (enemyAidFleet != null && enemyAidFlagship)
				{
					AddTp(Sides.EnemyAid, TpCount);
				}
				break;
		}
	}

	public void AddTp(Sides side, int TpCount)
	{
		switch (side)
		{
			case Sides.Player:
				if (playerFleet != null && playerFlagship)
				{
					// The FlagshipImprove skill raises the gain by 30%, truncated, so 7 becomes 9.
					// The total is clamped into [0, max], so a negative count can lower TP but
					// never below 0.
					if (playerFleet.commander != 0 && Informations.Instance.GetCommander(playerFleet.commander).SkillsContain((int)CommanderSkill.FlagshipImprove))
					{
						TpCount = (int)(TpCount * 1.3);
					}
					playerTP = Mathf.Clamp(playerTP + TpCount, 0, playerTPMax);
				}
				break;

			case Sides.PlayerAid:
				if (playerAidFleet != null && playerAidFlagship)
				{
					if (playerAidFleet.commander != 0 && Informations.Instance.GetCommander(playerAidFleet.commander).SkillsContain((int)CommanderSkill.FlagshipImprove))
					{
						TpCount = (int)(TpCount * 1.3);
					}
					playerAidTP = Mathf.Clamp(playerAidTP + TpCount, 0, playerAidTPMax);
				}
				break;

			case Sides.Enemy:
				if (enemyFleet != null && enemyFlagship)
				{
					if (enemyFleet.commander != 0 && Informations.Instance.GetCommander(enemyFleet.commander).SkillsContain((int)CommanderSkill.FlagshipImprove))
					{
						TpCount = (int)(TpCount * 1.3);
					}
					enemyTP = Mathf.Clamp(enemyTP + TpCount, 0, enemyTPMax);
				}
				break;

			case Sides.EnemyAid:
				if (enemyAidFleet != null && enemyAidFlagship)
				{
					if (enemyAidFleet.commander != 0 && Informations.Instance.GetCommander(enemyAidFleet.commander).SkillsContain((int)CommanderSkill.FlagshipImprove))
					{
						TpCount = (int)(TpCount * 1.3);
					}
					enemyAidTP = Mathf.Clamp(enemyAidTP + TpCount, 0, enemyAidTPMax);
				}
				break;
		}

		// Each TP panel is refreshed only while it is shown.
		if (leftUpCOMCtrl.gameObject.activeSelf)
		{
			leftUpCOMCtrl.ShowTP();
		}
		if (leftUpCtrl.gameObject.activeSelf)
		{
			leftUpCtrl.ShowTP();
		}
	}

	public void TPClear(Sides side)
	{
		// Spending resets that side's TP to 0 and raises its cap by Informations.tacticsCostAdd,
		// so the cap grows with each use.
		switch (side)
		{
			case Sides.Player:
				playerTP = 0;
				playerTPMax += Informations.tacticsCostAdd;
				break;

			case Sides.PlayerAid:
				playerAidTP = 0;
				playerAidTPMax += Informations.tacticsCostAdd;
				break;

			case Sides.Enemy:
				enemyTP = 0;
				enemyTPMax += Informations.tacticsCostAdd;
				break;

			case Sides.EnemyAid:
				enemyAidTP = 0;
				enemyAidTPMax += Informations.tacticsCostAdd;
				break;
		}
		if (leftUpCOMCtrl.gameObject.activeSelf)
		{
			leftUpCOMCtrl.ShowTP();
		}
		if (leftUpCtrl.gameObject.activeSelf)
		{
			leftUpCtrl.ShowTP();
		}
	}

	public void DoBattleReport(int battleResult)
	{
		// Builds the report from the static fleets. Elsewhere in this class, result 0 counts as an
		// attacker win and 1 or 2 as a defender win, and CheckSide writes 1 when the round limit
		// runs out.
		Informations.Instance.battleReport =
		new BattleReport()
		{
			attackFleet = attackFleet,
			defenceFleet = defenceFleet,
			attackAidFleet = attackAidFleet,
			defenceAidFleet = defenceAidFleet,
			planetId = planetId,
			result = battleResult,
			noPlanetFleetType = noPlanetFleetType
		};
	}

	public void CheckAI()
	{
		// In battles with no planet, every computer side attacks.
		if (planetId == 0)
		{
			enemyAI = AIType.NormalAttack;
			enemyAidAI = AIType.NormalAttack;
			playerAidAI = AIType.NormalAttack;
			return;
		}
		Planet planet = Informations.Instance.GetPlanet(planetId);
		// A side whose fleet sits on its own planet defends. It defends actively only when its
		// troop count times 0.7 at least matches the opposing count and a 50% roll succeeds.
		// Example: 10 against 7 gives 7 >= 7, so the roll decides. Only troops already placed are
		// counted.
		if (planet.faction == enemyFactionId && enemyFleet != null && enemyFleet.point == planet.point)
		{
			if (GetFriendSide(Sides.Enemy).Count * 0.7f >= GetEnemySide(Sides.Enemy).Count && UnityEngine.Random.Range(0, 100) < 50)
			{
				enemyAI = AIType.ActiveDefence;
			}
			else
			{
				enemyAI = AIType.NormalDefence;
			}
			enemyAidAI = AIType.ActiveDefence;
			playerAidAI = AIType.NormalAttack;
		}
		else if (planet.faction == playerAidFactionId && playerAidFleet != null && playerAidFleet.point == planet.point)
		{
			if (GetFriendSide(Sides.PlayerAid).Count * 0.7f >= GetEnemySide(Sides.PlayerAid).Count && UnityEngine.Random.Range(0, 100) < 50)
			{
				playerAidAI = AIType.ActiveDefence;
			}
			else
			{
				playerAidAI = AIType.NormalDefence;
			}
			enemyAI = AIType.NormalAttack;
			enemyAidAI = AIType.NormalAttack;
		}
		else
		{
			enemyAI = AIType.NormalAttack;
			enemyAidAI = AIType.NormalAttack;
			playerAidAI = AIType.NormalAttack;
			return;
		}
	}

	public List<Troop> GetOurSide(Sides side)
	{
		// Returns the living, non-retreated troops of exactly this side, forts included.
		List<Troop> targets = new List<Troop>();
		foreach (Troop targetT in playerTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat && targetT.Side == side)
			{
				targets.Add(targetT);
			}
		}
		foreach (Troop targetT in playerAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat && targetT.Side == side)
			{
				targets.Add(targetT);
			}
		}
		foreach (Troop targetT in enemyTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat && targetT.Side == side)
			{
				targets.Add(targetT);
			}
		}
		foreach (Troop targetT in enemyAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat && targetT.Side == side)
			{
				targets.Add(targetT);
			}
		}
		foreach (Troop targetT in defenceForts)
		{
			if (!targetT.isDestory && !targetT.isRetreat && targetT.Side == side)
			{
				targets.Add(targetT);
			}
		}
		return targets;
	}

	public List<Troop> GetFriendSide(Sides side)
	{
		// Player and PlayerAid form one team, and Enemy and EnemyAid the other; the result holds
		// the living troops of the team that side belongs to.
		List<Troop> targets = new List<Troop>();
		Sides side1;
		Sides side2;
		if (side == Sides.Player || side == Sides.PlayerAid)
		{
			side1 = Sides.Player;
			side2 = Sides.PlayerAid;
		}
		else
		{
			side1 = Sides.Enemy;
			side2 = Sides.EnemyAid;
		}
		foreach (Troop targetT in playerTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in playerAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in enemyTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in enemyAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in defenceForts)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		return targets;
	}

	public List<Troop> GetEnemySide(Sides side)
	{
		// Returns the living troops of the team opposite the given side, forts included.
		List<Troop> targets = new List<Troop>();
		Sides side1;
		Sides side2;
		if (side == Sides.Player || side == Sides.PlayerAid)
		{
			side1 = Sides.Enemy;
			side2 = Sides.EnemyAid;
		}
		else
		{
			side1 = Sides.Player;
			side2 = Sides.PlayerAid;
		}
		foreach (Troop targetT in playerTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in playerAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in enemyTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in enemyAidTroops)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		foreach (Troop targetT in defenceForts)
		{
			if (!targetT.isDestory && !targetT.isRetreat)
			{
				if (targetT.Side == side1 || targetT.Side == side2)
				{
					targets.Add(targetT);
				}
			}
		}
		return targets;
	}

	public void ShowGrid()
	{
		// Shows or hides the grid according to the global isGridView setting.
		mapGrid.enabled = Informations.Instance.isGridView;
	}

	public string BattleName()
	{
		// Builds the battle's name from a per-location battle counter. The suffix text depends
		// only on the last digit (1, 2, 3 or other), so 12 gets the same suffix as 2.
		string name = "";
		int multiWar;
		if (planetId == 0)
		{
			// The counters are indexed by id - 1, so systemId and planetId start at 1. A battle
			// with no planet is named after the system, looked up through GetPlanet(systemId).
			multiWar = Informations.Instance.spaceWarCount[systemId - 1];
			name += multiWar.ToString();
			if (multiWar % 10 == 1)
			{
				name += LanguageCollect.Instance.GetMenuName(2311);
			}
			else if (multiWar % 10 == 2)
			{
				name += LanguageCollect.Instance.GetMenuName(2312);
			}
			else if (multiWar % 10 == 3)
			{
				name += LanguageCollect.Instance.GetMenuName(2313);
			}
			else
			{
				name += LanguageCollect.Instance.GetMenuName(2314);
			}
			//名为：
			return LanguageCollect.Instance.GetMenuName(2316,
				name, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(systemId).name));
		}

		// Planet battles use the planet's own counter and name with format text 2315.
		multiWar = Informations.Instance.planetWarCount[planetId - 1];
		name += multiWar.ToString();
		if (multiWar % 10 == 1)
		{
			name += LanguageCollect.Instance.GetMenuName(2311);
		}
		else if (multiWar % 10 == 2)
		{
			name += LanguageCollect.Instance.GetMenuName(2312);
		}
		else if (multiWar % 10 == 3)
		{
			name += LanguageCollect.Instance.GetMenuName(2313);
		}
		else
		{
			name += LanguageCollect.Instance.GetMenuName(2314);
		}
		//planet Name
		return LanguageCollect.Instance.GetMenuName(2315, name,
			LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(planetId).name));
	}

	private void SetSideTurn()
	{
		// SetArrive must run first, because CheckSide reads the arrival counts as soon as the
		// order exists.
		SetArrive();
		sideTurn = new List<Sides>();

		Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
		if (playerAttack)
		{//分开设置顺序
			// If the player owns the main attacker, the order is Player, Enemy, then PlayerAid and
			// EnemyAid when present. If the player owns the attacking aid, the order is PlayerAid
			// (the main attacker), Enemy, Player, then EnemyAid when present.
			if (attackFleet.faction == Controller.playFaction)
			{
				sideTurn.Add(Sides.Player);
				sideTurn.Add(Sides.Enemy);
				if (attackAidFleet != null)
				{
					sideTurn.Add(Sides.PlayerAid);
				}
				if (defenceAidFleet != null)
				{
					sideTurn.Add(Sides.EnemyAid);
				}
			}
			else//PlayerAid
			{
				sideTurn.Add(Sides.PlayerAid);
				sideTurn.Add(Sides.Enemy);
				sideTurn.Add(Sides.Player);
				if (defenceAidFleet != null)
				{
					sideTurn.Add(Sides.EnemyAid);
				}
			}
		}
		else
		{
			// When defending, the Enemy side (the attacker) always acts first. If the player owns
			// the defending fleet or noPlanetFleetType is 2, the order continues Player, then
			// EnemyAid and PlayerAid when present. Otherwise it continues PlayerAid, EnemyAid when
			// present, then Player. In the condition, && binds tighter than ||.
			sideTurn.Add(Sides.Enemy);
			if (defenceFleet != null && defenceFleet.faction == Controller.playFaction || noPlanetFleetType == 2)
			{
				sideTurn.Add(Sides.Player);
				if (attackAidFleet != null)
				{
					sideTurn.Add(Sides.EnemyAid);
				}
				if (defenceAidFleet != null)
				{
					sideTurn.Add(Sides.PlayerAid);
				}
			}
			else
			{
				sideTurn.Add(Sides.PlayerAid);
				if (attackAidFleet != null)
				{
					sideTurn.Add(Sides.EnemyAid);
				}
				sideTurn.Add(Sides.Player);
			}
		}
	}

	public IEnumerator CheckSide()
	{
		// Passing the round limit ends the battle with result 1.
		if (turnCount > Informations.battleTurnLimit)
		{
			DoBattleReport(1);
			ChangeState<BattleEndingState>();
		}
		else
		{
			currentSide++;
			// Wrapping past the last side starts a new round, and arrival countdowns tick only
			// while the new round number is below 5.
			if (currentSide == sideTurn.Count)
			{
				turnCount++;
				if (turnCount < 5)
				{
					CheckArrive();
				}
				currentSide = 0;
			}
			// A player-controlled side that has not arrived is skipped by recursing to the next
			// side. PlayerAid counts as player-controlled only when its fleet belongs to the
			// player's faction. Every other side goes to BattleOtherTurnBeginState.
			if (sideTurn[currentSide] == Sides.Player)
			{
				if (playerArrive == 0)
				{
					ChangeState<BattlePlayerTurnBeginState>();
				}
				else
				{
					yield return StartCoroutine(CheckSide());
				}
			}
			else if (sideTurn[currentSide] == Sides.PlayerAid && playerAidFleet != null && playerAidFleet.faction == Controller.playFaction)
			{
				if (playerAidArrive == 0)
				{
					ChangeState<BattlePlayerTurnBeginState>();
				}
				else
				{
					yield return StartCoroutine(CheckSide());
				}
			}
			else
			{
				ChangeState<BattleOtherTurnBeginState>();
			}
		}
	}

	private void SetArrive()
	{
		// A fleet at the battle point is present at once (0). An aid fleet needs its distance to
		// the defender minus one rounds, so one 3 away arrives after 2. -1 marks a fleet that is
		// absent.
		Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
		Point defencePoint = new Point(-1, -1);
		// The defender point falls back to the planet when there is no defending fleet, and stays
		// (-1, -1) if neither exists.
		if (defenceFleet != null)
		{
			defencePoint = defenceFleet.point;
		}
		else if (planetId > 0)
		{
			defencePoint = Informations.Instance.GetPlanet(planetId).point;
		}
		if (playerAttack)
		{
			if (attackFleet.faction == Controller.playFaction)
			{
				playerArrive = 0;
				if (defenceFleet != null)
				{
					enemyArrive = 0;
				}
				else
				{
					enemyArrive = -1;
				}
				if (attackAidFleet != null)
				{
					playerAidArrive = defencePoint.Distance(attackAidFleet.point) - 1;
				}
				else
				{
					playerAidArrive = -1;
				}
				if (defenceAidFleet != null)
				{
					enemyAidArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
				}
				else
				{
					enemyAidArrive = -1;
				}
			}
			else
			{
				playerAidArrive = 0;
				if (defenceFleet != null)
				{
					enemyArrive = 0;
				}
				else
				{
					enemyArrive = -1;
				}
				if (attackAidFleet != null)
				{
					playerArrive = defencePoint.Distance(attackAidFleet.point) - 1;
				}
				else
				{
					playerAidArrive = -1;
				}
				if (defenceAidFleet != null)
				{
					enemyAidArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
				}
				else
				{
					enemyAidArrive = -1;
				}
			}
		}
		else
		{
			enemyArrive = 0;
			playerArrive = 0;

			if (attackAidFleet != null)
			{
				enemyAidArrive = defencePoint.Distance(attackAidFleet.point) - 1;
			}
			else
			{
				enemyAidArrive = -1;
			}
			if (defenceFleet != null)
			{
				if (defenceFleet.faction == Controller.playFaction)
				{
					if (defenceAidFleet != null)
					{
						playerAidArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
					}
					else
					{
						playerAidArrive = -1;
					}
				}
				else//playerAidFleet == Controller.playerFactionId
				{
					playerAidArrive = 0;
					if (defenceAidFleet != null)
					{
						playerArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
					}
				}
			}
			else if (noPlanetFleetType == 2)
			{
				playerArrive = 0;
				if (defenceAidFleet != null)
				{
					playerAidArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
				}
				else
				{
					playerAidArrive = -1;
				}
			}
			else//no defence troop
			{
				playerAidArrive = 0;
				if (defenceAidFleet != null)
				{
					playerArrive = defencePoint.Distance(defenceAidFleet.point) - 1;
				}
			}
		}

		// A present fleet starts out needing placement. Player slots also require a fleet, while
		// the enemy slots check only the count.
		if (playerArrive == 0 && playerFleet != null)
		{
			playerNeedArrange = true;
		}
		else
		{
			playerNeedArrange = false;
		}
		if (playerAidArrive == 0 && playerAidFleet != null)
		{
			playerAidNeedArrange = true;
		}
		else
		{
			playerAidNeedArrange = false;
		}
		if (enemyArrive == 0)
		{
			enemyNeedArrange = true;
		}
		else
		{
			enemyNeedArrange = false;
		}
		if (enemyAidArrive == 0)
		{
			enemyAidNeedArrange = true;
		}
		else
		{
			enemyAidNeedArrange = false;
		}
	}

	private void CheckArrive()
	{
		// Counts each positive arrival down by one, and a side reaching 0 is flagged for
		// FleetEnter to place.
		if (playerArrive > 0)
		{
			playerArrive--;
			if (playerArrive == 0 && !playerNeedArrange)
			{
				playerNeedArrange = true;
			}
		}
		if (playerAidArrive > 0)
		{
			playerAidArrive--;
			if (playerAidArrive == 0 && !playerAidNeedArrange)
			{
				playerAidNeedArrange = true;
			}
		}
		if (enemyArrive > 0)
		{
			enemyArrive--;
			if (enemyArrive == 0 && !enemyNeedArrange)
			{
				enemyNeedArrange = true;
			}
		}
		if (enemyAidArrive > 0)
		{
			enemyAidArrive--;
			if (enemyAidArrive == 0 && !enemyAidNeedArrange)
			{
				enemyAidNeedArrange = true;
			}
		}
	}

	//=======================FlagShipMually=========================
	public void ShowLeadEffect(Troop troop)
	{
		// Lead overlays are placed under moveRegion, so ClearMoveRange removes them together with
		// movement overlays.
		if (troop.unit.flagShip)
		{
			List<Point> areaList = GetLeadEffect(troop);
			if (areaList.Count > 0)
			{
				foreach (Point p in areaList)
				{
					GameObject moveRegionObject;
					moveRegionObject = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/leadEffect")) as GameObject;
					moveRegionObject.transform.SetParent(moveRegion, false);
					moveRegionObject.transform.localPosition = PointToPostion(p);
				}
			}
		}
	}

	public List<Point> GetLeadEffect(Troop troop)
	{
		// Returns the LeadRange diamond around a living flagship, centre included, or an empty
		// list otherwise.
		List<Point> list = new List<Point>();
		if (!troop.isDestory && !troop.isRetreat)
		{
			if (troop.unit.flagShip)
			{
				list = GetCircle(troop.point, troop.unit.LeadRange, true);
			}
		}
		return list;
	}

	//Check In Range
	public bool InLeadRange(Troop target)
	{
		// Only the first flagship in the target side's own list is checked; the loop stops there
		// whether that flagship is gone, covers the target or not. A side without a fleet never
		// counts as in range.
		if (target.isDestory || target.isRetreat)
		{
			return false;
		}
		switch (target.Side)
		{
			case Sides.Player:
				if (playerFleet != null)
				{
					foreach (Troop t in playerTroops)    //check by own side
					{
						if (t.unit.flagShip)
						{
							if (t.isDestory || t.isRetreat)
							{
								break;
							}
							else if (GetLeadEffect(t).Contains(target.point))
							{
								return true;
							}
							else
							{
								break;
							}
						}
					}
				}
				break;

			case Sides.PlayerAid:
				if (playerAidFleet != null)
				{
					foreach (Troop t in playerAidTroops)    //check by own side
					{
						if (t.unit.flagShip)
						{
							if (t.isDestory || t.isRetreat)
							{
								break;
							}
							else if (GetLeadEffect(t).Contains(target.point))
							{
								return true;
							}
							else
							{
								break;
							}
						}
					}
				}
				break;

			case Sides.Enemy:
				if (enemyFleet != null)
				{
					foreach (Troop t in enemyTroops)    //check by own side
					{
						if (t.unit.flagShip)
						{
							if (t.isDestory || t.isRetreat)
							{
								break;
							}
							else if (GetLeadEffect(t).Contains(target.point))
							{
								return true;
							}
							else
							{
								break;
							}
						}
					}
				}
				break;

			case Sides.EnemyAid:
				if (enemyAidFleet != null)
				{
					foreach (Troop t in enemyAidTroops)    //check by own side
					{
						if (t.unit.flagShip)
						{
							if (t.isDestory || t.isRetreat)
							{
								break;
							}
							else if (GetLeadEffect(t).Contains(target.point))
							{
								return true;
							}
							else
							{
								break;
							}
						}
					}
				}
				break;
		}
		return false;
	}

	public IEnumerator FlagShipFallSpeak(Sides side)
	{
		// The fleet for side must exist, because its commander is read without a null check.
		int commanderId = 0;
		switch (side)
		{
			case Sides.Player:
				commanderId = playerFleet.commander;
				break;

			case Sides.PlayerAid:
				commanderId = playerAidFleet.commander;
				break;

			case Sides.Enemy:
				commanderId = enemyFleet.commander;
				break;

			case Sides.EnemyAid:
				commanderId = enemyAidFleet.commander;
				break;
		}
		string word = LanguageCollect.Instance.GetMenuName(2385);
		int flagShipType = Informations.Instance.GetCommander(commanderId).flagShip;
		if (flagShipType > 0 && Informations.Instance.GetUnitTypeData(flagShipType).type == (int)UnitType.Space)
		{
			word = LanguageCollect.Instance.GetMenuName(4733);
		}
		yield return StartCoroutine(dialogueCtrl.TalkShort(commanderId, word));
	}

	public IEnumerator FlagShipFall(Sides side)
	{
		// Losing the flagship zeroes that side's TP and clears its flagship flag, so AddTp grants
		// it nothing for the rest of the battle. Living troops of that side are collected before
		// the announcement.
		int commanderId = 0;
		List<Troop> leftList = new List<Troop>();
		switch (side)
		{
			case Sides.Player:
				playerTP = 0;
				playerFlagship = false;
				commanderId = playerFleet.commander;

				foreach (Troop t in this.playerTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.Side == side)
						{
							leftList.Add(t);
						}
					}
				}
				break;

			case Sides.PlayerAid:
				playerAidTP = 0;
				playerAidFlagship = false;
				commanderId = playerAidFleet.commander;

				foreach (Troop t in playerAidTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.Side == side)
						{
							leftList.Add(t);
						}
					}
				}
				break;

			case Sides.Enemy:
				enemyTP = 0;
				enemyFlagship = false;
				commanderId = enemyFleet.commander;
				foreach (Troop t in enemyTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.Side == side)
						{
							leftList.Add(t);
						}
					}
				}
				break;

			case Sides.EnemyAid:
				enemyAidTP = 0;
				enemyAidFlagship = false;
				commanderId = enemyAidFleet.commander;

				foreach (Troop t in enemyAidTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.Side == side)
						{
							leftList.Add(t);
						}
					}
				}
				break;
		}
		// The announcement names the commander; Space-type flagships use text 4734 instead of
		// 2386.
		string word = LanguageCollect.Instance.GetMenuName(2386, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commanderId).name));
		int flagShipType = Informations.Instance.GetCommander(commanderId).flagShip;
		if (flagShipType > 0 && Informations.Instance.GetUnitTypeData(flagShipType).type == (int)UnitType.Space)
		{
			word = LanguageCollect.Instance.GetMenuName(4734, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commanderId).name));
		}
		yield return StartCoroutine(dialogueCtrl.EventShort(word));
		if (leftUpCOMCtrl.gameObject.activeSelf)
		{
			leftUpCOMCtrl.ShowTP();
		}
		if (leftUpCtrl.gameObject.activeSelf)
		{
			leftUpCtrl.ShowTP();
		}

		for (int i = leftList.Count - 1; i >= 0; i--)
		{
			// Each remaining troop loses Informations.flagFallMorale, clamped at 0. Only units of
			// faction 15 whose faction has policy 0 learned at level 2 are spared.
			int oldMorale = leftList[i].currentMorale;
			if (leftList[i].unit.Faction != 15 || Informations.Instance.GetFaction(leftList[i].unit.Faction).policyStatus[0].learned != 2)
			{
				leftList[i].currentMorale -= Informations.flagFallMorale;
			}
			if (leftList[i].currentMorale <= 0)
			{
				leftList[i].currentMorale = 0;
			}
			// The morale animation plays only on discovered tiles, and never for a diving enemy,
			// which keeps hidden units unrevealed.
			if (GetTile(leftList[i].point).discover)
			{
				if ((leftList[i].Side == Sides.Enemy || leftList[i].Side == Sides.EnemyAid) && leftList[i].EffectListContain((int)Ability.Dive))
				{
				}
				else
				{
					SetCam(leftList[i].point);
					yield return StartCoroutine(leftList[i].MoraleAnim(oldMorale, leftList[i].currentMorale, 2387));
				}
			}

			// At 0 morale an Indomitable unit shows text 508 and stays on the map; any other unit
			// vanishes.
			if (leftList[i].currentMorale <= 0)
			{
				if (leftList[i].unit.AblityIds.Contains((int)UnitAblity.Indomitable))
				{
					yield return StartCoroutine(leftList[i].TextAnim(508));
				}
				else
				{
					yield return StartCoroutine(leftList[i].DisapearShow());
				}
			}
		}
	}

	public IEnumerator FleetEnter()
	{
		// Places every fleet flagged for arrival whose side is acting, or every flagged fleet in
		// round 1. A flagged fleet whose turn has not come keeps its flag for a later call.
		yield return new WaitForSeconds(1.5f);
		//For human
		if (playerNeedArrange)
		{
			// Units take random distinct cells from a copy of the spawn list, which needs at least
			// as many cells as the fleet has units. If a cell is occupied, SettleUnit moves the
			// unit to a nearby free one. Player sides centre on each unit and pause 0.5 seconds
			// per unit.
			if (sideTurn[currentSide] == Sides.Player || turnCount == 1)
			{
				List<Point> settlePos = new List<Point>(playerPos.ToArray());
				for (int i = 0; i < playerFleet.units.Count; i++)
				{
					Unit u = playerFleet.units[i];
					Point p = settlePos[UnityEngine.Random.Range(0, settlePos.Count)];
					settlePos.Remove(p);
					SettleUnit(u, p, playerDir, Sides.Player, true);
					CheckFog();
					yield return new WaitForSeconds(0.5f);
				}
				Commander commander = Informations.Instance.GetCommander(playerFleet.commander);
				string word = LanguageCollect.Instance.GetMenuName(2355, LanguageCollect.Instance.GetMenuName(commander.name));

				// Round 1 uses greeting 2355, and later arrivals use 2524. A Loanshark commander
				// then reveals the whole map.
				if (turnCount > 1)
				{
					word = LanguageCollect.Instance.GetMenuName(2524, LanguageCollect.Instance.GetMenuName(commander.name));
				}
				yield return StartCoroutine(dialogueCtrl.TalkShort(playerFleet.commander, word));
				if (commander.talent == (int)CommanderTalent.Loanshark)
				{
					yield return StartCoroutine(dialogueCtrl.TalkShort(playerFleet.commander, LanguageCollect.Instance.GetMenuName(2891)));
					ClearFog();
				}
				// The flagship flag goes up only after placement and dialogue, so TP gains start
				// from here.
				playerFlagship = true;
			}
		}
		if (enemyNeedArrange)
		{
			// Enemy units appear without a per-unit pause, and the camera follows only those
			// landing on discovered tiles.
			if (sideTurn[currentSide] == Sides.Enemy || turnCount == 1)
			{
				List<Point> settlePos = new List<Point>(enemyPos.ToArray());

				for (int i = 0; i < enemyFleet.units.Count; i++)
				{
					Unit u = enemyFleet.units[i];
					Point p = settlePos[UnityEngine.Random.Range(0, settlePos.Count)];
					settlePos.Remove(p);
					SettleUnit(u, p, enemyDir, Sides.Enemy, GetTile(p).discover);
					CheckFog();
				}
				yield return new WaitForSeconds(0.5f);
				enemyFlagship = true;
			}
		}

		if (playerAidNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.PlayerAid || turnCount == 1)
			{
				List<Point> settlePos = new List<Point>(playerAidPos.ToArray());
				for (int i = 0; i < playerAidFleet.units.Count; i++)
				{
					Unit u = playerAidFleet.units[i];
					Point p = settlePos[UnityEngine.Random.Range(0, settlePos.Count)];
					settlePos.Remove(p);
					SettleUnit(u, p, playerAidDir, Sides.PlayerAid, true);
					CheckFog();
					yield return new WaitForSeconds(0.5f);
				}
				Commander commander = Informations.Instance.GetCommander(playerAidFleet.commander);
				string word = LanguageCollect.Instance.GetMenuName(2355, LanguageCollect.Instance.GetMenuName(commander.name));
				if (turnCount > 1)
				{
					word = LanguageCollect.Instance.GetMenuName(2524, LanguageCollect.Instance.GetMenuName(commander.name));
				}
				yield return StartCoroutine(dialogueCtrl.TalkShort(playerAidFleet.commander, word));
				if (commander.talent == (int)CommanderTalent.Loanshark)
				{
					yield return StartCoroutine(dialogueCtrl.TalkShort(playerAidFleet.commander, LanguageCollect.Instance.GetMenuName(2891)));
					ClearFog();
				}
				playerAidFlagship = true;
			}
		}
		if (enemyAidNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.EnemyAid || turnCount == 1)
			{
				List<Point> settlePos = new List<Point>(enemyAidPos.ToArray());

				for (int i = 0; i < enemyAidFleet.units.Count; i++)
				{
					Unit u = enemyAidFleet.units[i];
					Point p = settlePos[UnityEngine.Random.Range(0, settlePos.Count)];
					settlePos.Remove(p);
					SettleUnit(u, p, enemyAidDir, Sides.EnemyAid, GetTile(p).discover);
					CheckFog();
				}

				yield return new WaitForSeconds(0.5f);
				enemyAidFlagship = true;
			}
		}

		// Flags are cleared in a second pass after all placements, so the one-off event for
		// faction 4 with policy 13 at level 2 reaches opposing troops placed in this same call.
		// southHero limits it to once per battle.
		if (playerNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.Player || turnCount == 1)
			{
				playerNeedArrange = false;
				if (playerFleet.faction == 4 && Informations.Instance.GetFaction(4).policyStatus[13].learned == 2 && southHero == false)
				{
					southHero = true;
					yield return StartCoroutine(CheckSouthskyEvent(Sides.Player));
				}
			}
		}
		if (enemyNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.Enemy || turnCount == 1)
			{
				enemyNeedArrange = false;
				if (enemyFleet.faction == 4 && Informations.Instance.GetFaction(4).policyStatus[13].learned == 2 && southHero == false)
				{
					southHero = true;
					yield return StartCoroutine(CheckSouthskyEvent(Sides.Enemy));
				}
			}
		}
		if (playerAidNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.PlayerAid || turnCount == 1)
			{
				playerAidNeedArrange = false;
				if (playerAidFleet.faction == 4 && Informations.Instance.GetFaction(4).policyStatus[13].learned == 2 && southHero == false)
				{
					southHero = true;
					yield return StartCoroutine(CheckSouthskyEvent(Sides.PlayerAid));
				}
			}
		}
		if (enemyAidNeedArrange)
		{
			if (sideTurn[currentSide] == Sides.EnemyAid || turnCount == 1)
			{
				enemyAidNeedArrange = false;
				if (enemyAidFleet.faction == 4 && Informations.Instance.GetFaction(4).policyStatus[13].learned == 2 && southHero == false)
				{
					southHero = true;
					yield return StartCoroutine(CheckSouthskyEvent(Sides.EnemyAid));
				}
			}
		}
	}

	/// <summary>
	/// Ensures CheckSouthskyEvent runs at most once per battle; Start resets it.
	/// </summary>
	bool southHero = false;

	private IEnumerator CheckSouthskyEvent(Sides side)
	{
		// Each living troop of the opposing team loses 30 morale, with the same faction 15
		// exemption as FlagShipFall, and morale is not clamped here. A troop at 0 or below either
		// shows text 508 if it is Indomitable or vanishes.
		if (Informations.Instance.GetFaction(4).policyStatus[13].learned == 2)
		{
			int commanderId = 0;
			switch (side)
			{
				case Sides.Player:
					commanderId = playerFleet.commander;
					break;

				case Sides.PlayerAid:
					commanderId = playerAidFleet.commander;
					break;

				case Sides.Enemy:
					commanderId = enemyFleet.commander;
					break;

				case Sides.EnemyAid:
					commanderId = enemyAidFleet.commander;
					break;
			}
			if (side == Sides.Player || side == Sides.PlayerAid)
			{
				yield return StartCoroutine(dialogueCtrl.TalkShort(commanderId, LanguageCollect.Instance.GetMenuName(2579), null, false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2580)));
				foreach (Troop t in enemyTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.unit.Faction != 15 || Informations.Instance.GetFaction(t.unit.Faction).policyStatus[0].learned != 2)
						{
							t.currentMorale -= 30;
						}
						if (t.currentMorale <= 0)
						{
							if (t.unit.AblityIds.Contains((int)UnitAblity.Indomitable) && GetTile(t.point).discover)
							{
								yield return StartCoroutine(t.TextAnim(508));
							}
							else
							{
								yield return StartCoroutine(t.DisapearShow());
							}
						}
					}
				}
				foreach (Troop t in enemyAidTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.unit.Faction != 15 || Informations.Instance.GetFaction(t.unit.Faction).policyStatus[0].learned != 2)
						{
							t.currentMorale -= 30;
						}
						if (t.currentMorale <= 0)
						{
							if (t.unit.AblityIds.Contains((int)UnitAblity.Indomitable) && GetTile(t.point).discover)
							{
								yield return StartCoroutine(t.TextAnim(508));
							}
							else
							{
								yield return StartCoroutine(t.DisapearShow());
							}
						}
					}
				}
			}
			else if (side == Sides.Enemy || side == Sides.EnemyAid)
			{
				yield return StartCoroutine(dialogueCtrl.TalkShort(commanderId, LanguageCollect.Instance.GetMenuName(2579), null, false));
				yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(2580)));
				foreach (Troop t in playerTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.unit.Faction != 15 || Informations.Instance.GetFaction(t.unit.Faction).policyStatus[0].learned != 2)
						{
							t.currentMorale -= 30;
						}
						if (t.currentMorale <= 0)
						{
							if (t.unit.AblityIds.Contains((int)UnitAblity.Indomitable))
							{
								yield return StartCoroutine(t.TextAnim(508));
							}
							else
							{
								yield return StartCoroutine(t.DisapearShow());
							}
						}
					}
				}
				foreach (Troop t in playerAidTroops)
				{
					if (!t.isDestory && !t.isRetreat)
					{
						if (t.unit.Faction != 15 || Informations.Instance.GetFaction(t.unit.Faction).policyStatus[0].learned != 2)
						{
							t.currentMorale -= 30;
						}
						if (t.currentMorale <= 0)
						{
							if (t.unit.AblityIds.Contains((int)UnitAblity.Indomitable) && GetTile(t.point).discover)
							{
								yield return StartCoroutine(t.TextAnim(508));
							}
							else
							{
								yield return StartCoroutine(t.DisapearShow());
							}
						}
					}
				}
			}
		}
	}

	//===========================END=======================

	///如果有一方撤离，就取消掉该方的援军信息。在战斗报告中取消掉和战斗事件中的该信息。在BattleEnding中使用。
	///用于last drop处理时，不会进行额外的事件处理
	//处理当AidFleet撤离时的臂力
	public void EndCheckAidFleet()
	{
		// Call this after DoBattleReport. Any aid fleet still counting down, or arrived but not
		// yet placed, is removed from the report, so it counts as not having fought. Each branch
		// checks the role slot that LoadMap gave that fleet.
		if (playerAttack)
		{
			if (attackFleet.faction == Controller.playFaction)
			{
				if (attackAidFleet != null)
				{
					if (playerAidArrive > 0 || playerAidNeedArrange)
					{
						Informations.Instance.battleReport.attackAidFleet = null;
					}
				}
				if (defenceAidFleet != null)
				{
					if (enemyAidArrive > 0 || enemyAidNeedArrange)
					{
						Informations.Instance.battleReport.defenceAidFleet = null;
					}
				}
			}
			else
			{
				if (attackAidFleet != null)
				{
					if (playerArrive > 0 || playerNeedArrange)
					{
						Informations.Instance.battleReport.attackAidFleet = null;
					}
				}
				if (defenceAidFleet != null)
				{
					if (enemyAidArrive > 0 || enemyAidNeedArrange)
					{
						Informations.Instance.battleReport.defenceAidFleet = null;
					}

				}
			}
		}
		else
		{
			if (attackAidFleet != null)
			{
				if (enemyAidArrive > 0 || enemyAidNeedArrange)
				{
					Informations.Instance.battleReport.attackAidFleet = null;
				}
			}
			if (defenceFleet != null)
			{
				if (defenceFleet.faction == Controller.playFaction)
				{
					if (defenceAidFleet != null)
					{
						if (playerAidArrive > 0 || playerAidNeedArrange)
						{
							Informations.Instance.battleReport.defenceAidFleet = null;
						}
					}
				}
				else//playerAidFleet == Controller.playFaction
				{
					if (defenceAidFleet != null)
					{
						if (playerArrive > 0 || playerNeedArrange)
						{
							Informations.Instance.battleReport.defenceAidFleet = null;
						}
					}
				}
			}
			else
			{
				if (defenceAidFleet != null)
				{
					if (defenceAidFleet.faction == Controller.playFaction)
					{
						if (playerArrive > 0 || playerNeedArrange)
						{
							Informations.Instance.battleReport.defenceAidFleet = null;
						}
					}
					else
					{
						if (playerAidArrive > 0 || playerAidNeedArrange)
						{
							Informations.Instance.battleReport.defenceAidFleet = null;
						}
					}
				}
			}
		}
	}

	//===========================END=======================

	public void CheckFlagshipCollection()
	{
		//胜负判断
		bool win = false;
		// Result 0 is a win for the attacker, and 1 or 2 a win for the defender; this converts it
		// into whether the player won.
		if (playerAttack)
		{
			switch (Informations.Instance.battleReport.result)
			{
				case 0:
					win = true;
					break;

				case 1:
				case 2:
					win = false;
					break;
			}
		}
		else
		{
			switch (Informations.Instance.battleReport.result)
			{
				case 0:
					win = false;
					break;

				case 1:
				case 2:
					win = true;
					break;
			}
		}
		// On a win, each defeated fleet whose commander id is 1 to 99 and has a flagship type adds
		// that type to the collection as a 0-based index, so type 5 records 4.
		if (win)
		{
			if (playerAttack)
			{
				if (defenceFleet != null && defenceFleet.commander > 0 && defenceFleet.commander < 100)
				{
					int type = Informations.Instance.GetCommander(defenceFleet.commander).flagShip;
					if (type > 0)
					{
						RecordController.GainUnitCollection(type - 1);//0base
					}
				}
				if (defenceAidFleet != null && defenceAidFleet.commander > 0 && defenceAidFleet.commander < 100)
				{
					int type = Informations.Instance.GetCommander(defenceAidFleet.commander).flagShip;
					if (type > 0)
					{
						RecordController.GainUnitCollection(type - 1);//0base
					}
				}
			}
			else
			{
				if (attackFleet != null && attackFleet.commander > 0 && attackFleet.commander < 100)
				{
					int type = Informations.Instance.GetCommander(attackFleet.commander).flagShip;
					if (type > 0)
					{
						RecordController.GainUnitCollection(type - 1);//0base
					}
				}
				if (attackAidFleet != null && attackAidFleet.commander > 0 && attackAidFleet.commander < 100)
				{
					int type = Informations.Instance.GetCommander(attackAidFleet.commander).flagShip;
					if (type > 0)
					{
						RecordController.GainUnitCollection(type - 1);//0base
					}
				}
			}
		}
	}

	public void PlayBackgroundMusic()
	{
		// currentSide must be a valid index into sideTurn. The music follows the acting side's
		// faction, or the planet owner's when that side has no fleet, and factionSide values
		// outside 1 to 7 leave the current track playing.
		int faction = 1;
		switch (sideTurn[currentSide])
		{
			case Sides.Player:
				if (playerFleet != null)
				{
					faction = playerFleet.faction;
				}
				else
				{
					faction = Informations.Instance.GetPlanet(planetId).faction;
				}
				break;

			case Sides.PlayerAid:
				if (playerAidFleet != null)
				{
					faction = playerAidFleet.faction;
				}
				else
				{
					faction = Informations.Instance.GetPlanet(planetId).faction;
				}
				break;

			case Sides.Enemy:
				if (enemyFleet != null)
				{
					faction = enemyFleet.faction;
				}
				else
				{
					faction = Informations.Instance.GetPlanet(planetId).faction;
				}
				break;

			case Sides.EnemyAid:
				if (enemyAidFleet != null)
				{
					faction = enemyAidFleet.faction;
				}
				else
				{
					faction = Informations.Instance.GetPlanet(planetId).faction;
				}
				break;
		}
		switch (Informations.Instance.GetFaction(faction).factionSide)
		{
			case 1:
				SoundController.Instance.PlayBackgroundMusic("Music/11FactionSide1Battle");
				break;

			case 2:
				SoundController.Instance.PlayBackgroundMusic("Music/12FactionSide2Battle");
				break;

			case 3:
				SoundController.Instance.PlayBackgroundMusic("Music/13FactionSide3Battle");
				break;

			case 4:
				SoundController.Instance.PlayBackgroundMusic("Music/14FactionSide4Battle");
				break;

			case 5:
				SoundController.Instance.PlayBackgroundMusic("Music/15FactionSide5Battle");
				break;

			case 6:
				SoundController.Instance.PlayBackgroundMusic("Music/16FactionSide6Battle");
				break;

			case 7:
				SoundController.Instance.PlayBackgroundMusic("Music/17FactionSide7Battle");
				break;
		}
	}

	//==============地图Map============
	[HideInInspector] public static int planetId = 0;

	/// <summary>
	/// Battle parameters set from code before the scene loads. Statics are not serialized by Unity
	/// and keep their values across scene loads. planetId 0 means a battle away from any planet,
	/// attackFleet must be set, and noPlanetFleetType 2 or 3 changes how roles, turn order and
	/// arrival are assigned.
	/// </summary>
	[HideInInspector] public static Fleet attackFleet = null;
	[HideInInspector] public static Fleet defenceFleet = null;
	[HideInInspector] public static Fleet attackAidFleet = null;
	[HideInInspector] public static Fleet defenceAidFleet = null;
	[HideInInspector] public static int systemId = 1;
	[HideInInspector] public static int noPlanetFleetType = 0;
}
