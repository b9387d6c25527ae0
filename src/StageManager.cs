/*
 * Loads stage layouts into the GridManager and captures the grid back into a StageConfig. A
 * stage's JSON is loaded from Resources, deserialized and passed to LoadMap, which rebuilds the
 * table before marking slots and blanks by index. GetStageConfigFromMap does the reverse, turning
 * slot references into indices, and both the file save and the player-data save use it. A
 * coroutine also counts play time in whole seconds.
 */
using System.Collections;
using System.Linq;
using Assets.zScripts;
using Newtonsoft.Json;
using UnityEngine;
public class StageManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static StageManager Instance;
    public int Stage = 1;
    public GridManager GridManager;
    public int RewardScore = 1;
    public int FinishTime;
    public StageConfig CurPvpMapConfig;
    private StageConfig _stageConfig;

    private void Awake() {
        Instance = this;
    }

    private void Start() {

    }

    public string ConfigPath {
        get {
            // A path under the project's data folder, used for writing and for the not-found log.
            // Loading goes through Resources instead.
            return Application.dataPath + "/Resources/StageConfig/Stage" + Stage+ ".json";
        }
    }

    public StageConfig GetStageConfigFromFile() {
        // Stage numbers above 100 load Stage100, so Stage 120 loads Stage100's layout.
        var stage = Mathf.Min(100, Stage);
        var json = Resources.Load<TextAsset>("StageConfig/Stage" + stage);
        if (json == null) {
            Debug.Log("没有找到配置文件:" + ConfigPath);
            // Clearing the cached config is what lets LoadStage detect the missing asset.
            _stageConfig = null;
            return null;
        }
        _stageConfig = JsonConvert.DeserializeObject<StageConfig>(json.ToString());
        return _stageConfig;
    }

    public void LoadMap(StageConfig config, TableType tableType = TableType.Table4X4) {
        if (config == null) return;
        CurPvpMapConfig = config;
        RewardScore = config.RewardsScore;
        GridManager.TableType = tableType;
        // Runs before the loops below, which read CanWalkSlots and Blanks by position.
        GridManager.CreatTable();
        GridManager.SetStartPos();
        GridManager.SetEndPos();
        GridManager.WinPathStore = config.WinPath;

        foreach (var p in config.NeedPassedPoint) {
            var slot = GridManager.CanWalkSlots[p];
            // Null slots and slots already in NeedPassedSlot are skipped, so a duplicate index
            // doesn't mark a slot twice.
            if (slot == null || GridManager.NeedPassedSlot.Contains(slot)) continue;
            slot.SetIsNeedPassed();
        }
        foreach (var p in config.NotWalkablePoint) {
            var slot = GridManager.CanWalkSlots[p];
            if (slot == null) continue;
            slot.SetNotWalkable();
        }
        foreach (var info in config.BlankInfo) {
            var index = info.Key;
            var type = info.Value;
            var blank = GridManager.Blanks[index];
            if (blank == null) continue;
            blank.SymbolType = type;
            blank.SetSymbol();
        }
    }

    [ContextMenu("Load Stage")]
    public void LoadStage() {
       
        GetStageConfigFromFile();
        // With no config asset for this stage, loading stops here and the grid is left untouched.
        if (_stageConfig == null) {
            Debug.Log("已经通关！！！");
            return;
        }
        LoadMap(_stageConfig, _stageConfig.TableType);
    }

    public void LoadStage(int stage) {
        Stage = stage;
        LoadStage();
    }

    [ContextMenu("Save Stage")]
    public void SaveToFile() {
        var mapConfig = GetStageConfigFromMap();
        var jsonStr = JsonConvert.SerializeObject(mapConfig, Formatting.Indented);
        System.IO.File.WriteAllText(ConfigPath, jsonStr);
    }

    public StageConfig GetStageConfigFromMap() {
        var mapConfig = new StageConfig();
        mapConfig.TableType = GridManager.TableType;
        // Each slot reference becomes its position in CanWalkSlots, the form LoadMap reads back.
        mapConfig.NeedPassedPoint = GridManager.NeedPassedSlot.Select(p => GridManager.CanWalkSlots.IndexOf(p)).ToList();
        mapConfig.NotWalkablePoint = GridManager.NotWalkableSlots.Select(p => GridManager.CanWalkSlots.IndexOf(p)).ToList();
        mapConfig.WinPath = GridManager.WinPath.Select(p => GridManager.CanWalkSlots.IndexOf(p)).ToList();
        var blanks = GridManager.Blanks.Where(p => p.SymbolType != SymbolType.None);
        foreach (var blank in blanks) {
            // IndexOf gives the blank's position in Blanks, the same index LoadMap uses as the
            // dictionary key.
            var index = GridManager.Blanks.IndexOf(blank);
            mapConfig.BlankInfo.Add(index, blank.SymbolType);
        }
        return mapConfig;
    }

    public void SaveToPlayerData(int index) {
        var mapConfig = GetStageConfigFromMap();
        GameData.PlayerData.StoreMapConfig(index, mapConfig);
        GameData.StoreData();
    }

    [ContextMenu("test")]
    public void Test() {
        var pos = new Vector2();
        var json = JsonConvert.SerializeObject(pos, Formatting.Indented);
        var path = Application.persistentDataPath + "/Test.json";
        System.IO.File.WriteAllText(path, json);
        var jsonStr = System.IO.File.ReadAllText(path);
       var v = JsonConvert.DeserializeObject<Vector2>(jsonStr);
        Debug.Log(v);
    }

    public void StartTimeCounter() {
        // Stopping every coroutine first keeps only one counter running.
        StopAllCoroutines();
        FinishTime = 0;
        StartCoroutine(Counter());
    }

    private IEnumerator Counter() {
        while (true) {
            // Ticks once per second of scaled time, so FinishTime counts whole seconds: 3.5
            // seconds elapsed gives 3.
            yield return new WaitForSeconds(1);
            FinishTime++;
        }
    }
    public int GetFinishTime() {
        // Reading the time also stops the counter and any other coroutine on this component.
        StopAllCoroutines();
        return FinishTime;
    }
}
