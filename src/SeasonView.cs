/*
 * Season ranking panel. Awake fills the PanelRankedItem children under GridItem, in hierarchy
 * order, with score text from ScoreRankInfo and a name color from Colors at the same index, so
 * both lists need at least as many entries as there are items. Open shows the panel through
 * PanelAniMgr, while the back button hides it at once without an animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SeasonView : MonoBehaviour
{
    public static SeasonView Instance;


    public List<string> ScoreRankInfo;
    public List<Color> Colors;

    public GameObject BtnBack;

    public GameObject MyPanel;

    public Transform GridItem;
    public List<PanelRankedItem> Items;

    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnBack).onClick = OnClickClose;
        Items = GridItem.GetComponentsInChildren<PanelRankedItem>().ToList();
        for (var i = 0; i < Items.Count; i++)
        {
            Items[i].DesScore.text = ScoreRankInfo[i];
            Items[i].DesName.color = Colors[i];
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        MyPanel.SetActive(false);
        PanelAniMgr.OpenPanel(MyPanel);
        AudioController.Play("OpenPanel");
    }

    private void OnClickClose(GameObject obj)
    {
        gameObject.SetActive(false);
        AudioController.Play("Tapbutton");
    }
}
