/*
 * Builds the stage-select grid from existing StageItem children, numbering them from 1 in child
 * order and locking all of them at startup. Open shows the panel and unlocks the first MaxStage
 * items, capped at 100. Clicking an open item stores its stage in GameData, hides this view and
 * starts that stage through GridManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
public class StageSelectView : MonoBehaviour {
    public static StageSelectView Instance;
    public Transform GridItem;
    public GameObject MyPanel;
    public GameObject BtnClose;
    private List<StageItem> _items;
    private void Awake() {
        Instance = this;
        MyPanel.SetActive(false);
        _items = new List<StageItem>();
        _items = GridItem.GetComponentsInChildren<StageItem>().ToList();
        var count = _items.Count;
        for (int i = 0; i < count; i++) {
            var stage = i + 1;
            _items[i].DesStage.text = stage + string.Empty;
            // Captured inside the loop, so each listener passes its own item's object.
            var target = _items[i].gameObject;
            _items[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickStage(target);
            });
            _items[i].IsOpen = false;
        }
        EventTriggerListener.Get(BtnClose).onClick = OnClickClose;
    }
    private void OnClickStage(GameObject obj) {
        AudioController.Play("Tapbutton");
        var stageItem = obj.GetComponent<StageItem>();
        // The stage comes from list position, so the third item gives 3, matching the label set in
        // Awake.
        var stage = _items.IndexOf(stageItem) + 1;
        Debug.Log("选择关卡:"+stage);
        // Locked items still play the tap sound and log before returning.
        if (!stageItem.IsOpen) return;
        GameData.Instance.CurStage = stage;
        this.gameObject.SetActive(false);
        GameView.Instance.Refresh();
        GridManager.Instance.GoStage(GameData.Instance.CurStage);
    }

    private void OnClickClose(GameObject obj) {
        AudioController.Play("Tapbutton");
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            gameObject.SetActive(false);
        });

    }

    public void Open() {
        this.gameObject.SetActive(true);
        AudioController.Play("OpenPanel");
        Refreh();
        PanelAniMgr.OpenPanel(MyPanel, null);
    }

    public void Refreh() {
        var maxStage = GameData.PlayerData.MaxStage;
        if (maxStage > 100) {
            maxStage = 100;
        }
        // Only unlocks items; nothing here locks an item again, so items already open stay open.
        for (int i = 0; i < maxStage ; i++) {
            var item = _items[i];
            item.IsOpen = true;
        }
    }
}
