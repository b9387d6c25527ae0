/*
 * Drives the level editor screen. Awake binds the build slots and buttons, and every time the view
 * is enabled RefreshView rebuilds the grid from the player's saved map or an empty 4x4 table. It
 * also unlocks build slots by progress and purchases, and makes the inner walkable slots
 * clickable. Pressing OK hands the grid to DragPoint for a run in GameModel.BuildRun, after which
 * SaveSucess uploads the map through WebApiManager and shows the outcome. Back returns to map
 * selection and disables slot clicks.
 */
using Assets.zScripts;
using LineDatabase.Model;
using LineWebApi.PG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditorView : MonoBehaviour
{
    public int CurEditorMap;
    /// <summary>
    /// MaxStage thresholds; each one reached frees one more build slot after the first five.
    /// </summary>
    public List<int> RuneLimit = new List<int>() { 30, 35, 40, 45, 50 };

    public int TotalRune;

    public int MaxRune;

    public int MaxlittlePoint;

    public Transform GridBuildSlot;

    public GameObject BtnBack;
    public GameObject BtnOk;
    public GameObject BtnShowWinLine;

    public GameObject ImageLineOn;
    public GameObject BtnBackToEditor;
    public GameObject DesWait;
    public GameObject DesSucess;
    public GameObject PanelEditor;
    public GameObject PanelDesMaxRune;
    public GameObject Mask;

    private string TempString;

    public static EditorView Instance;

    bool showLine;
    void Awake()
    {
        Instance = this;

        // Slots are indexed in child order, and BuildType values are handed to the first slots in
        // enum order, so there must be at least as many children as enum values.
        _slots = new List<BlankBuildSlot>();
        for (int i=0;i< GridBuildSlot.childCount;i++)
        {
            var child = GridBuildSlot.GetChild(i);
            var slot = child.GetComponent<BlankBuildSlot>();
            slot.Index = i;
            _slots.Add(slot);
        }
        var index = -1;

        foreach(var type in System.Enum.GetValues(typeof(BuildType)))
        {
            index++;
            _slots[index].BuildType = (BuildType)type;
            _slots[index].Refreh();
        }

        BtnBackToEditor.SetActive(false);
        PanelEditor.SetActive(true);
        EventTriggerListener.Get(BtnBack.gameObject).onClick = OnClickBack;
        EventTriggerListener.Get(BtnOk.gameObject).onClick = OnClickOk;
        EventTriggerListener.Get(BtnShowWinLine.gameObject).onClick = OnClickShowLine;
        EventTriggerListener.Get(Mask).onClick = OnClickMask;

        EventTriggerListener.Get(BtnBackToEditor).onClick = BackToEditor;

        // Any ChangLa event clears TempString.
        EventManager.AddEvent(EventConst.ChangLa, (EventInfo f) =>
        {
            TempString = string.Empty;
            return;
        });

    }

    void OnClickShowLine(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        showLine = !showLine;
        ShowLine(showLine);
    }

    void ShowLine(bool b)
    {
        ImageLineOn.SetActive(b);
        GridManager.Instance.ShowWinPath(b);
    }

    void BackToEditor(GameObject obj)
    {

        // Clears every turn marker left by the drawn path before the editor is rebuilt.
        var pool = PoolManager.Instance.GetPool("MissImage");
        pool.UnSpawnAll();

        RefreshView();
    }

    // Use this for initialization
    void Start()
    {
        RefreshLock();
        PanelDesMaxRune.SetActive(false);
    }

    List<BlankBuildSlot> _slots;

    /// <summary>
    /// Runs after Awake, which has already filled _slots for RefreshLock.
    /// </summary>
    private void OnEnable()
    {
        RefreshView();
    }

    private void OnDisable()
    {

    }

    public void RefreshView()
    {
        // Without player data nothing is refreshed.
        if(GameData.PlayerData == null)
        {
            return;
        }

        RefreshLock();

        DesSucess.SetActive(false);
        DesWait.SetActive(false);
        // DesWait starts 70 units down; OnClickOk tweens it up to 0.
        DesWait.transform.localPosition = new Vector3(0, -70, 0);
        GameData.GameModel = GameModel.Build;
        BtnBackToEditor.SetActive(false);
        PanelEditor.SetActive(true);
        //  订制关卡小于10步的关卡
        var mapConfig = GameData.PlayerData.GetMapConfig(CurEditorMap);
        // A missing map, or one whose WinPath has fewer than 10 entries, gets an empty 4x4 table
        // with the win line hidden.
        if (mapConfig == null || mapConfig.WinPath.Count < 10)
        {
            GridManager.Instance.CreatTable(TableType.Table4X4);

            BtnShowWinLine.SetActive(false);
            showLine = false;
            ShowLine(false);
        }
        else
        {
            //地图格子显示
            StageManager.Instance.LoadMap(mapConfig, TableType.Table4X4);
            showLine = true;
            ShowLine(true);
            BtnShowWinLine.SetActive(true);
        }

        var list = GridManager.Instance.CanWalkSlots;
        for (var i = 0; i < list.Count; i++)
        {
            // The first and last walkable slots stay unclickable.
            if (i == 0 || i == list.Count - 1)
            {
                continue;
            }
            list[i].SetClickEvent(true);

        }

        CountRune();

        if (DragPoint.Instance != null)
        {
            DragPoint.Instance.Show(false, true);
        }
        GridManager.Instance.SetPathAlph();
    }

    /// <summary>
    /// Frees the first five slots, then one more per RuneLimit reached. With MaxStage 42 the
    /// highest limit met is 40 at index 2, so index becomes 3 and slots 5 to 7 are freed; below 30
    /// none are. The last two slots are purchase slots whose state comes from BuyGoods2 and
    /// BuyGoods1.
    /// </summary>
    public void RefreshLock()
    {
        for (var i = 0; i < _slots.Count; i++)
        {
            if (i < 5)
            {
                _slots[i].Free = true;
                continue;
            }

            _slots[i].Free = false;
        }

        var maxStage = GameData.PlayerData.MaxStage;
        int index = 0; 
        for(var i=RuneLimit.Count-1;i>=0;i--)
        {
            if (maxStage >= RuneLimit[i])
            {
                index = i+1;
                break;
            }
        }
        _slots[_slots.Count-1].NeedPurchase = true;
        _slots[_slots.Count - 2].NeedPurchase = true;

        _slots[_slots.Count - 1].HasPurchase = GameData.PlayerData.BuyGoods2;
        _slots[_slots.Count - 2].HasPurchase = GameData.PlayerData.BuyGoods1;

        for (var i = 0; i < index; i++)
        {
            var slotIndex = i + 5;
            _slots[slotIndex].Free = true;
        }

        foreach(var slot in _slots)
        {
            if(slot.NeedPurchase)
            {
                slot.SetPruchaseInfo();
            }
        }
    }

    void OnClickMask(GameObject obj)
    {
        AudioController.Play("TapClose");
        Mask.SetActive(false);
    }
    public void Show(bool b)
    {
        gameObject.SetActive(b);
    }

    /// <summary>
    /// Slot clicks are switched off so the grid cannot be edited while hidden.
    /// </summary>
    void OnClickBack(GameObject obj = null)
    {
        Show(false);
        MapSelectView.Instance.Show(true);
        GridManager.Instance.Show(false);
        AudioController.Play("TapClose");
        var list = GridManager.Instance.CanWalkSlots;
        foreach (var slot in list)
        {
            slot.SetClickEvent(false);
        }
    }

    /// <summary>
    /// Switches to GameModel.BuildRun after DragPoint is initialised; the editor panel is hidden
    /// and the back-to-editor button is shown.
    /// </summary>
    void OnClickOk(GameObject obj)
    {
        //先打开自动画线
        DragPoint.Instance.Init();
        PanelEditor.SetActive(false);
        BtnBackToEditor.SetActive(true);
        DesWait.SetActive(true);
        LeanTween.moveLocalY(DesWait, 0f, 0.4f);
        AudioController.Play("Tapbutton");
        //开启验证步骤 完了后保存地图
        GameData.GameModel = GameModel.BuildRun;
    }

    /// <summary>
    /// Takes the stage config built from the current grid and uploads it under CurEditorMap; the
    /// loading view is hidden in both callbacks. On success the badge pops from scale 0.6 to 1.1
    /// over 0.4 seconds, and the WinPath count is read back from player data for the log.
    /// </summary>
    public void SaveSucess()
    {
        var mapID = Instance.CurEditorMap;

        var stageConfig = StageManager.Instance.GetStageConfigFromMap();

        LoadingView.Instance.Show(true);


        Debug.Log("保存之前:" + stageConfig.WinPath.Count);
        WebApiManager.UploadMap(mapID, stageConfig, (ServerRespone<GameUser> res) =>
        {
            Debug.Log("成功保存关卡");
            LoadingView.Instance.Show(false);
            DesSucess.SetActive(true);
            DesWait.SetActive(false);
            DesSucess.transform.localScale = Vector3.one * 0.6f;
            LeanTween.scale(DesSucess, Vector3.one * 1.1f, 0.4f).setEase(LeanTweenType.easeOutBack);

            var newConfig = GameData.PlayerData.GetMapConfig(mapID);
            Debug.Log("保存之后:" + newConfig.WinPath.Count);
        }, error =>
        {
            LoadingView.Instance.Show(false);
            Debug.Log("保存关卡失败:" + error.Msg);
        });

    }

    /// <summary>
    /// Clears the drag-over tips, then counts blanks holding a symbol into TotalRune; always
    /// returns true.
    /// </summary>
    public bool CountRune()
    {
        foreach (var blank in GridManager.Instance.Blanks)
        {
            blank.ShowDragOverTip(false);
        }
        TotalRune = GridManager.Instance.Blanks.Count((p) => p.SymbolType != SymbolType.None);
        PanelDesMaxRune.SetActive(false);
        return true;
    }
}
