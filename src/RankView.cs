/*
 * Shows a leaderboard screen with three tabs: diamonds, puzzle and craft. It fills a fixed pool of
 * row items from rank lists that other code assigns to DiamondRanks, PvpRanks and MapRanks. A
 * separate row shows the local player's own rank, score and progress, taken from
 * GameData.PlayerData. A tab click clears every row and the three top-name labels, turns on the
 * matching header object, then calls that board's refresh, which returns early while its list is
 * still null. Refresh resets the tab toggles to the first tab, then fills or blanks the player row
 * depending on whether a nickname exists.
 */
using LineDatabase.Logic;
using LineDatabase.Model;
using LineGame;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankView : MonoBehaviour {
    public static RankView Instance;
    /// <summary>
    /// Index of the selected tab in BtnTab: 0 is diamonds, 1 puzzle and 2 craft, matching the
    /// switch in OnClickBtnTab.
    /// </summary>
    public int CurIndex = 0;
    /// <summary>
    /// Row for the local player's own standing, filled from GameData.PlayerData rather than from
    /// the rank lists.
    /// </summary>
    public RankItem RankItem;
    public GameObject BtnBackToLogin;
    public Transform GridTab;
    /// <summary>
    /// Tab buttons in the child order of GridTab, so a tab's position under GridTab is its index.
    /// </summary>
    List<GameObject> BtnTab;
    public GameObject ObjWealth;
    public GameObject ObjOther;
    public GameObject BtnEditor;
    public GameObject ObjImageEditor;
    public Transform GridRankItem;
    public Text DesFirst;
    public Text DesSec;
    public Text DesThe;
    /// <summary>
    /// Pool of board rows taken from GridRankItem's children in hierarchy order; its size caps how
    /// many entries any board can show.
    /// </summary>
    List<RankItem> rankItems;
    public List<PvpRank> PvpRanks;
    public List<DiamondRank> DiamondRanks;
    public List<MapRank> MapRanks;
    void Awake() {
        Instance = this;
        rankItems = GridRankItem.GetComponentsInChildren<RankItem>().ToList();
        EventTriggerListener.Get(BtnBackToLogin).onClick = OnClickBackToLogin;
        EventTriggerListener.Get(BtnEditor).onClick = OnClickBtnEditor;
        BtnTab = new List<GameObject>();
        for (int i = 0; i < GridTab.childCount; i++) {
            GameObject g = GridTab.GetChild(i).gameObject;
            BtnTab.Add(g);
            EventTriggerListener.Get(g).onClick = OnClickBtnTab;
        }
    }
    void OnClickBtnEditor(GameObject obj) {
        Debug.Log("OnClickBtnEditor");
        SelectCountyView.Instance.Open();
    }

    void OnClickBtnTab(GameObject obj) {
        // IndexOf returns -1 for an object not in BtnTab; that value matches no case below, so
        // only the clearing runs.
        CurIndex = BtnTab.IndexOf(obj);
        ObjOther.SetActive(false);
        ObjWealth.SetActive(false);
        // The boards differ in length, so rows the new board does not fill are left empty.
        foreach (var rankItem in rankItems) {
            rankItem.Clear();
        }
        DesFirst.text = DesSec.text = DesThe.text = string.Empty;

        AudioController.Play("Tapbutton");

        switch (CurIndex) {
            case 0: {
                    ObjWealth.SetActive(true);
                    foreach (var rankItem in rankItems) {
                        // The diamond board hides each row's icon, while the other two boards show
                        // it.
                        rankItem.ImageIcon.gameObject.SetActive(false);
                    }
                    RefreshRichRank();
                    break;
                }
            case 1: {
                    ObjOther.SetActive(true);
                    foreach (var rankItem in rankItems) {
                        rankItem.ImageIcon.gameObject.SetActive(true);
                    }
                    RefreshPuzzleRank();
                    break;
                }
            case 2: {
                    ObjOther.SetActive(true);
                    foreach (var rankItem in rankItems) {
                        rankItem.ImageIcon.gameObject.SetActive(true);
                    }
                    RefreshCraftRank();
                    break;
                }
        }
    }
    /// <summary>
    /// The flag and editor prompt are refreshed every time the screen is enabled, so a country
    /// chosen elsewhere shows on return.
    /// </summary>
    void OnEnable() {
        RefreshMyCountry();
    }
    public void RefreshMyCountry() {
        string name = GameData.PlayerData.Country;
        Sprite sp = SelectCountyView.Instance.GetCountrySp(name);
        RankItem.ImageCountry.sprite = sp;

        // The editor prompt is visible exactly when the player has no country set.
        if (string.IsNullOrEmpty(GameData.PlayerData.Country)) {
            ObjImageEditor.SetActive(true);
        }
        else {
            ObjImageEditor.SetActive(false);
        }
    }
    void OnClickBackToLogin(GameObject obj) {
        gameObject.SetActive(false);
        MainView.Instance.gameObject.SetActive(true);
        AudioController.Play("TapClose");
    }
    public void RefreshRichRank() {
        // Until the data arrives nothing is drawn, and the rows stay as the tab cleared them.
        if (DiamondRanks == null)
            return;
        // Only as many entries as there are rows are shown; with 30 ranks and 10 rows the last 20
        // are dropped, and with 2 ranks rows 3 and up and DesThe stay empty.
        var min = Mathf.Min(DiamondRanks.Count, rankItems.Count);
        for (int j = 0; j < min; j++) {
            DiamondRank rank = DiamondRanks[j];
            rankItems[j].RefreshRich(rank);
            // The first three entries also fill the podium labels; with fewer entries the
            // remaining labels keep the empty text set by the tab click.
            switch (j) {
                case 0:
                    DesFirst.text = rank.NickName;
                    break;
                case 1:
                    DesSec.text = rank.NickName;
                    break;
                case 2:
                    DesThe.text = rank.NickName;
                    break;
            }
        }

        // A stored rank of 0, or of 1000 and above, is shown as ">50": a rank of 37 shows "37",
        // while 0 or 1200 shows ">50".
        if (GameData.PlayerData.RankDiamond == 0 || GameData.PlayerData.RankDiamond >= 1000) {
            RankItem.DesRank.text = ">50";
        }
        else {
            RankItem.DesRank.text = GameData.PlayerData.RankDiamond.ToString();
        }
        RankItem.DesScore.text = GameData.PlayerData.Diamond.ToString();
        RankItem.ImageIcon.gameObject.SetActive(false);

        // Stage is capped for display: MaxStage 140 shows "100", and 42 shows "42".
        var stage = Mathf.Min(100, GameData.PlayerData.MaxStage);
        RankItem.DesFinishStage.text = stage.ToString();
    }


    /// <summary>
    /// Same flow as RefreshRichRank over MapRanks, but using the craft rank, score and completion
    /// rate, and showing a tier icon chosen from the craft score.
    /// </summary>
    public void RefreshCraftRank() {
        if (MapRanks == null)
            return;
        var min = Mathf.Min(MapRanks.Count, rankItems.Count);
        for (int j = 0; j < min; j++) {
            var rank = MapRanks[j];
            rankItems[j].RefreshCraft(rank);
            switch (j) {
                case 0:
                    DesFirst.text = rank.NickName;
                    break;
                case 1:
                    DesSec.text = rank.NickName;
                    break;
                case 2:
                    DesThe.text = rank.NickName;
                    break;
            }
        }

        if (GameData.PlayerData.RankCraft == 0 || GameData.PlayerData.RankCraft >= 1000) {
            RankItem.DesRank.text = ">50";
        }
        else {
            RankItem.DesRank.text = GameData.PlayerData.RankCraft.ToString();
        }
        RankItem.DesScore.text = GameData.PlayerData.ScoreCraft.ToString();
        var rate = GameData.PlayerData.RateCraft;
        // A negative rate is shown as 0: -1 displays "0%", while 75 displays "75%".
        if (rate < 0)
            rate = 0;
        RankItem.DesFinishStage.text = rate + "%";
        RankItem.ImageIcon.gameObject.SetActive(true);
        // The tier sprite comes from ResManager's score bands; a score of 2750 selects RankName4.
        ResManager.Instance.SetDuanWei(RankItem.ImageIcon, GameData.PlayerData.ScoreCraft);
    }

    /// <summary>
    /// Puzzle board: same steps as the craft board, but over PvpRanks and the puzzle fields of
    /// PlayerData.
    /// </summary>
    public void RefreshPuzzleRank() {
        if (PvpRanks == null)
            return;
        var min = Mathf.Min(PvpRanks.Count, rankItems.Count);
        for (int j = 0; j < min; j++) {
            var rank = PvpRanks[j];
            rankItems[j].RefreshPuzzle(rank);
            switch (j) {
                case 0:
                    DesFirst.text = rank.NickName;
                    break;
                case 1:
                    DesSec.text = rank.NickName;
                    break;
                case 2:
                    DesThe.text = rank.NickName;
                    break;
            }
        }

        if (GameData.PlayerData.RankPuzzle == 0 || GameData.PlayerData.RankPuzzle >= 1000) {
            RankItem.DesRank.text = ">50";
        }
        else {
            RankItem.DesRank.text = GameData.PlayerData.RankPuzzle.ToString();
        }
        RankItem.DesScore.text = GameData.PlayerData.ScorePuzzle.ToString();
        var rate = GameData.PlayerData.RatePuzzle;
        if (rate < 0)
            rate = 0;
        RankItem.DesFinishStage.text = rate + "%";
        RankItem.ImageIcon.gameObject.SetActive(true);
        ResManager.Instance.SetDuanWei(RankItem.ImageIcon, GameData.PlayerData.ScorePuzzle);
    }
    /// <summary>
    /// Rebuilds the screen to its default state, and re-fetches the row pool if this runs before
    /// Awake has cached it.
    /// </summary>
    public void Refresh() {
        if (rankItems == null)
            rankItems = GridRankItem.GetComponentsInChildren<RankItem>().ToList();
        // Every toggle is cleared first so that only the first tab ends up on.
        foreach (var go in BtnTab) {
            go.GetComponent<Toggle>().isOn = false;
        }
        // Shows the diamond board through the same path as a click, which also plays the tap
        // sound; the player-row values it writes are blanked below when there is no nickname.
        OnClickBtnTab(BtnTab[0]);
        BtnTab[0].GetComponent<Toggle>().isOn = true;

        ObjImageEditor.SetActive(false);
        // Without a nickname the player row is blanked and no editor prompt shows; with one, the
        // prompt appears only if the country is empty.
        if (!string.IsNullOrEmpty(GameData.PlayerData.Nick)) {
            RankItem.DesNick.text = GameData.PlayerData.Nick;
            if (string.IsNullOrEmpty(GameData.PlayerData.Country)) {
                ObjImageEditor.SetActive(true);
            }
        }
        else {
            RankItem.DesNick.text = string.Empty;
            RankItem.DesRank.text = string.Empty;
            RankItem.DesScore.text = string.Empty;
            RankItem.DesFinishStage.text = string.Empty;
            ObjImageEditor.SetActive(false);
        }
        string name = GameData.PlayerData.Country;
        Sprite sp = SelectCountyView.Instance.GetCountrySp(name);
        RankItem.ImageCountry.sprite = sp;
    }
    /// <summary>
    /// Only toggles the screen object; no data is refreshed here.
    /// </summary>
    public void Show(bool b) {
        gameObject.SetActive(b);
    }
}
