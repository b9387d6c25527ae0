/*
 * Builds and scores a path-drawing puzzle board: a square lattice of small slots, with larger
 * blank tiles laid over 3x3 blocks of it, so only the slot rows and columns at every fourth index
 * stay walkable. CreatTable spawns slots and blanks from pools, removes the covered slots from the
 * walkable lists, and fixes the start and end on the first and last walkable slot. CheckResult
 * then groups blanks into regions that are split by slots the drawn path passed. It runs the
 * symbol rules (required points, odd counts, separation, shape packing) over those regions and, on
 * success, plays effects and reports the win according to GameData.GameModel. The remaining
 * methods replay the stored winning path as arrows and play a blinking wave over the board.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.zScripts;
using DG.Tweening;
using LineDatabase.Model;
using LineWebApi.PG;
using Random = UnityEngine.Random;

public class GridManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the GridManager that awakened last is the one that other code reaches.
    /// </summary>
    public static GridManager Instance;
    public bool Win;
    public List<GameObject> SlotObjects = new List<GameObject>();
    public List<GameObject> BlankObjects = new List<GameObject>();
    /// <summary>
    /// Kept parallel to CanWalkSlots: CreatGameTable adds to both lists and CreatBlank removes from
    /// both together, so SetStartPos and SetEndPos on this list pick the same slots as
    /// SetStartAndEndPoint.
    /// </summary>
    public List<GameObject> CanWalkSlotsObjs = new List<GameObject>();

    /// <summary>
    /// Holds every spawned slot in row-major order, index = x + y * Column. GetSlot depends on this
    /// order and on the last entry holding the largest coordinates.
    /// </summary>
    public List<Slot> SlotAlls = new List<Slot>();
    /// <summary>
    /// Slots the path must cross. It is cleared by ClearSlotAndBlank and checked by
    /// CheckNeedPassedPoint.
    /// </summary>
    public List<Slot> NeedPassedSlot = new List<Slot>();
    public List<Slot> CanWalkSlots = new List<Slot>();
    public List<Slot> NotWalkableSlots = new List<Slot>();
    /// <summary>
    /// Set in CheckResult to the drawn path list object itself, not a copy.
    /// </summary>
    public List<Slot> WinPath = new List<Slot>();
    public List<Blank> Blanks = new List<Blank>();

    public GameObject FxStartPoint;
    public GameObject FxEndPoint;
    public GameObject FxWinP;

    public GameObject Bg3X3;
    public GameObject Bg4X4;

    public Transform BlankDragItem;

    public Camera MainCamera;

    public TableType TableType;

    public Slot StartPoint;
    public Slot EndPoint;
    public Transform Table;
    public Transform GameFloor;
    public GameObject GameBg;
    public GameObject GameEditorBg;
    public Transform GridSlot;
    public Transform GridBlank;

    public int Row;
    public int Column;

    /// <summary>
    /// World spacing between neighbouring slots.
    /// </summary>
    private const float CellDistance = 0.4f;
    /// <summary>
    /// Spacing between neighbouring blanks: four slot steps (4 x 0.4), matching the four-slot
    /// stride that CreatBlank uses when it marks covered slots.
    /// </summary>
    private const float BlankDistance = 1.6f;

    //临时结果
    [HideInInspector]
    public List<int> WinPathStore = new List<int>();

    /// <summary>
    /// Set by MatchArea for the region being checked and read by MatchShapLink. They are instance
    /// state, so they hold the values of the last region matched.
    /// </summary>
    public int CountDisablePointRune;
    public bool HasDisablePointRune;

    /// <summary>
    /// Position of StartPoint in CanWalkSlots. It is -1 while StartPoint is null or absent from the
    /// list, e.g. right after CreatTable clears it, and 0 after SetStartAndEndPoint.
    /// </summary>
    public int IndexStartPoint
    {
        get
        {
            
            return CanWalkSlots.IndexOf(StartPoint);
        }
    }
    /// <summary>
    /// Likewise CanWalkSlots.Count - 1 after SetStartAndEndPoint, and -1 while EndPoint is null.
    /// </summary>
    public int IndexEndPoint
    {
        get { 
             
            return CanWalkSlots.IndexOf(EndPoint);
        }
    }

    private int _maxArea;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    public void SetStartPos()
    {
        StartPoint = CanWalkSlotsObjs[0].GetComponent<Slot>();
    }

    public void SetEndPos()
    {
        EndPoint = CanWalkSlotsObjs[CanWalkSlotsObjs.Count - 1].GetComponent<Slot>();
    }

    /// <summary>
    /// Returns null when the truncated coordinates fall outside 0..max, where the max x and y come
    /// from the last slot in SlotAlls; otherwise it maps row-major. Example on a 13-column board:
    /// (2, 2) gives 2 + 2 * 13 = 28. Requires SlotAlls to be non-empty and Column to match the
    /// built grid; callers in this class pass whole-number coordinates.
    /// </summary>
    public Slot GetSlot(Vector2 pos)
    {
        Slot last = SlotAlls[SlotAlls.Count - 1];
        Vector2 xy = last.PosXy;
        var x = (int) pos.x;
        var y = (int) pos.y;
        if (x < 0 || x > xy.x)
        {
            return null;
        }

        if (y < 0 || y > xy.y)
        {
            return null;
        }

        float index = pos.x + pos.y * Column;

        return SlotAlls[(int) index];
    }

    /// <summary>
    /// Linear search by the blank's own grid coordinates, not its table slot. Returns null when no
    /// blank sits there, e.g. one step past the edge of the blank grid.
    /// </summary>
    public Blank GetBlank(Vector2 pos)
    {
        GameObject go = BlankObjects.FirstOrDefault(p => p.GetComponent<Blank>().PosXy == pos);
        if (go != null)
        {
            return go.GetComponent<Blank>();
        }

        return null;
    }

    /// <summary>
    /// Inspector context-menu entry that rebuilds using the TableType already set on the component.
    /// </summary>
    [ContextMenu("CreatTable")]
    public void DebugCreatTable()
    {
        CreatTable(TableType);
    }

    public void CreatTable(TableType type)
    {
        this.TableType = type;
        CreatTable();
    }

    /// <summary>
    /// The rebuild order matters. Pools are emptied before respawning. Slots are created before
    /// blanks because CreatBlank looks slots up through GetSlot and Column. Start and end are
    /// chosen only after blank-covered slots have left CanWalkSlots.
    /// </summary>
    public void CreatTable()
    {
        StartPoint = null;
        EndPoint = null;

        Bg3X3.SetActive(false);
        Bg4X4.SetActive(false);

        ClearSlotAndBlank();

        // Camera size and drag-item scale are the same for both table sizes.
        float cameraSize = 6.4f;
        int size = 100;

        // SetStartAndEndPoint below needs a non-empty CanWalkSlots, which only these two cases
        // produce.
        switch (TableType)
        {
            case TableType.Table3X3:
                Bg3X3.SetActive(true);
                Table.position = new Vector3(-2.9f, -3.152f, 0.2f);
                Table.localScale = new Vector3(1.2076f, 1.2076f, 1);

                // 13 = 3 * 4 + 1: three blocks of three covered slots plus the four walkable lines
                // around and between them. 17 = 4 * 4 + 1 works the same way for four blocks.
                CreatGameTable(13, 13);
                CreatBlank(3, 3);
                break;
            case TableType.Table4X4:
                Bg4X4.SetActive(true);
                Table.position = new Vector3(-2.98f, -3.227f, 0.2f);
                Table.localScale = new Vector3(0.93f, 0.93f, 1);

                CreatGameTable(17, 17);
                CreatBlank(4, 4);
                break;
        }

        foreach (var cam in Camera.allCameras)
        {
            cam.orthographicSize = cameraSize;
        }

        this.BlankDragItem.localScale = new Vector3(size, size, 1);
        SetStartAndEndPoint();
        Show(true);

        // HandTeach.Instance is assumed to exist whenever DragPoint.Instance does.
        if (DragPoint.Instance != null)
        {
            DragPoint.Instance.Init();
            HandTeach.Instance.Go();
        }
    }

    /// <summary>
    /// Resets board state and returns every pooled slot, blank and miss image. Win is cleared so a
    /// rebuilt board starts unsolved.
    /// </summary>
    private void ClearSlotAndBlank()
    {
        Win = false;
        SlotObjects.Clear();
        SlotAlls.Clear();
        BlankObjects.Clear();
        CanWalkSlotsObjs.Clear();
        CanWalkSlots.Clear();
        Blanks.Clear();
        NeedPassedSlot.Clear();
        NotWalkableSlots.Clear();
        UnSpawnAllPre();
    }

    /// <summary>
    /// Spawns row * column slots from the grid origin at CellDistance. It flags the border ring as
    /// IsEdge and every slot whose x and y are both multiples of 4 as IsCorner, and starts with all
    /// slots walkable. Example: on a 13x13 grid, i = 30 gives x = 4, y = 2 at local (1.6, 0.8),
    /// which is walkable but not a corner.
    /// </summary>
    private void CreatGameTable(int row, int column)
    {
        this.Row = row;
        this.Column = column;

        var count = this.Row * this.Column;
        if (count == 0)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            int x = i % Column;
            int y = i / Column;
            float xval = x * CellDistance;
            float yval = y * CellDistance;

            // Falls back to a scene lookup when the singleton is not set yet.
            var poolMgr = PoolManager.Instance ?? GameObject.Find("PoolManager").GetComponent<PoolManager>();
            GameObject go = poolMgr.Spawn("Prefab40x40");
            go.transform.SetParent(GridSlot);
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(xval, yval, 0);
            Slot com = go.GetComponent<Slot>();
            // Pooled objects are reused, so earlier state is cleared and the collider is
            // re-enabled, because CreatBlank disables it on covered slots.
            com.Clear();
            com.BoxCollider2D.enabled = true;
            com.PosXy = new Vector2(x, y);
            go.name = "WalkArea:" + x + "x" + y;

            // Border slots matter to CheckNearBlankInArea, which never treats one as an opening
            // between blanks.
            if (x == 0 || y == 0 || x == Column - 1 || y == Row - 1)
            {
                com.IsEdge = true;
            }

            if (x % 4 == 0 && y % 4 == 0)
            {
                com.IsCorner = true;
            }

            SlotAlls.Add(com);

            SlotObjects.Add(go);
            CanWalkSlotsObjs.Add(go);
            CanWalkSlots.Add(com);

        }
    }

    /// <summary>
    /// Places a row x column grid of blanks, each covering a 3x3 block of slots offset by four
    /// slots per blank, and removes those covered slots from the walkable lists. Example: blank (1,
    /// 2) uses nowX = 4 and nowY = 8, covers slots x 5..7 and y 9..11, and records its centre (6,
    /// 10) in PosAtTableXy.
    /// </summary>
    private void CreatBlank(int row, int column)
    {
        // The blank container is anchored on the centre slot of the first block, so a blank at
        // local (0, 0) sits over slot (2, 2).
        var anchorSlot = GetSlot(new Vector2(2, 2));
        var bPos = anchorSlot.transform.position;
        GridBlank.transform.position = bPos;

        int count = row * column;
        if (count == 0)
        {
            return;
        }

        // Offsets of the nine covered slots within a block. The first entry must stay the centre,
        // because PosAtTableXy is taken from slots[0].
        var slots = new List<Vector2>();
        slots.Add(new Vector2(2, 2));
        slots.Add(new Vector2(1, 1));
        slots.Add(new Vector2(1, 2));
        slots.Add(new Vector2(1, 3));
        slots.Add(new Vector2(2, 1));
        slots.Add(new Vector2(2, 3));
        slots.Add(new Vector2(3, 1));
        slots.Add(new Vector2(3, 2));
        slots.Add(new Vector2(3, 3));

        for (int i = 0; i < count; i++)
        {
            int x = i % column;
            int y = i / column;
            float xval = x * BlankDistance;
            float yval = y * BlankDistance;

            var go = PoolManager.Instance.Spawn("Prefab120x120");
            go.SetActive(true);
            go.transform.SetParent(GridBlank);
            go.transform.SetAsLastSibling();
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(xval, yval, 0);
            Blank com = go.GetComponent<Blank>();
            com.Clear();
            com.PosXy = new Vector2(x, y);

            go.name = x + "x" + y;
            this.BlankObjects.Add(go);
            this.Blanks.Add(com);

            var nowX = x * 4;
            var nowY = y * 4;

            for (int j = 0; j < slots.Count; j++)
            {
                Slot slot = GetSlot(slots[j] + new Vector2(nowX, nowY));
                slot.IsBlankArea = true;

                slot.name = "IsBlank";

                // Covered slots stop receiving 2D collider hits and leave both walkable lists. All
                // walkable indices, including those in WinPathStore and the path indices sent to
                // the server, are counted after this removal.
                slot.BoxCollider2D.enabled = false;

                CanWalkSlotsObjs.Remove(slot.gameObject);
                CanWalkSlots.Remove(slot);
            }

            com.PosAtTableXy = slots[0] + new Vector2(nowX, nowY);
            // Runs only after this blank's PosAtTableXy is assigned.
            com.GetMyArea();
        }
    }

    /// <summary>
    /// Start and end are the first and last walkable slots in row-major order: (0, 0) and the
    /// top-right corner on both boards, since corner slots are never covered. The start, end and
    /// win effects are moved onto them.
    /// </summary>
    public void SetStartAndEndPoint()
    {
        StartPoint = CanWalkSlots[0];
        EndPoint = CanWalkSlots[CanWalkSlots.Count - 1];

        FxEndPoint.transform.position = EndPoint.transform.position;
        FxWinP.transform.position = EndPoint.transform.position;
        FxStartPoint.transform.position = StartPoint.transform.position;
    }

    /// <summary>
    /// Labels regions, judges the board and, on success, plays feedback and dispatches per game
    /// mode. Returns true only on a win outside test mode. Test mode and a failed check both return
    /// false, but Win stays true in test mode.
    /// </summary>
    public bool CheckResult()
    {
        // Area 0 marks a blank as unvisited. Each unvisited blank starts a new region numbered by
        // _maxArea, and SetBlankArea floods it. Example: a path that crosses no interior gap
        // leaves every blank in region 1.
        _maxArea = 0;
        foreach (GameObject blank in this.BlankObjects)
        {
            Blank com = blank.GetComponent<Blank>();
            com.Area = 0;
        }

        for (int i = 0; i < BlankObjects.Count; i++)
        {
            GameObject blank = BlankObjects[i];
            Blank com = blank.GetComponent<Blank>();
            if (com.Area != 0)
            {
                continue;
            }

            _maxArea++;
            SetBlankArea(com);
        }


        // CheckWinGame reads the Area labels, so it must run after the flood fill above.
        Win = CheckWinGame();
        if (Win)
        {
            FxWinP.SetActive(true);

            AudioController.Play("win");
            // Region i takes colors[i], capped at the last entry, so index 0 is never used and
            // every region beyond 6 turns red.
            List<Color> colors = new List<Color>()
            {
                Color.yellow, //没用
                Color.gray,
                Color.green,
                Color.blue,
                Color.black,
                Color.grey,
                Color.red,
            };

            for (int i = 1; i <= _maxArea; i++)
            {
                List<Blank> temps = Blanks.Where(p => p.Area == i).ToList();
                var color = colors[Mathf.Min(i, colors.Count - 1)];

                foreach (Blank com in temps)
                {
                    com.GoWinTip(color);
                }
            }

            // In editor sessions the mode is switched to Editor here, so the switch below takes
            // the Editor branch and saves the stage.
            if (GameData.Instance.IsEditor)
            {
                GameData.GameModel = GameModel.Editor;
            }

            // Test runs stop after the visual feedback, with no saving or reporting.
            if (GameData.Instance.IsTest)
            {
                return false;
            }

            FxWinP.SetActive(true);
            LeanTween.delayedCall(3, () => { FxWinP.SetActive(false); });

            // Shares the drawn path list. pathIndexes maps each path slot to its index in
            // CanWalkSlots, the form sent with FinishMap.
            WinPath = DrawControl.Instance.PassedPoints;
            List<int> pathIndexes = WinPath.Select(p => CanWalkSlots.IndexOf(p)).ToList();

            var curGameModel = GameData.GameModel;

            switch (curGameModel)
            {
                // Progress only advances when the player wins at or beyond the highest unlocked
                // stage; replays of earlier stages just move CurStage on.
                case GameModel.Noraml:
                {
                    DragPoint.Instance.Show(false, false);
						GameView.Instance.ShowButton (false);

                    // Captured before MaxStage and CurStage change below, so the delayed tip shows
                    // the values from the moment of winning.
                    var curStage = StageManager.Instance.Stage;
                    var wonMaxStage = GameData.PlayerData.MaxStage;
                    LeanTween.delayedCall(0.2f, () =>
                    {
					    GameView.Instance.GoWinAni();
                        GameView.Instance.GoTips(curStage, wonMaxStage);
                    });

                        if (GameData.Instance.CurStage < GameData.PlayerData.MaxStage)
                        {
                            //do nothing
                        }
                        else
                        {
                            var maxStage = GameData.PlayerData.MaxStage;
                            // Guards the StageScore index, and only a positive score is animated.
                            if (GameData.StageScore.Count - 1 >= maxStage)
                            {
                                var score = GameData.StageScore[maxStage];
                                if (score > 0)
                                {
                                    LeanTween.delayedCall(2.2f, () => { GameView.Instance.GoScoreAni(score); });
                                }
                            }


                            WebApiManager.FinishStage(GameData.PlayerData.MaxStage, (res) =>
                            {
                                Debug.Log("WebApiManager.FinishStage 开启关卡:" +GameData.PlayerData.MaxStage );
                                GameData.StoreData();
                            }, e =>
                            {
                                Debug.LogError("保存普通关卡出错:" + e.Msg);
                            });


                            // Unlocks the stage after the one just won, capped at 100. For
                            // example, winning stage 100 keeps MaxStage at 100.
                            GameData.PlayerData.MaxStage = curStage + 1;

                            //封顶一百关
                            GameData.PlayerData.MaxStage = Mathf.Min(100, GameData.PlayerData.MaxStage);

                            GameData.StoreData();
                        }

                    // Uses the stage captured from StageManager, not the previous
                    // GameData.Instance.CurStage.
                    GameData.Instance.CurStage = curStage + 1;
                break;
            }
                case GameModel.Pvp:
                {
                    var mapId = StageManager.Instance.CurPvpMapConfig.MapGuid;
                    int finishTime = StageManager.Instance.GetFinishTime();

                // Score before the server call. The success callback subtracts it from ScorePuzzle
                // to get the amount gained.
                var sourceScore = GameData.LastPuzzleScore;

                var playerCraftScore = StageManager.Instance.CurPvpMapConfig.PlayerCraftScore;

        			// A timed-out round, or one where the answer was viewed on a map whose
        			// PlayerCraftScore is at least 2000, shows the win animation without
        			// submitting the result.
        			if (GameView.Instance.TimeOut || (GameView.Instance.HasCheckResult && playerCraftScore >= 2000))
                    {
                        Debug.Log("使用了查看答案或者超时");
                        DragPoint.Instance.Show(false, false);
						GameView.Instance.ShowButton (false);

                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameView.Instance.GoWinAni();
                        });
                        break;
                    }

                        LoadingView.Instance.Show(true);
                        // The loading view stays up until either callback runs. Both callbacks end
                        // with the win animation; only success adds the score animation.
                        WebApiManager.FinishMap(mapId, finishTime, pathIndexes, (res) =>
                        {
                            LoadingView.Instance.Show(false);
                            DragPoint.Instance.Show(false, false);
							GameView.Instance.ShowButton (false);
                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameView.Instance.GoWinAni();
                        });



                    // Read when the callback runs. For example, 1250 now against 1200 before gives
                    // an animated gain of 50.
                    var currentScore = GameData.PlayerData.ScorePuzzle;
                    var addscore = currentScore - sourceScore;
                    LeanTween.delayedCall(2.2f, () =>
            				{
					    GameView.Instance.GoScoreAni(addscore);
            				});
                        }, error =>
                        {
                        LoadingView.Instance.Show(false);

                        Debug.LogError(error.Msg);
                        DragPoint.Instance.Show(false, false);
							GameView.Instance.ShowButton (false);
                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameView.Instance.GoWinAni();
                        });
                    });

                    break;
                }
                case GameModel.Build:
                {
                    Debug.LogError("保存地图数据");
                    break;
                }
                case GameModel.BuildRun:
                {
                    EditorView.Instance.SaveSucess();
                    DragPoint.Instance.Show(false, true);
                    break;
                }
                case GameModel.Editor:
                {
                    StageManager.Instance.SaveToFile();
                   
                    Debug.Log("成功保存关卡");
                    break;
                }
                case GameModel.Wanted:
                {
					// Unlike Pvp, viewing the answer here blocks submission whatever the map's
					// score.
					if (GameView.Instance.TimeOut || GameView.Instance.HasCheckResult)
					{
						Debug.Log ("使用了查看答案或者超时");
						DragPoint.Instance.Show (false, false);
							GameView.Instance.ShowButton (false);
						LeanTween.delayedCall(0.2f, () =>
						{
							GameView.Instance.GoWinAni ();
						});
						break;
					}

                    LoadingView.Instance.Show(true);

                    var mapId = StageManager.Instance.CurPvpMapConfig.MapGuid;
                    int finishTime = StageManager.Instance.GetFinishTime();
                    var sourceScore = (int) GameData.PlayerData.Diamond;

                    Debug.Log("游戏用时:" + finishTime);
                        WebApiManager.FinishMap(mapId, finishTime, pathIndexes, (res) =>
                        {
                            LoadingView.Instance.Show(false);
                            DragPoint.Instance.Show(false, false);
							GameView.Instance.ShowButton (false);
                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameView.Instance.GoWinAni();
                        });
                        }, error =>
                        {
                            LoadingView.Instance.Show(false);

                            Debug.LogError(error.Msg);
                            DragPoint.Instance.Show(false, false);
							GameView.Instance.ShowButton (false);
                        LeanTween.delayedCall(0.2f, () =>
                        {
                            GameView.Instance.GoWinAni();
                        });
                        });
                        break;
                }
            }
        }
        else
        {
            // A failed check only plays the error sound; warnings were already raised by the
            // individual checks.
            AudioController.Play("error");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Clamps the stage to 1..101, fades the screen in over 1.1 s and rebuilds inside the fade
    /// callback. At 1.7 s it starts a 0.6 s fade-out that ends with the grid blink. The rebuild
    /// therefore happens while the screen is covered, as long as the fade-in callback fires before
    /// the 1.7 s call.
    /// </summary>
    public void GoStage(int stage)
    {
        stage = Mathf.Clamp(stage, 1, 101);
        ScreenFadeMgr.Instance.FadeIn(1.1f, () =>
        {
            GameView.Instance.ShowButton(true);
            GameView.Instance.ClearAni();

            UnSpawnAllPre();

            StageManager.Instance.LoadStage(stage);

            if (DragPoint.Instance != null)
            {
                DragPoint.Instance.Init();
                HandTeach.Instance.Go();
            }
        });

        LeanTween.delayedCall(1.7f, () =>
        {
            ScreenFadeMgr.Instance.FadeOut(0.6f, GoGridAni);
        });
    }

    /// <summary>
    /// Hiding returns pooled objects and turns both backgrounds off. Showing in Pvp, Wanted or
    /// Noraml uses the game background. Every other mode uses the editor background and moves Table
    /// and GameFloor to the editor layout.
    /// </summary>
    public void Show(bool b)
    {
        if (!b)
        {
            UnSpawnAllPre();
            GameEditorBg.SetActive(false);
            GameBg.SetActive(false);
        }
        else if (GameData.GameModel == GameModel.Pvp || GameData.GameModel == GameModel.Wanted ||
                 GameData.GameModel == GameModel.Noraml)
        {
            GameBg.SetActive(true);
            GameEditorBg.SetActive(false);
            GameFloor.position = new Vector3(0, -0.26f, 2);
        }
        else
        {
            GameEditorBg.SetActive(true);
            GameBg.SetActive(false);
            Table.transform.position = new Vector3(-2.982f, -1.66f, 0.2f);
            GameFloor.position = new Vector3(0, 1.3f, 2);
        }

        GameFloor.gameObject.SetActive(b);
        Table.gameObject.SetActive(b);
    }

    /// <summary>
    /// Returns every spawned object of the three pools the board uses, including miss images, to
    /// its pool.
    /// </summary>
    private void UnSpawnAllPre()
    {
        var misspool = PoolManager.Instance.GetPool("MissImage");
        var slotpool = PoolManager.Instance.GetPool("Prefab40x40");
        var blankpool = PoolManager.Instance.GetPool("Prefab120x120");

        misspool.UnSpawnAll();
        slotpool.UnSpawnAll();
        blankpool.UnSpawnAll();
    }

    /// <summary>
    /// Each check is evaluated before the results are combined, so each can raise its own warning
    /// on the same attempt. NearDisable processing runs first because the later checks skip
    /// disabled blanks.
    /// </summary>
    private bool CheckWinGame()
    {
        CheckNearDiableBlank(Blanks);

        bool needPassedResult = CheckNeedPassedPoint(Blanks);

        List<Blank> comList = new List<Blank>();
        // Active MissSelf blanks are left out of the odd, separation and shape checks; disabled
        // ones stay in.
        foreach (Blank com in Blanks)
        {
            if (com.SymbolType == SymbolType.MissSelf && !com.BeDisable)
            {
                continue;
            }

            comList.Add(com);
        }

        var oddResult = CheckOddRune(comList);

        var seResult = CheckSeparate(comList);

        var shapResult = CheckShape(comList);


        if (needPassedResult && oddResult && seResult && shapResult)
        {
            return true;
        }

        return false;
    }

    private bool CheckNeedPassedPoint(List<Blank> blanks)
    {
        List<Vector2> ignorVe2Point = new List<Vector2>();
        // An active IgnorNeedPoint blank exempts every required slot whose coordinates lie in the
        // MyArea of any blank in its region.
        var ignoreBlanks = blanks.Where(p => p.SymbolType == SymbolType.IgnorNeedPoint && !p.BeDisable).ToList();
        foreach (Blank ignorCom in ignoreBlanks)
        {
            var area = ignorCom.Area;
            var comList = blanks.Where(p => p.Area == area).ToList();
            foreach (Blank com in comList)
            {
                ignorVe2Point.AddRange(com.MyArea);
            }
        }

        var needPassedSlots = NeedPassedSlot.Where(p => !ignorVe2Point.Contains(p.PosXy)).ToList();


        List<Slot> targetPath = DrawControl.Instance.PassedPoints;
        // Stops at the first required slot the path missed, warns on it and fails.
        foreach (var need in needPassedSlots)
        {
            var com = need.GetComponent<Slot>();
            if (targetPath.Exists(p => p.PosXy == com.PosXy))
            {
                continue;
            }

            com.Warning();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes one type1 and one type2 per pass until either is gone, mutating and returning the
    /// same list. Example: [Sun, Sun, SunDark, Moon] with Sun and SunDark becomes [Sun, Moon].
    /// </summary>
    private List<SymbolType> OffsetSymbol(List<SymbolType> list, SymbolType type1, SymbolType type2)
    {
        while (true)
        {
            if (list.Exists(p => p == type1) && list.Exists(q => q == type2))
            {
                list.Remove(type1);
                list.Remove(type2);
            }
            else
            {
                return list;
            }
        }
    }

    /// <summary>
    /// Each active NeedOdd requires an odd blank count for its region in comList. A region of 3
    /// passes and one of 4 fails. The count includes unmarked and disabled blanks but not active
    /// MissSelf ones.
    /// </summary>
    private bool CheckOddRune(List<Blank> comList)
    {
        var odds = comList.Where(p => !p.BeDisable && p.SymbolType == SymbolType.NeedOdd).ToList();
        foreach (Blank odd in odds)
        {
            var myArea = odd.Area;
            var list = comList.Where(p => p.Area == myArea).ToList();
            int count = list.Count;
            if (count % 2 == 1)
            {
                //do nothing
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Symbols below DisableAnyPoint in SymbolType's order are the separation marks. After
    /// light/dark pairs cancel, any region still holding two or more of them must hold only one
    /// kind. Example: Sun, SunDark, Moon leaves [Moon] and passes; Sun, Moon fails and warns the
    /// Sun blank.
    /// </summary>
    private bool CheckSeparate(List<Blank> comList)
    {
        var separates = comList.Where(p => !p.BeDisable && p.SymbolType != SymbolType.None && p.SymbolType < SymbolType.DisableAnyPoint)
            .ToList();

        for (int i = 1; i <= _maxArea; i++)
        {
            List<Blank> areas = separates.Where(p => p.Area == i).ToList();

            if (areas.Count < 2)
            {
                continue;
            }

            var symbols = areas
                .Select(p => p.SymbolType)
                .ToList();

            symbols = OffsetSymbol(symbols, SymbolType.Sun, SymbolType.SunDark);
            symbols = OffsetSymbol(symbols, SymbolType.Moon, SymbolType.MoonDark);
            symbols = OffsetSymbol(symbols, SymbolType.Star, SymbolType.StarDark);

            if (symbols.Count < 2)
            {
                continue;
            }

            var firstSym = symbols[0];

            var mixed = symbols.Any(p => p != firstSym);

            if (mixed)
            {
                var first = areas.FirstOrDefault(p => p.SymbolType == firstSym);
                if (first != null)
                {
                    first.Warning();
                }

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Cleared before each region is matched in CheckShape, so entries never carry over between
    /// regions.
    /// </summary>
    public static Dictionary<List<Blank>, MatchOutInto> StoreMatchInfo = new Dictionary<List<Blank>, MatchOutInto>();

    /// <summary>
    /// Fails on the first region whose shape runes cannot be satisfied. Regions are numbered
    /// 1.._maxArea as set by CheckResult.
    /// </summary>
    private bool CheckShape(List<Blank> comList)
    {
        for (int i = 1; i <= _maxArea; i++)
        {
            StoreMatchInfo.Clear();
            List<Blank> areas = comList.Where(p => p.Area == i).ToList();
            bool matched = MatchArea(areas);
            if (matched)
            {
                //do nothing
            }
            else
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// When any NearDisable exists, all disable flags are recomputed. Each NearDisable disables
    /// itself and every marked, non-NearDisable blank among its eight neighbours in the same
    /// region. Example: a NearDisable at (1, 1) disables a Sun at (2, 2) in its region, but not one
    /// in another region. With no NearDisable present, flags are left as they were.
    /// </summary>
    private void CheckNearDiableBlank(List<Blank> list)
    {
        var nearDisables = list
            .Where(p => p.SymbolType == SymbolType.NearDisable)
            .ToList();
        if (nearDisables.Count == 0)
        {
            return;
        }

        foreach (Blank com in list)
        {
            com.BeDisable = false;
        }


        foreach (Blank com in nearDisables)
        {
            com.BeDisable = true;

            var willCheckPos = new List<Vector2>()
            {
                com.PosXy + new Vector2(1, 0),
                com.PosXy + new Vector2(1, 1),
                com.PosXy + new Vector2(0, 1),
                com.PosXy + new Vector2(-1, 1),
                com.PosXy + new Vector2(-1, 0),
                com.PosXy + new Vector2(-1, -1),
                com.PosXy + new Vector2(0, -1),
                com.PosXy + new Vector2(1, -1),
            };

            foreach (Vector2 pos in willCheckPos)
            {
                Blank blank = this.GetBlank(pos);
                if (blank == null)
                {
                    continue;
                }

                if (blank.Area != com.Area)
                {
                    continue;
                }

                if (blank.SymbolType == SymbolType.None)
                {
                    continue;
                }

                if (blank.SymbolType == SymbolType.NearDisable)
                {
                    continue;
                }

                blank.BeDisable = true;
            }
        }
    }

    /// <summary>
    /// Decides whether one region satisfies its shape runes. ShapCopy and ShapSub may each appear
    /// at most once: copy adds a duplicate of one shape and sub drops one shape, and every choice
    /// is tried. Each DisableAnyPoint lets the shapes' total cells exceed the region size by one.
    /// </summary>
    private bool MatchArea(List<Blank> areas)
    {
        var copyMatches = areas
            .Where(p => !p.BeDisable && p.SymbolType >= SymbolType.ShapCopy && p.SymbolType <= SymbolType.IgnorNeedPoint)
            .ToList();

        // Relies on SymbolType's declared order: shapes sit below MissSelf, and
        // ShapCopy..IgnorNeedPoint spans shapes and the special runes.
        List<Blank> shaps = copyMatches.Where(p => p.SymbolType < SymbolType.MissSelf).ToList();
        if (copyMatches.Count == 0)
        {
            return true;
        }

        // A lone special rune (MissSelf or later) imposes nothing.
        if (copyMatches.Count == 1 && copyMatches[0].SymbolType >= SymbolType.MissSelf)
        {
            return true;
        }

        var copyCount = copyMatches.Count(p => p.SymbolType == SymbolType.ShapCopy);
        var subCount = copyMatches.Count(p => p.SymbolType == SymbolType.ShapSub);
        var disableCount = copyMatches.Count(p => p.SymbolType == SymbolType.DisableAnyPoint);

        if (copyCount > 1)
        {
            return false;
        }

        if (subCount > 1)
        {
            return false;
        }

        if (shaps.Count == 0)
        {
            return true;
        }

        // Reaching here with exactly two runes means one shape plus one ShapSub, which removes it
        // and leaves nothing to place.
        if (copyMatches.Count == 2)
        {
            if (copyMatches.Any(p => p.SymbolType == SymbolType.ShapSub))
            {
                return true;
            }
        }

        //自由方块匹配
        var shapMatches = new List<ShapMatch>();

        var shapBlanks = copyMatches.Where(p => p.SymbolType < SymbolType.MissSelf).ToList();
        foreach (Blank mustCom in shapBlanks)
        {
            ShapMatch match = new ShapMatch(mustCom);
            shapMatches.Add(match);
        }

        // Passed to MatchShapLink through fields, not parameters.
        HasDisablePointRune = copyMatches.Exists(p => p.SymbolType == SymbolType.DisableAnyPoint);
        CountDisablePointRune = copyMatches.Count(p => p.SymbolType == SymbolType.DisableAnyPoint);

        Blank copy = copyMatches.FirstOrDefault(p => p.SymbolType == SymbolType.ShapCopy);
        Blank sub = copyMatches.FirstOrDefault(p => p.SymbolType == SymbolType.ShapSub);

        if (copy != null || sub != null)
        {
            if (copy != null && sub != null)
            {
                // With both copy and sub, every pairing of a duplicated shape with one removed
                // original is tried. For shapes A and B, A' is added with A or B removed, then B'
                // is added with A or B removed.
                var copySources = shapMatches.ToList();
                var subTargets = shapMatches.ToList();
                for (int i = 0; i < copySources.Count; i++)
                {
                    var symbolType = copySources[i].Symbol;
                    var newCopyFree = new ShapMatch(copy, symbolType);

                    for (int j = 0; j < subTargets.Count; j++)
                    {
                        var subMatch = subTargets[j];
                        var candidates = shapMatches.ToList();
                        candidates.Add(newCopyFree);
                        candidates.Remove(subMatch);
                        var matched = MatchShapLink(candidates, areas);
                        if (matched)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            else if (copy != null)
            {
                // Copy only: each shape is duplicated in turn, anchored on the copy blank, and the
                // enlarged set is packed.
                var copySources = shapMatches.ToList();

                for (int i = 0; i < copySources.Count; i++)
                {
                    var symbolType = copySources[i].Symbol;
                    var copyMatch = new ShapMatch(copy, symbolType);
                    var candidates = shapMatches.ToList();
                    candidates.Add(copyMatch);
                    var matched = MatchShapLink(candidates, areas);
                    if (matched)
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Sub only: each shape is dropped in turn before packing.
                var subMatches = shapMatches.ToList();

                foreach (var subMatch in subMatches)
                {
                    var candidates = shapMatches.ToList();
                    candidates.Remove(subMatch);
                    var matched = MatchShapLink(candidates, areas);
                    if (matched)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        return MatchShapLink(shapMatches, areas);
    }

    /// <summary>
    /// Checks that the shapes' total cells fit the region exactly, allowing one extra cell per
    /// DisableAnyPoint, then packs them. Example: a region of 6 blanks with shapes of 4 and 3 cells
    /// and one DisableAnyPoint gives 7 - 1 = 6, so packing is attempted; without the rune the sizes
    /// differ and it fails at once.
    /// </summary>
    private bool MatchShapLink(List<ShapMatch> shapMatches, List<Blank> areas)
    {
        if (shapMatches.Count == 0)
        {
            return true;
        }

        // Larger shapes come first, and simpler ones come first among equals; GoMatch tries them
        // in this order.
        shapMatches = shapMatches
            .OrderByDescending(p => p.Count)
            .ThenBy(p => p.Complexity).ToList();

        //方块数量超过区域尺寸
        var sum = shapMatches.Sum(p => p.Count);

        if (HasDisablePointRune)
        {
            // When the disable runes cover all shape cells, nothing needs placing.
            if (sum - CountDisablePointRune <= 0)
            {
                return true;
            }

            //区域数量跟方块数量相等
            if (areas.Count != sum - CountDisablePointRune)
            {
                return false;
            }
        }
        else
        {
            if (areas.Count != sum)
            {
                return false;
            }
        }

        if (HasDisablePointRune)
        {
            var matched = GoMatch(shapMatches, new List<List<Blank>>() {areas});
            if (matched)
            {
                return true;
            }

            // With disable runes, a second attempt orders equal-sized shapes by descending
            // complexity.
            var shapLast = shapMatches
                .OrderByDescending(p => p.Count)
                .ThenByDescending(p => p.Complexity)
                .ToList();
            return GoMatch(shapLast, new List<List<Blank>>() {areas});
        }

        return GoMatch(shapMatches, new List<List<Blank>>() {areas});
    }

    /// <summary>
    /// Depth-first packing. It places the first shape in one remaining region piece, takes the
    /// leftover pieces from ShapMatch.Match and recurses on the other shapes. It succeeds as soon
    /// as one chain places every shape; the last shape only needs to match some piece.
    /// </summary>
    private bool GoMatch(List<ShapMatch> shapMatches, List<List<Blank>> areas)
    {
        List<List<Blank>> outAreas;
        if (shapMatches.Count == 1)
        {
            var lastMatch = shapMatches[0];
            var lastSuccess = areas.Any(p => lastMatch.Match(p, out outAreas));
            return lastSuccess;
        }
        else
        {
            foreach (var areaList in areas) //方块放好后溢出来的剩余区域
            {
                //取得第一个shap方块
                ShapMatch firstShap = shapMatches[0];

                //剩余方块放正确后得到的状态方块回传放下一关安放
                List<ShapMatch> restShaps = shapMatches.ToList();
                restShaps.RemoveAt(0);

                bool placed = firstShap.Match(areaList, out var outAreasInner);
                if (placed)
                {
                    bool result = GoMatch(restShaps, outAreasInner);
                    if (result)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Recursive flood fill that tags com with the current region number and spreads to neighbours
    /// reachable through an unpassed gap. The equality check stops revisits, so recursion depth is
    /// bounded by the number of blanks.
    /// </summary>
    private void SetBlankArea(Blank com)
    {
        com.Area = _maxArea;
        var nears = GetNearBlank(com);

        foreach (var near in nears)
        {
            //如果自己已经是标记过的区域,就不需要再去标记了
            if (near.Area == com.Area)
            {
                continue;
            }

            SetBlankArea(near);
        }
    }

    /// <summary>
    /// A neighbour counts only if the slot two steps from this blank's centre, which is the gap
    /// between the two blocks, is on the board, not passed and not on the border. Example: a blank
    /// centred at (2, 2) checks slot (4, 2) for its right neighbour; its left check reaches edge
    /// slot (0, 2), so it never links that way.
    /// </summary>
    private IEnumerable<Blank> GetNearBlank(Blank blank)
    {
        List<Blank> comList = new List<Blank>();
        var center = blank.PosAtTableXy;

        Vector2 up = center + new Vector2(0, 2);
        Vector2 down = center + new Vector2(0, -2);
        Vector2 left = center + new Vector2(-2, 0);
        Vector2 right = center + new Vector2(2, 0);

        bool upFl = CheckNearBlankInArea(up);
        bool downFl = CheckNearBlankInArea(down);
        bool leftFl = CheckNearBlankInArea(left);
        bool rightFl = CheckNearBlankInArea(right);

        if (upFl)
        {
            comList.Add(GetNearBlank(blank, Direct.Up));
        }

        if (downFl)
        {
            comList.Add(GetNearBlank(blank, Direct.Down));
        }

        if (leftFl)
        {
            comList.Add(GetNearBlank(blank, Direct.Left));
        }

        if (rightFl)
        {
            comList.Add(GetNearBlank(blank, Direct.Right));
        }

        comList = comList.Where(p => p != null).ToList();

        return comList;
    }

    /// <summary>
    /// A passed slot or a border slot separates blanks, and a coordinate off the board returns
    /// false.
    /// </summary>
    private bool CheckNearBlankInArea(Vector2 pos)
    {
        Slot target = GetSlot(pos);
        if (target == null)
        {
            return false;
        }

        if (target.Passed)
        {
            return false;
        }

        if (target.IsEdge)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Finds the adjacent blank by blank coordinates. Up increases y as in slot coordinates, so the
    /// result is the blank across the gap tested above.
    /// </summary>
    private Blank GetNearBlank(Blank blank, Direct direct)
    {
        if (direct == Direct.None)
        {
            return null;
        }

        Vector2 willMovePos = blank.PosXy;
        switch (direct)
        {
            case Direct.Left:
                willMovePos += new Vector2(-1, 0);
                break;
            case Direct.Right:
                willMovePos += new Vector2(+1, 0);
                break;
            case Direct.Up:
                willMovePos += new Vector2(0, +1);
                break;
            case Direct.Down:
                willMovePos += new Vector2(0, -1);
                break;
        }


        GameObject go = BlankObjects.FirstOrDefault(p => p.GetComponent<Blank>().PosXy == willMovePos);
        if (go != null)
        {
            return go.GetComponent<Blank>();
        }

        return null;
    }

    /// <summary>
    /// Shows the path either immediately or as an animated reveal. The animated reveal first stops
    /// any coroutines on this component, so an earlier reveal does not keep running. Hiding is
    /// always immediate.
    /// </summary>
    public void ShowWinPath(bool show = true, bool immediate = false)
    {
        if (show)
        {
            if (immediate)
            {
                ShowPath(true);
            }
            else
            {
                StopAllCoroutines();
                StartCoroutine(ShowPathAni());
            }
        }
        else
        {
            ShowPath(false);
        }
    }

    /// <summary>
    /// WinPathStore holds indices into CanWalkSlots. The loop skips the first and last entries
    /// (start and end) and fades the rest to 30% opacity.
    /// </summary>
    public void SetPathAlph()
    {
        for (int i = 1; i < WinPathStore.Count - 1; i++)
        {
            var com = CanWalkSlots[WinPathStore[i]];
            com.ImagePass.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
        }
    }

    /// <summary>
    /// Each interior path slot shows its arrow rotated toward the next slot: right 0, up 90, left
    /// 180, down -90 degrees. When GetDirect returns None, the rotation keeps its previous value.
    /// </summary>
    public void ShowPath(bool b = true)
    {
        if (b == false)
        {
            for (int i = 1; i < WinPathStore.Count - 1; i++)
            {
                var com = CanWalkSlots[WinPathStore[i]];
                com.ImagePass.SetActive(b);
            }
        }
        else
        {
            for (int i = 1; i < WinPathStore.Count - 1; i++)
            {
                var slot = CanWalkSlots[WinPathStore[i]];
                var next = CanWalkSlots[WinPathStore[i + 1]];

                var direct = GetDirect(slot, next);
                slot.ImagePass.SetActive(true);

                slot.ImagePass.transform.localScale = Vector3.one;
                switch (direct)
                {
                    case Direct.Left:
                        slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 180);
                        break;
                    case Direct.Right:
                        slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 0);
                        break;
                    case Direct.Up:
                        slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 90);
                        break;
                    case Direct.Down:
                        slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, -90);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Reveals the arrows one at a time, 0.1 s apart, each growing from 0.1 to full scale over 0.3
    /// s with an OutBack ease, so neighbouring pops overlap. Opacity is reset to full in case
    /// SetPathAlph dimmed it. Paths shorter than three entries show nothing.
    /// </summary>
    private IEnumerator ShowPathAni()
    {
        for (int i = 1; i < WinPathStore.Count - 1; i++)
        {
            var slot = CanWalkSlots[WinPathStore[i]];
            var next = CanWalkSlots[WinPathStore[i + 1]];

            var direct = GetDirect(slot, next);

            slot.ImagePass.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);


            switch (direct)
            {
                case Direct.Left:
                    slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 180);
                    break;
                case Direct.Right:
                    slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case Direct.Up:
                    slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, 90);
                    break;
                case Direct.Down:
                    slot.ImagePass.transform.localEulerAngles = new Vector3(0, 0, -90);
                    break;
            }

            slot.ImagePass.SetActive(true);
            slot.ImagePass.transform.localScale = Vector3.one * 0.1f;
            slot.ImagePass.transform.DOScale(Vector3.one * 1, 0.3f)
                .SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Plays a blink wave from the first walkable slot, one wave every 0.04 s. Waves advance only
    /// right and up over walkable slots, so wave k holds the walkable slots with x + y = k + 1. On
    /// a 13x13 board that is 24 waves, the last at 0.92 s. The start slot itself does not blink.
    /// </summary>
    public void GoGridAni()
    {
        var first = CanWalkSlots[0];
        var full = GetBlinkList(new List<Slot>() {first});

        for (int i = 0, len = full.Count; i < len; i++)
        {
            var list = full[i];
            // Each callback captures its own wave, because list is declared inside the loop.
            LeanTween.delayedCall(i * 0.04f, () =>
            {
                foreach (Slot slot in list)
                {
                    slot.GoBlinkAni();
                }
            });
        }

        AudioController.Play("神秘光感");
    }

    /// <summary>
    /// 传入start调动duoghua
    /// </summary>
    private List<List<Slot>> GetBlinkList(List<Slot> curlist)
    {
        // Collects successive waves until one comes back empty. This ends because steps only go
        // right or up, and GetSlot returns null past the last row and column.
        List<List<Slot>> full = new List<List<Slot>>();

        var starts = curlist;
        while (true)
        {
            List<Slot> nears = FindNearBlinkslot(starts);
            if (nears.Count == 0)
            {
                break;
            }

            full.Add(nears);

            starts = nears;
        }

        return full;
    }

    /// <summary>
    /// Duplicates within a wave are dropped, since one slot can be the right neighbour of one slot
    /// and the up neighbour of another.
    /// </summary>
    private List<Slot> FindNearBlinkslot(List<Slot> curSlots)
    {
        List<Slot> slots = new List<Slot>();
        foreach (Slot now in curSlots)
        {
            Vector2 rightPos = now.PosXy + new Vector2(1, 0);
            Vector2 upPos = now.PosXy + new Vector2(0, 1);

            Slot rightSlot = GetSlot(rightPos);
            Slot upSlot = GetSlot(upPos);

            if (rightSlot != null && !rightSlot.IsBlankArea)
            {
                if (!slots.Contains(rightSlot))
                {
                    slots.Add(rightSlot);
                }
            }

            if (upSlot != null && !upSlot.IsBlankArea)
            {
                if (!slots.Contains(upSlot))
                {
                    slots.Add(upSlot);
                }
            }
        }

        return slots;
    }

    /// <summary>
    /// Horizontal movement takes priority over vertical, and only the sign matters, so non-adjacent
    /// slots still get a direction. Identical positions give None.
    /// </summary>
    private Direct GetDirect(Slot from, Slot to)
    {
        Vector2 src = from.PosXy;
        Vector2 newTarget = to.PosXy;

        Vector2 delta = newTarget - src;
        float x = delta.x;
        float y = delta.y;

        if (x > 0)
        {
            return Direct.Right;
        }
        else if (x < 0)
        {
            return Direct.Left;
        }

        if (y > 0)
        {
            return Direct.Up;
        }
        else if (y < 0)
        {
            return Direct.Down;
        }

        return Direct.None;
    }
}
