/*
 * Fills the rune tip grid once in Awake: each RuneTipItem child, in hierarchy order, gets the next
 * type from a fixed list and a star count. Clicking an item opens RuneTutorialView for that type,
 * and Open and OnClickClose animate MyPanel in and out.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.zScripts;

public class RuneTipView : MonoBehaviour
{
    public Transform Grid;
    public GameObject BtnClose;
    public GameObject MyPanel;

    List<RuneTipItem> RuneTipItems;

    public static RuneTipView Instance;

    /// <summary>
    /// The order here is the display order; item i shows showSymbolTypes[i], so the grid may hold
    /// at most these 16 items.
    /// </summary>
    List<SymbolType> showSymbolTypes;

    void Awake()
    {
        Instance = this;
        showSymbolTypes = new List<SymbolType>();
        showSymbolTypes.Add(SymbolType.SeparateCount);
        showSymbolTypes.Add(SymbolType.Sun);
        showSymbolTypes.Add(SymbolType.Moon);
        showSymbolTypes.Add(SymbolType.Star);
        showSymbolTypes.Add(SymbolType.ShapD3R1);
        showSymbolTypes.Add(SymbolType.SunDark);
        showSymbolTypes.Add(SymbolType.MoonDark);
        showSymbolTypes.Add(SymbolType.StarDark);
        showSymbolTypes.Add(SymbolType.ShapRote_D3R1);
        showSymbolTypes.Add(SymbolType.MissSelf);
        showSymbolTypes.Add(SymbolType.NeedOdd);
        showSymbolTypes.Add(SymbolType.NearDisable);
        showSymbolTypes.Add(SymbolType.IgnorNeedPoint);
        showSymbolTypes.Add(SymbolType.ShapCopy);
        showSymbolTypes.Add(SymbolType.ShapSub);
        showSymbolTypes.Add(SymbolType.DisableAnyPoint);

        RuneTipItems = Grid.GetComponentsInChildren<RuneTipItem>().ToList();

        EventTriggerListener.Get(BtnClose).onClick = OnClickClose;

        var theIndex = -1;
        foreach (var item in RuneTipItems)
        {
            theIndex = theIndex + 1;
            EventTriggerListener.Get(item.gameObject).onClick = OnClickItem;
            item.Refresh(showSymbolTypes[theIndex]);
        }

        // These lines need at least four items; items 1 to 3 are then set again by the loop below
        // to the same value.
        RuneTipItems[0].SetStar(1);
        RuneTipItems[1].SetStar(2);
        RuneTipItems[2].SetStar(2);
        RuneTipItems[3].SetStar(2);

        var star = 2;
        for (int i = 1; i < RuneTipItems.Count; i++)
        {
            // Integer division raises the count every four items: items 1 to 3 get 2, 4 to 7 get
            // 3, 8 to 11 get 4 and 12 to 15 get 5, while item 0 keeps 1.
            var starCount = star + (i / 4);
            RuneTipItems[i].SetStar(starCount);
        }
    }

    void OnClickClose(GameObject obj)
    {
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            this.gameObject.SetActive(false);
        });
        AudioController.Play("TapClose");
    }

    void OnClickItem(GameObject obj)
    {
        var item = obj.GetComponent<RuneTipItem>();
        // Open runs first, and Refresh then fills the panel it has activated.
        RuneTutorialView.Intance.Open();
        RuneTutorialView.Intance.Refresh(item.Type);
    }

    public void Open()
    {
        AudioController.Play("OpenPanel");
        // Stops any LeanTween tween still running on the panel before the open animation starts.
        LeanTween.cancel(this.MyPanel);
        this.gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(this.MyPanel);
    }
}
