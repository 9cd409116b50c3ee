/*
 * Runs the strategy map: it keeps a 120 by 60 grid of StrategyPoint cells, builds planet, lane,
 * fleet and fog objects from the Informations data, and drives the orthographic main camera. Start
 * builds the grid, sets the hover tips and enters StrategyInitState. From then on Update calls
 * MoveCamera every frame; it reads the mouse wheel, the keys and the cursor position given to
 * SetMousePosition, clamps the camera to bounds set by the zoom, and moves the two parallax
 * layers. PointtoPos and PostoPoint convert between cells and local positions at 0.5 units per
 * cell, and every object placed on the map goes through PointtoPos. CreateFog must run before
 * ShowFog, which CreateFleets calls at its end. ShowMoveGrid and CreateSelectGrid redraw the
 * overlays around selectPoint, colouring tags by each faction's relation to the player's faction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 軌道戦略の状態を管理するコントローラー
/// </summary>
public partial class StrategyController : StateMachine
{
    /// <summary>
    /// カメラ動作可否
    /// </summary>
    public bool isCamControll;
    /// <summary>
    /// マップの背景
    /// </summary>
    public Transform mapBack;
    /// <summary>
    /// マップの星
    /// </summary>
    public Transform mapStars;
    /// <summary>
    /// 星系リスト
    /// </summary>
    public Transform planetList;
    /// <summary>
    /// 艦隊リスト
    /// </summary>
    public Transform fleetList;

    /// <summary>
    /// 戦略ポイントリスト
    /// </summary>
    StrategyPoint[,] strategyPoints;

    /// <summary>
    /// 選択中のポイント
    /// </summary>
    public Point selectPoint;

    /// <summary>
    /// 言語リソース
    /// </summary>
    public StrategyUILanguage UILanguage;

    /// <summary>
    /// 上のUIのトランスフォーム
    /// </summary>
    public RectTransform strategyUpUI;
    /// <summary>
    /// 上のUIのコントローラー
    /// </summary>
    public StrategyUpController upUICtrl;
    /// <summary>
    /// 下のUIのトランスフォーム
    /// </summary>
    public RectTransform strategyDownUI;
    /// <summary>
    /// 下のUIのコントローラー
    /// </summary>
    public StrategyDownController downUICtrl;

    /// <summary>
    /// 星系占領完了UI
    /// </summary>
    public RectTransform strategyClearUI;
    /// <summary>
    /// 星系占領完了UI確認ボタン
    /// </summary>
    public Button clearCloseButton;

    /// <summary>
    /// フェードインオブジェクト
    /// </summary>
    public GameObject fadeIn;
    /// <summary>
    /// 会話コントローラー
    /// </summary>
    public DialogueController dialogueCtrl;
    /// <summary>
    /// アウトフェードコントローラー
    /// </summary>
    public FadeOut fadeOut;

    /// <summary>
    /// 艦隊情報コントローラー
    /// </summary>
    public FleetInfoController fleetInfoCtrl;
    /// <summary>
    /// 艦隊編成コントローラー
    /// </summary>
    public FleetRecruitController fleetRecruitCtrl;
    /// <summary>
    /// 星系管理コントローラー
    /// </summary>
    public PlanetManageController planetMCtrl;
    /// <summary>
    /// 政策UIコントローラー
    /// </summary>
    public PolicyUIController policyCtrl;
    /// <summary>
    /// 外交UIコントローラー
    /// </summary>
    public DiplomacyController diplomacyCtrl;
    /// <summary>
    /// 月進行UIコントローラー
    /// </summary>
    public EnemyMonthUI enemyMonthUI;
    /// <summary>
    /// 捕縛中の敵軍参謀コントローラー
    /// </summary>
    public PrisonerController prisonerCtrl;
    /// <summary>
    /// 指揮官レベルアップUIコントローラー
    /// </summary>
    public CommanderLevelUpController coLvUpCtrl;
    /// <summary>
    /// 艦隊解体コントローラー
    /// </summary>
    public FleetDisbandController disbandCtrl;
    /// <summary>
    /// 戦略任務コントローラー
    /// </summary>
    public StrategyMissionController missionCtrl;
    /// <summary>
    /// 戦略任務助言コントローラー
    /// </summary>
    public StrategyAdviseUIController adviseCtrl;
    /// <summary>
    /// ロードセーブ画面コントローラー
    /// </summary>
    public SaveLoadUIController saveLoadCtrl;
    /// <summary>
    /// 総督人事コントローラー
    /// </summary>
    public SelectGovernorController selectGovCtrl;
    /// <summary>
    /// 人事管理コントローラー
    /// </summary>
    public PersonnelUIController personnelCtrl;
    /// <summary>
    /// 艦隊転属コントローラー
    /// </summary>
    public FleetTransferController transferCtrl;

    /// <summary>
    /// オートバトルコントローラー
    /// </summary>
    public AutoBattleController autoCtrl;

    /// <summary>
    /// Actionボタンバック
    /// </summary>
    public RectTransform fleetActBack;
    /// <summary>
    /// 他艦隊Actionボタンバック
    /// </summary>
    public RectTransform otherFleetBack;
    /// <summary>
    /// ターゲット選択ボタンバック
    /// </summary>
    public RectTransform tileSelectBack;
    /// <summary>
    /// 制圧艦隊用Actionボタンバック
    /// </summary>
    public RectTransform fleetCaptureBack;
    /// <summary>
    /// 攻撃キャンセルボタンバック
    /// </summary>
    public RectTransform fleetAttackCancelBack;
    /// <summary>
    /// 転属キャンセルボタンバック
    /// </summary>
    public RectTransform fleetTransferCancelBack;

    /// <summary>
    /// 星系選択ボタン
    /// </summary>
    public Button tileSelectPlanetButton;
    /// <summary>
    /// 艦隊選択ボタン
    /// </summary>
    public Button tileSelectFleetButton;
    /// <summary>
    /// 選択中止ボタン
    /// </summary>
    public Button tileSelectCancelButton;

    /// <summary>
    /// 攻撃ボタン
    /// </summary>
    public Button attackButton;
    /// <summary>
    /// 転属ボタン
    /// </summary>
    public Button transferButton;
    /// <summary>
    /// 星系制圧開始ボタン
    /// </summary>
    public Button captureButton;

    /// <summary>
    /// 艦隊練度訓練ボタン
    /// </summary>
    public Button trainButton;
    /// <summary>
    /// 艦隊編成ボタン
    /// </summary>
    public Button recruitButton;
    /// <summary>
    /// プレイヤー情報ボタン
    /// </summary>
    public Button playerInfoButton;
    /// <summary>
    /// 待機ボタン
    /// </summary>
    public Button restButton;
    /// <summary>
    /// 休眠ボタン
    /// </summary>
    public Button sleepButton;
    /// <summary>
    /// 起床ボタン
    /// </summary>
    public Button awakeButton;
    /// <summary>
    /// 移動後方ボタン
    /// </summary>
    public Button moveBackButton;
    /// <summary>
    /// Action選択キャンセルボタン
    /// </summary>
    public Button actCancelButton;

    /// <summary>
    /// 他艦隊情報ボタン
    /// </summary>
    public Button otherInfoButton;
    /// <summary>
    /// 他艦隊キャンセルボタン
    /// </summary>
    public Button otherCancelButton;

    /// <summary>
    /// 攻撃キャンセルボタン
    /// </summary>
    public Button attackCancelButton;
    /// <summary>
    /// 転属キャンセルボタン
    /// </summary>
    public Button transferCancelButton;

    /// <summary>
    /// 星系制圧キャンセルボタン
    /// </summary>
    public Button captureCancelButton;
    /// <summary>
    /// 星系制圧手段　強襲
    /// </summary>
    public Button captureAssaultButton;
    /// <summary>
    /// 星系制圧手段　爆撃
    /// </summary>
    public Button captureBombingButton;
    /// <summary>
    /// 星系制圧手段　核攻撃
    /// </summary>
    public Button captureNuclearButton;
    /// <summary>
    /// 星系制圧手段　疫病
    /// </summary>
    public Button capturePlagueButton;

    /// <summary>
    /// 移動後方ボタン背景
    /// </summary>
    public GameObject moveBackBack;
    /// <summary>
    /// Action選択中ボタン背景
    /// </summary>
    public GameObject actCancelBack;
    /// <summary>
    /// 強襲ボタンバック
    /// </summary>
    public GameObject captureAssaultBack;
    /// <summary>
    /// 爆撃ボタンバック
    /// </summary>
    public GameObject captureBombingBack;
    /// <summary>
    /// 核ボタンバック
    /// </summary>
    public GameObject captureNuclearBack;
    /// <summary>
    /// 疫病ボタンバック
    /// </summary>
    public GameObject capturePlagueBack;

    /// <summary>
    /// レーンの背景
    /// </summary>
    public Transform laneBack;
    /// <summary>
    /// 移動の背景
    /// </summary>
    public Transform moveGridBack;
    /// <summary>
    /// 交戦の背景
    /// </summary>
    public Transform fleetGridBack;
    /// <summary>
    /// ターゲット選択の背景
    /// </summary>
    public Transform targetGridBack;
    /// <summary>
    /// 選択の背景
    /// </summary>
    public Transform selectGridBack;
    /// <summary>
    /// 霧の背景
    /// </summary>
    public Transform fogBack;

    /// <summary>
    /// ゲームオーバー
    /// </summary>
    public bool gameOver;

    /// <summary>
    /// 記憶している艦隊
    /// </summary>
    public Fleet backFleet;

    /// <summary>
    /// マウスの座標
    /// </summary>
    public Vector2 mousePosition;

    /// <summary>
    /// Stores the cursor position for the edge-panning test in MoveCamera; that test reads only
    /// this stored value, in the same pixel units as Screen.width and Screen.height, so it stays
    /// whatever the caller last passed.
    /// </summary>
    public void SetMousePosition(Vector2 screenPosition)
    {
        mousePosition = screenPosition;
    }

    /// <summary>
    /// Pixels from a screen edge within which the cursor pans the camera.
    /// </summary>
    public int cameraBorder = 1;
    /// <summary>
    /// Camera speed and bounds; MoveCamera sets them for the current zoom.
    /// </summary>
    public float cameraMoveSpeed = 10f;
    /// <summary>
    /// Bounds for the camera centre that match the size-4 zoom Awake sets; MoveCamera rewrites all
    /// four, and the speed, every frame.
    /// </summary>
    public float cameraPosMinX = -27f;
    public float cameraPosMaxX = 29f;
    public float cameraPosMinY = -13.5f;
    public float cameraPosMaxY = 13.5f;
    /// <summary>
    /// The map's size in cells, the size of strategyPoints.
    /// </summary>
    public int xMax = 120;
    /// <summary>
    /// The grid built in Start uses the literals 120 and 60, so these fields must keep those values
    /// for CheckPoint's range test to match the array.
    /// </summary>
    public int yMax = 60;
    /// <summary>
    /// Anchored positions of the panels: shown in the centre, or moved out of sight.
    /// </summary>
    public Vector2 bigMenuTransformCenter;
    /// <summary>
    /// Each Right or Down value is a panel's off-screen anchored position; the Center values are
    /// (0, 0) unless set in the Inspector.
    /// </summary>
    public Vector2 bigMenuTransformRight = new Vector2(1920f, 0f);
    public Vector2 middleMenuTransformCenter;
    public Vector2 middleMenuTransformRight = new Vector2(1920f, 0f);
    public Vector2 downMenuTransformCenter;
    public Vector2 downMenuTransformDown = new Vector2(0f, -1080f);

    /// <summary>
    /// Fog tiles by cell, made by CreateFog; a tile is shown while its cell is out of sight.
    /// </summary>
    GameObject[,] fogs;

    /// <summary>
    /// Covers the map with fog, under fogBack.
    /// </summary>
    public void CreateFog()
    {
        // Destroy takes effect only at the end of the frame, so the children stay in place while
        // this loop runs and each index stays valid.
        for (int i = fogBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fogBack.GetChild(i).gameObject);
        }
        // The array is rebuilt on each call, and the old tiles are destroyed above, so fogs only
        // ever holds the current set.
        fogs = new GameObject[xMax, yMax];
        // The prefab is loaded once and instantiated xMax times yMax times, 7200 tiles for the
        // default 120 by 60 map.
        UnityEngine.Object prefab = Resources.Load("Prefabs/Strategy/fog");
        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                GameObject fog = (GameObject)Instantiate(prefab);
                fog.transform.SetParent(fogBack, false);
                // Each tile sits at its cell centre; cell (0, 0) lands at (-29.75, -14.75).
                fog.transform.localPosition = PointtoPos(new Point(x, y));
                fogs[x, y] = fog;
            }
        }
    }

    /// <summary>
    /// Draws every space lane, under laneBack: a bar from one planet to the other.
    /// </summary>
    public void CreateLanes()
    {
        for (int i = laneBack.childCount - 1; i >= 0; i--)
        {
            Destroy(laneBack.GetChild(i).gameObject);
        }
        // Lane ids run from 1 to spaceLaneNum inclusive, unlike faction indices, which start at 0.
        for (int i = 1; i <= Informations.spaceLaneNum; i++)
        {
            Lane lane = Informations.Instance.GetLane(i);
            Vector3 from = PointtoPos(Informations.Instance.GetPlanet(lane.planet1).point);
            Vector3 to = PointtoPos(Informations.Instance.GetPlanet(lane.planet2).point);
            GameObject laneObject = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/lane"));
            laneObject.transform.SetParent(laneBack, false);
            // The bar is centred between the planets, stretched along local x by their distance
            // and turned by the line's angle; from (0, 0) to (3, 4) it gets centre (1.5, 2), x
            // scale 5 and about 53.13 degrees.
            laneObject.transform.localPosition = (from + to) / 2;
            laneObject.transform.localScale = new Vector3(Vector3.Distance(from, to), 1f, 1f);
            laneObject.transform.localEulerAngles = new Vector3(0f, 0f, (float)(Math.Atan2(to.y - from.y, to.x - from.x) * 180 / Math.PI));
        }
    }

    /// <summary>
    /// Records a lane in the cells it crosses, the cells between its two planets.
    /// </summary>
    public void SetLane(int laneId)
    {
        Lane lane = Informations.Instance.GetLane(laneId);
        Point from = Informations.Instance.GetPlanet(lane.planet1).point;
        Point to = Informations.Instance.GetPlanet(lane.planet2).point;
        // steps is the larger of the x and y distances, so the walk visits one cell per column or
        // row along the longer axis.
        int steps = Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y));
        // i runs from 1 to steps - 1, so the two planet cells are not marked and planets in
        // neighbouring cells mark nothing. From (10, 10) to (13, 11), steps is 3 and the marked
        // cells are (11, 10) and (12, 11).
        for (int i = 1; i < steps; i++)
        {
            Point point = new Point(from.x + Mathf.RoundToInt((to.x - from.x) * i / (float)steps), from.y + Mathf.RoundToInt((to.y - from.y) * i / (float)steps));
            // A cell crossed by several lanes keeps the last id written; CreatePlanets calls this
            // in ascending id order, so the highest lane id wins.
            strategyPoints[point.x, point.y].lane = laneId;
        }
    }

    /// <summary>
    /// Clears the fog where the player's faction and its allies can see: within radarRange of
    /// their planets and of their fleets on the map.
    /// </summary>
    public void ShowFog()
    {
        // Friendship is judged from the player's faction, not from each faction's own view.
        Faction player = Informations.Instance.GetFaction(Controller.playFaction);
        // All cells start unseen; a cell is cleared if any eye of any counted faction covers it.
        bool[,] seen = new bool[xMax, yMax];
        for (int i = 0; i < Informations.factionNum; i++)
        {
            Faction faction = Informations.Instance.GetFaction(i);
            // Only active factions count: the player's own, and those the player's faction calls
            // friends.
            if (faction.active == 1 && (i == Controller.playFaction || player.CheckFriend(i)))
            {
                List<Point> eyes = new List<Point>();
                foreach (int p in faction.planets)
                {
                    eyes.Add(Informations.Instance.GetPlanet(p).point);
                }
                foreach (Fleet fleet in faction.fleets)
                {
                    // Lost fleets and fleets whose point is off the grid are not used as eyes;
                    // each planet of a counted faction is.
                    if (fleet.lost == 0 && CheckPoint(fleet.point))
                    {
                        eyes.Add(fleet.point);
                    }
                }
                foreach (Point eye in eyes)
                {
                    // seen is indexed directly with each point, so this relies on GetCircle
                    // returning only on-grid points.
                    foreach (Point point in GetCircle(eye, Informations.radarRange, true))
                    {
                        seen[point.x, point.y] = true;
                    }
                }
            }
        }
        for (int x = 0; x < xMax; x++)
        {
            for (int y = 0; y < yMax; y++)
            {
                // Needs CreateFog to have filled fogs. A tile is active, and so hides its cell,
                // only where no eye reached.
                fogs[x, y].SetActive(!seen[x, y]);
            }
        }
    }

    /// <summary>
    /// Moves the camera to the war that is about to be fought: it zooms in on the camera's
    /// point while the fade-out runs.
    /// </summary>
    public IEnumerator ICameraGoToWar()
    {
        // Turning off isCamControll stops the keyboard and edge panning in MoveCamera while the
        // zoom runs; the mouse wheel is still read there.
        isCamControll = false;
        // The size falls by 4 units per second and stops at exactly 2 because of Mathf.Max, so
        // from size 4 it takes about half a second. While the size is neither 3 nor 4, MoveCamera
        // uses its last branch: speed 12, x from -25 to 27.5 and y from -12.5 to 12.5.
        while (Camera.main.orthographicSize > 2f)
        {
            Camera.main.orthographicSize = Mathf.Max(2f, Camera.main.orthographicSize - 4f * Time.deltaTime);
            yield return null;
        }
    }

    void Awake()
    {
        // Awake runs before Start and before the first Update, so the first MoveCamera call
        // already picks the size-4 speed and bounds.
        Camera.main.orthographicSize = 4f;
    }

    // Use this for initialization
    void Start()
    {
        // strategyPoints has to exist before CreatePlanets, CreateFleets or SetLane write into it,
        // so it is filled here before the first state is entered.
        strategyPoints = new StrategyPoint[120, 60];
        for (int i = 0; i < 120; i++)
        {
            for (int j = 0; j < 60; j++)
            {
                strategyPoints[i, j] = new StrategyPoint();
            }
        }

        // Starting parallax puts the background at a quarter of the camera position and the stars
        // at half; the next Update's MoveCamera replaces these with the factors for the current
        // zoom.
        mapBack.position = new Vector3(Camera.main.transform.position.x / 4, Camera.main.transform.position.y / 4, mapBack.position.z);
        mapStars.position = new Vector3(Camera.main.transform.position.x / 2, Camera.main.transform.position.y / 2, mapStars.position.z);

        //ヒントのデータ設定
        SetTipData();

        //ステートとして設定
        ChangeState<StrategyInitState>();
    }

    /// <summary>
    /// ヒントのデータ設定
    /// </summary>
    void SetTipData()
    {
        //ボタン関係
        attackButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4423));
        // Each button needs a HoverTipController, because GetComponent returns null otherwise and
        // the SetData call then throws.
        trainButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4424));
        recruitButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4425));
        transferButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4427));
        captureButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4428));
        playerInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4429));
        restButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4430));
        moveBackButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4431));
        actCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4432));
        sleepButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4618));
        awakeButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4619));
        captureAssaultButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4433));
        captureBombingButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4434));
        captureNuclearButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4435));
        capturePlagueButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4436));
        captureCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4437));
        // Some tips share text: otherInfoButton reuses playerInfoButton's entry, and the act,
        // other and tile-select cancel buttons all use the same one.
        otherInfoButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4429));
        otherCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4432));
        attackCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4440));
        transferCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4441));
        tileSelectPlanetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4438));
        tileSelectFleetButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4439));
        tileSelectCancelButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4432));
        // The mission controller's own buttons get their tips here too, so missionCtrl must be
        // assigned before Start.
        missionCtrl.historyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4442));
        missionCtrl.strategyButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(4443));
    }

    // Update is called once per frame
    void Update()
    {
        //カメラコントロール
        MoveCamera(isCamControll);
    }

    /// <summary>
    /// カメラの位置をセットする
    /// </summary>
    public void SetCam(Vector3 pos)
    {
        // Each axis is clamped on its own; with the size-4 bounds, (35, -20) becomes (29, -13.5).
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
        // The move, the parallax update and the minimap refresh happen only when the clamped x or
        // y differs from the camera's; z always stays the same.
        if (Camera.main.transform.position.x != pos.x || Camera.main.transform.position.y != pos.y)
        {
            Camera.main.transform.position = new Vector3(pos.x, pos.y, Camera.main.transform.position.z);

            // Parallax factors depend on zoom: at size 3, a camera at x 10 puts the background at
            // 6.4 and the stars at 4.2. Size 4 uses 0.72 and 0.48, and any other size 0.8 and
            // 0.54. MoveCam and MoveCamera use the same three cases.
            if (Camera.main.orthographicSize == 3)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStars.position.z);
            }
            else if (Camera.main.orthographicSize == 4)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.72f, Camera.main.transform.position.y * 0.72f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStars.position.z);
            }
            else
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.8f, Camera.main.transform.position.y * 0.8f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
            }
            // Refreshes the box that marks the view on the minimap after the jump.
            upUICtrl.SetMinmapBox();
        }
    }

    /// <summary>
    /// カメラの移動
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public IEnumerator MoveCam(Vector3 pos)
    {
        // Same clamping as SetCam, so a caller can pass any target, such as a planet near the map
        // edge.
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
        // If the camera is already at the clamped target, the coroutine ends at once and skips the
        // wait.
        if (Camera.main.transform.position.x != pos.x || Camera.main.transform.position.y != pos.y)
        {
            // MoveTo is asked for a 0.2-second move; the parallax lines below read the camera
            // position as it is at the time of this call.
            Camera.main.transform.MoveTo(new Vector3(pos.x, pos.y, Camera.main.transform.position.z), 0.2f);

            if (Camera.main.orthographicSize == 3)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStars.position.z);
            }
            else if (Camera.main.orthographicSize == 4)
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.72f, Camera.main.transform.position.y * 0.72f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStars.position.z);
            }
            else
            {
                mapBack.position = new Vector3(Camera.main.transform.position.x * 0.8f, Camera.main.transform.position.y * 0.8f, mapBack.position.z);
                mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
            }
            upUICtrl.SetMinmapBox();

            // Waiting the same 0.2 seconds lets a caller that yields on MoveCam resume once the
            // move's time has passed.
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// カメラの制御
    /// </summary>
    public void MoveCamera(bool control)
    {
        //カメラ拡大の制御
        var axisY = ReInput.players.GetPlayer(0).GetAxis("MouseWheel");
        // Negative values on Rewired player 0's MouseWheel axis zoom out by one, up to size 4;
        // positive values zoom in by one, down to 3. From size 2, a scroll either way ends at 3.
        if (axisY < 0)
        {
            Camera.main.orthographicSize += 1;
            if (Camera.main.orthographicSize > 4f)
            {
                Camera.main.orthographicSize = 4f;
            }
        }
        else if (axisY > 0)
        {
            Camera.main.orthographicSize -= 1;
            if (Camera.main.orthographicSize < 3f)
            {
                Camera.main.orthographicSize = 3f;
            }
        }

        //カメラ移動の制御
        if (Camera.main.orthographicSize == 3)
        {
            // Each zoom sets its own speed and bounds; at size 3 the camera pans at 8 units per
            // second and may go from -28 to 30 in x and -14 to 14 in y.
            cameraMoveSpeed = 8;
            cameraPosMinX = -28f;
            cameraPosMaxX = 30f;
            cameraPosMinY = -14f;
            cameraPosMaxY = 14f;

            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.64f, Camera.main.transform.position.y * 0.64f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.42f, Camera.main.transform.position.y * 0.42f, mapStars.position.z);
        }
        else if (Camera.main.orthographicSize == 4)
        {
            cameraMoveSpeed = 10.0f;
            cameraPosMinX = -27f;
            cameraPosMaxX = 29f;
            cameraPosMinY = -13.5f;
            cameraPosMaxY = 13.5f;

            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.72f, Camera.main.transform.position.y * 0.72f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.48f, Camera.main.transform.position.y * 0.48f, mapStars.position.z);
        }
        else
        {
            // Any size other than 3 or 4, such as the fractional sizes during ICameraGoToWar,
            // lands here.
            cameraMoveSpeed = 12;
            cameraPosMinX = -25f;
            cameraPosMaxX = 27.5f;
            cameraPosMinY = -12.5f;
            cameraPosMaxY = 12.5f;

            mapBack.position = new Vector3(Camera.main.transform.position.x * 0.8f, Camera.main.transform.position.y * 0.8f, mapBack.position.z);
            mapStars.position = new Vector3(Camera.main.transform.position.x * 0.54f, Camera.main.transform.position.y * 0.54f, mapStars.position.z);
        }

        if (control)
        {
            // Edge panning works when the cursor is within cameraBorder pixels of a screen edge.
            // The keys use GetKey, so the camera keeps moving each frame while a key is held.
            // For example, at speed 10 and deltaTime 0.016, the camera moves 0.16 units per frame.
            if (mousePosition.x <= cameraBorder || Input.GetKey(KeyCode.A))
            {
                float x = Camera.main.transform.position.x;
                x -= cameraMoveSpeed * Time.deltaTime;
                // Each step is clamped on its own axis, so panning stops at the current zoom's
                // bounds.
                x = Mathf.Clamp(x, cameraPosMinX, cameraPosMaxX);
                Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            // Right and up compare against Screen.width and Screen.height minus cameraBorder, so
            // with border 1 on a 1920-wide screen the right test is x >= 1919. Holding A and D
            // together applies both steps, which cancel unless a clamp cuts one of them.
            if (mousePosition.x >= Screen.width - cameraBorder || Input.GetKey(KeyCode.D))
            {
                float x = Camera.main.transform.position.x;
                x += cameraMoveSpeed * Time.deltaTime;
                x = Mathf.Clamp(x, cameraPosMinX, cameraPosMaxX);
                Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            if (mousePosition.y <= cameraBorder || Input.GetKey(KeyCode.S))
            {
                float y = Camera.main.transform.position.y;
                y -= cameraMoveSpeed * Time.deltaTime;
                y = Mathf.Clamp(y, cameraPosMinY, cameraPosMaxY);
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
            }
            if (mousePosition.y >= Screen.height - cameraBorder || Input.GetKey(KeyCode.W))
            {
                float y = Camera.main.transform.position.y;
                y += cameraMoveSpeed * Time.deltaTime;
                y = Mathf.Clamp(y, cameraPosMinY, cameraPosMaxY);
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, y, Camera.main.transform.position.z);
            }
        }

        //ミニマップの制御
        upUICtrl.SetMinmapBox();
    }

    /// <summary>
    /// ポジションをポイントに変換する
    /// </summary>
    /// <param name="pos">ゲーム上のポジション</param>
    /// <returns>戦略上のポイント</returns>
    public Point PostoPoint(Vector3 pos)
    {
        // The inverse of PointtoPos with 0.5-unit cells: cell x 0 covers -30 up to -29.5, so
        // (-29.75, -14.75) gives (0, 0) and (29.75, 14.75) gives (119, 59). The int cast truncates
        // toward zero, so -30.2 also gives 0. Results are not range-checked, so they go through
        // CheckPoint before indexing.
        int x = (int)((pos.x + 30f) * 2);
        int y = (int)((pos.y + 15f) * 2f);
        return new Point(x, y);
    }

    /// <summary>
    /// ポイントをポジションに変換する
    /// </summary>
    /// <param name="point">戦略上のポイント</param>
    /// <returns>ゲーム上のポジション</returns>
    public Vector3 PointtoPos(Point point)
    {
        // Gives the centre of a cell: (0, 0) maps to (-29.75, -14.75) and (119, 59) to (29.75,
        // 14.75), so the 120 by 60 grid spans x from -30 to 30 and y from -15 to 15.
        float x = point.x * 0.5f - 29.75f;
        float y = point.y * 0.5f - 14.75f;
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// 星系を生成する
    /// </summary>
    public void CreatePlanets()
    {
        for (int i = planetList.childCount - 1; i >= 0; i--)
        {
            Destroy(planetList.GetChild(i).gameObject);
        }

        string path = "Prefabs/Strategy/planet";
        // Planet ids run from planetNum down to 1. Each planet object is linked both ways: the
        // controller holds the planet and the planet holds its controller.
        for (int i = Informations.planetNum; i > 0; i--)
        {
            Planet planet = Informations.Instance.GetPlanet(i);
            GameObject planetObject = (GameObject)Instantiate(Resources.Load(path));
            planetObject.transform.SetParent(planetList, false);
            planetObject.GetComponent<MapPlanetController>().planet = planet;
            planet.controller = planetObject.GetComponent<MapPlanetController>();
            planetObject.GetComponent<MapPlanetController>().Show();
            Point point = planet.point;
            planetObject.GetComponent<Transform>().localPosition = PointtoPos(point);
            // Registers the planet in its cell so GetStrategyPoint can find it; this needs the
            // grid that Start builds.
            strategyPoints[point.x, point.y].planet = planet;
            planetObject.GetComponent<MapPlanetController>().SortingOrder();
        }

        // Lane ids also start at 1.
        for (int i = 1; i <= Informations.spaceLaneNum; i++)
        {
            SetLane(i);
        }

        //ミニマップの表示
        upUICtrl.ShowMinmap();
    }

    /// <summary>
    /// 艦隊を表示する
    /// </summary>
    public void CreateFleets()
    {
        for (int i = fleetList.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetList.GetChild(i).gameObject);
        }
        string path = "Prefabs/Strategy/fleet";
        // Factions go from the last index to the first, and so do their fleets, so if two live
        // fleets share a cell, strategyPoints keeps the one handled later: the lower faction
        // index, or the lower list index.
        for (int i = Informations.factionNum - 1; i >= 0; i--)
        {
            //人が動いている勢力
            Faction faction = Informations.Instance.GetFaction(i);
            if (faction.active == 1 && faction.fleets.Count > 0)
            {
                for (int j = faction.fleets.Count - 1; j >= 0; j--)
                {
                    Fleet fleet = faction.fleets[j];
                    // Lost fleets get no map object and no cell entry.
                    if (fleet.lost == 0)
                    {
                        GameObject fleetObject = (GameObject)Instantiate(Resources.Load(path));
                        fleetObject.transform.SetParent(fleetList, false);
                        fleetObject.GetComponent<MapFleetController>().fleet = fleet;
                        fleet.controller = fleetObject.GetComponent<MapFleetController>();
                        fleetObject.GetComponent<MapFleetController>().Show();
                        Point point = fleet.point;
                        fleetObject.GetComponent<Transform>().localPosition = PointtoPos(point);
                        strategyPoints[point.x, point.y].fleet = fleet;
                        fleetObject.GetComponent<MapFleetController>().SortingOrder();

                        //艦隊内の旗艦プレイヤーの確認
                        Commander commander = Informations.Instance.GetCommander(fleet.commander);
                        // Checks each flagship unit's model: with no commander flagship (0) it
                        // must be the faction's flagship, otherwise the commander's. A unit that
                        // doesn't match is replaced at the same index by a new flagship unit that
                        // keeps its Exp.
                        for (int k = 0; k < fleet.units.Count; k++)
                        {
                            Unit unit = fleet.units[k];
                            if (unit.flagShip)
                            {
                                if (commander.flagShip == 0 && unit.Mold != faction.flagShip)
                                {
                                    int exp = unit.Exp;
                                    fleet.units.RemoveAt(k);
                                    fleet.units.Insert(k, new Unit(faction.flagShip, exp, fleet, true));
                                }
                                else if (commander.flagShip > 0 && unit.Mold != commander.flagShip)
                                {
                                    int exp = unit.Exp;
                                    fleet.units.RemoveAt(k);
                                    fleet.units.Insert(k, new Unit(commander.flagShip, exp, fleet, true));
                                }
                            }
                            // Current power and energy are cut to their maxima, so power 120 with
                            // PowerMax 100 becomes 100.
                            if (unit.power > unit.PowerMax)
                            {
                                unit.power = unit.PowerMax;
                            }
                            if (unit.energy > unit.EnergyMax)
                            {
                                unit.energy = unit.EnergyMax;
                            }
                        }
                    }
                }
            }
        }

        // Fog is recomputed from the new fleet positions, so CreateFog must have run before this.
        ShowFog();
    }

    /// <summary>
    /// 戦略ポイントの取得
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public StrategyPoint GetStrategyPoint(Point point)
    {
        // Returns null for off-grid points, so callers either check for null or test CheckPoint
        // first.
        if (CheckPoint(point))
        {
            return strategyPoints[point.x, point.y];
        }

        return null;
    }

    /// <summary>
    /// 範囲外でないかを判定する
    /// </summary>
    /// <param name="point">ポイント</param>
    /// <returns>範囲外かどうか</returns>
    public bool CheckPoint(Point point)
    {
        // Valid x runs from 0 to xMax - 1 and valid y from 0 to yMax - 1; (120, 5) and (-1, 0) are
        // both off the map.
        if (point.x >= xMax || point.y >= yMax ||
            point.x < 0 || point.y < 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 選択中ポイントの背景表示
    /// </summary>
    public void CreateSelectGrid()
    {
        for (int i = selectGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(selectGridBack.GetChild(i).gameObject);
        }

        // At most one marker exists at a time; an off-grid selectPoint just leaves the layer
        // empty.
        if (CheckPoint(selectPoint))
        {
            GameObject selectMarker = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGridSelect"));
            selectMarker.transform.SetParent(selectGridBack, false);
            selectMarker.GetComponent<Transform>().localPosition = PointtoPos(selectPoint);
        }
    }

    /// <summary>
    /// 移動可能ポイントの背景表示
    /// </summary>
    public void ShowMoveGrid()
    {
        // Both overlay layers are cleared first, so calling this with no fleet selected wipes
        // earlier move grids and tags.
        for (int i = moveGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(moveGridBack.GetChild(i).gameObject);
        }
        for (int i = fleetGridBack.childCount - 1; i >= 0; i--)
        {
            Destroy(fleetGridBack.GetChild(i).gameObject);

        }

        // CheckPoint is tested first, so GetStrategyPoint never returns null here.
        if (CheckPoint(selectPoint) && GetStrategyPoint(selectPoint).fleet != null)
        {
            Fleet fleet = GetStrategyPoint(selectPoint).fleet;
            Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);

            // A player fleet that has already moved (its moveBackPoint is on the grid) or has
            // ended its action shows only a player tag on its own cell, with no move range.
            if (fleet.faction == Controller.playFaction && (CheckPoint(fleet.moveBackPoint) || fleet.actOver))
            {
                GameObject fleetTag = (GameObject)Instantiate(Resources.Load("Prefabs/Strategy/FleetTag/fleetGridPlayer"));
                fleetTag.transform.SetParent(fleetGridBack, false);
                fleetTag.GetComponent<Transform>().localPosition = PointtoPos(selectPoint);
            }
            else
            {
                // The prefab family follows the fleet's relation to the player: own, friend, enemy
                // or neither, tested in that order, as in CreateFleetTag.
                string movePrefix = "";
                if (Controller.playFaction == fleet.faction)
                {
                    movePrefix = "Prefabs/Strategy/FleetMove/fleetMovePlayer";
                }
                else if (playFaction.CheckFriend(fleet.faction))
                {
                    movePrefix = "Prefabs/Strategy/FleetMove/fleetMoveAlly";
                }
                else if (playFaction.Enemies.Contains(fleet.faction))
                {
                    movePrefix = "Prefabs/Strategy/FleetMove/fleetMoveEnemy";
                }
                else
                {
                    movePrefix = "Prefabs/Strategy/FleetMove/fleetMoveNone";
                }

                // speedPoints holds every cell within the fleet's Move radius. After the cells
                // GetMovePoints returns are removed, only cells in range that are not in the move
                // set are left, and those are checked for fleets and forts below.
                List<Point> speedPoints = GetCircle(fleet.point, fleet.Move, true);
                List<Point> movePoints = GetMovePoints(fleet, false);
                //speedPointsのなかでmovePointsにあるものを削除
                for (int i = speedPoints.Count - 1; i >= 0; i--)
                {
                    if (movePoints.Contains(speedPoints[i]))
                    {
                        speedPoints.Remove(speedPoints[i]);
                    }
                }

                if (movePoints.Count > 0)
                {
                    for (int i = movePoints.Count - 1; i >= 0; i--)
                    {
                        // GetMoveGridId picks each tile's prefab from which of its four neighbours
                        // are also in movePoints; the id is appended to the path, as in movePrefix
                        // + "15".
                        GameObject moveGrid = (GameObject)Instantiate(Resources.Load(movePrefix + GetMoveGridId(movePoints[i], movePoints)));
                        moveGrid.transform.SetParent(moveGridBack, false);
                        if (Controller.playFaction == fleet.faction)
                        {
                            // Move tiles animate only for the player's own fleets; tiles for other
                            // fleets are shown still.
                            moveGrid.GetComponent<Animator>().enabled = true;
                        }
                        else
                        {
                            moveGrid.GetComponent<Animator>().enabled = false;
                        }
                        moveGrid.GetComponent<Transform>().localPosition = PointtoPos(movePoints[i]);
                    }
                }

                if (speedPoints.Count > 0)
                {
                    for (int i = speedPoints.Count - 1; i >= 0; i--)
                    {
                        StrategyPoint strategyPoint = GetStrategyPoint(speedPoints[i]);
                        // A fleet in range but outside the move set gets a tag coloured by its
                        // relation to the player.
                        if (strategyPoint.fleet != null)
                        {
                            CreateFleetTag(strategyPoint.fleet);
                        }
                        if (strategyPoint.fleet == null)
                        {
                            if (strategyPoint.planet != null)
                            {
                                // An empty planet cell gets a tag only when the planet has at
                                // least one fort and its owner is an enemy of the moving fleet's
                                // faction; the tag colour still follows the owner's relation to
                                // the player.
                                if (strategyPoint.planet.FortCount() > 0)
                                {
                                    if (Informations.Instance.GetFaction(fleet.faction).Enemies.Contains(strategyPoint.planet.faction))
                                    {
                                        string fortStr = "";
                                        if (Controller.playFaction == strategyPoint.planet.faction)
                                        {
                                            fortStr = "Prefabs/Strategy/FleetTag/fleetGridPlayer";
                                        }
                                        else if (playFaction.CheckFriend(strategyPoint.planet.faction))
                                        {
                                            fortStr = "Prefabs/Strategy/FleetTag/fleetGridAlly";
                                        }
                                        else if (playFaction.Enemies.Contains(strategyPoint.planet.faction))
                                        {
                                            fortStr = "Prefabs/Strategy/FleetTag/fleetGridEnemy";
                                        }
                                        else
                                        {
                                            fortStr = "Prefabs/Strategy/FleetTag/fleetGridNone";
                                        }
                                        GameObject fortTag = (GameObject)Instantiate(Resources.Load(fortStr));
                                        fortTag.transform.SetParent(fleetGridBack, false);
                                        fortTag.GetComponent<Transform>().localPosition = PointtoPos(speedPoints[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // The selection marker is redrawn last, so it follows every call, including those that
        // draw no grid.
        CreateSelectGrid();
    }

    /// <summary>
    /// 移動できるグリッドのIDを取得する
    /// </summary>
    /// <param name="point"></param>
    /// <param name="points"></param>
    /// <returns></returns>
    int GetMoveGridId(Point point, List<Point> points)
    {
        // Builds a pattern from which of point's four neighbours are in points and maps each of
        // the 16 patterns to a distinct id from 0 to 15. For example, left and right present with
        // up and down absent gives 15, and a point with no neighbours gives 13.
        int id = 0;
        bool left = points.Contains(point.Left);
        bool up = points.Contains(point.Up);
        bool right = points.Contains(point.Right);
        bool down = points.Contains(point.Down);
        if (left && up && right && down)
        {
            id = 0;
        }
        else if (left && !up && right && down)
        {
            id = 1;
        }
        else if (left && up && !right && down)
        {
            id = 2;
        }
        else if (left && up && right && !down)
        {
            id = 3;
        }
        else if (!left && up && right && down)
        {
            id = 4;
        }
        else if (left && !up && !right && down)
        {
            id = 5;
        }
        else if (left && up && !right && !down)
        {
            id = 6;
        }
        else if (!left && up && right && !down)
        {
            id = 7;
        }
        else if (!left && !up && right && down)
        {
            id = 8;
        }
        else if (!left && !up && !right && down)
        {
            id = 9;
        }
        else if (left && !up && !right && !down)
        {
            id = 10;
        }
        else if (!left && up && !right && !down)
        {
            id = 11;
        }
        else if (!left && !up && right && !down)
        {
            id = 12;
        }
        else if (!left && !up && !right && !down)
        {
            id = 13;
        }
        else if (!left && up && !right && down)
        {
            id = 14;
        }
        else if (left && !up && right && !down)
        {
            id = 15;
        }
        return id;
    }

    /// <summary>
    /// 艦隊タグを作成する
    /// </summary>
    /// <param name="fleet"></param>
    private void CreateFleetTag(Fleet fleet)
    {
        // Colour follows relation to the player's faction: own, then friend, then enemy, else
        // neutral. Because CheckFriend is tested first, a faction that is both friend and enemy
        // gets the friend tag.
        Faction faction = Informations.Instance.GetFaction(Controller.playFaction);

        string tagPath = "";
        if (Controller.playFaction == fleet.faction)
        {
            tagPath = "Prefabs/Strategy/FleetTag/fleetGridPlayer";
        }
        else if (faction.CheckFriend(fleet.faction))
        {
            tagPath = "Prefabs/Strategy/FleetTag/fleetGridAlly";
        }
        else if (
            faction.Enemies.Contains(fleet.faction))
        {
            tagPath = "Prefabs/Strategy/FleetTag/fleetGridEnemy";
        }
        else
        {
            tagPath = "Prefabs/Strategy/FleetTag/fleetGridNone";
        }

        GameObject fleetTag = (GameObject)Instantiate(Resources.Load(tagPath));
        fleetTag.transform.SetParent(fleetGridBack, false);
        // The tag goes on the fleet's own point, which is the in-range cell ShowMoveGrid found it
        // in.
        fleetTag.GetComponent<Transform>().localPosition = PointtoPos(fleet.point);
    }
}
