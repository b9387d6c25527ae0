/*
 * Settings panel. Buttons in BtnFunc toggle audio, open the PanelUs panel or go to rating, and
 * buttons in BtnLa choose the UI language by their position in that list. A language change raises
 * the ChangLa event, switches I2 Localization if it has that language, and moves the SelectObj
 * highlight under the chosen button. It also enlarges or restores the font sizes of the texts
 * collected by FindAllL2Text. Those are gathered in the editor into two parallel lists, texts and
 * their original sizes, and the language switch depends on both.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : MonoBehaviour
{
    public static SettingView Instance;
    public bool MusicPaused;

    /// <summary>
    /// Position in BtnLa of the current language; OnClickLa ignores a press on this same position.
    /// </summary>
    public int CurLaIndex;


    public GameObject SelectObj;

    public GameObject MyPanel;
    public GameObject MusicMark;

    public GameObject BtnClose;

    public GameObject BtnPanelUsClose;

    public GameObject PanelUs;

    public List<GameObject> BtnFunc;
    public List<GameObject> BtnLa;


    public bool TextSizeSet;
    public List<Text> AllL2Text;
    public List<int> AllL2TextSize;


    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnClose).onClick = Close;
        // The PanelUs close button and the language buttons react on press (onDown), while the
        // other buttons react on click.
        EventTriggerListener.Get(BtnPanelUsClose).onDown = ClosePanelUs;
        foreach (var t in BtnFunc)
            EventTriggerListener.Get(t.gameObject).onClick = OnClickFun;
        foreach (var go in BtnLa)
            EventTriggerListener.Get(go.gameObject).onDown = OnClickLa;
        PanelUs.SetActive(false);
    }

    private void ClosePanelUs(GameObject obj)
    {
        // Shrinks PanelUs to 60% over 0.2 seconds and then hides it; this is the scale that case 2
        // of OnClickFun starts from.
        LeanTween.scale(PanelUs, Vector3.one * 0.6f, 0.2f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
        {
            PanelUs.SetActive(false);
        });
        AudioController.Play("Tapbutton");
    }

    private void Close(GameObject obj)
    {
        PanelAniMgr.ClosePanel(MyPanel, () => { gameObject.SetActive(false); });
        AudioController.Play("TapClose");
    }

    private void OnClickFun(GameObject obj)
    {
        // The button's position in BtnFunc selects the action; index 1 does nothing, but every
        // index still plays the tap sound.
        switch (BtnFunc.IndexOf(obj))
        {
            case 0:
                // MusicMark shows while muted, and one flag drives both the sound-effect mute and
                // the music switch.
                MusicPaused = !MusicPaused;
                MusicMark.SetActive(MusicPaused);
                AudioController.MuteSound(MusicPaused);
                AudioController.EnableMusic(!MusicPaused);

                break;
            case 1: break;
            case 2:
                // Stops a running close tween, whose completion would otherwise hide the panel
                // that is being opened.
                LeanTween.cancel(PanelUs);
                PanelUs.transform.localScale = Vector3.one * 0.6f;
                PanelUs.SetActive(true);
                LeanTween.scale(PanelUs, Vector3.one, 0.26f).setEase(LeanTweenType.easeOutBack);
                break;
            case 3:
                RateMgr.Instance.GoRateUrl();
                break;
        }

        AudioController.Play("Tapbutton");
    }


    //EN 英文 1
    //cn 中文 0
    //jp 日文 2
    public void SetLanguage(string la)
    {
        // Maps a language name to one of the first three BtnLa entries (0 to 2) and presses that
        // button; any name not listed keeps index 0. For example, Thai gives 1, which OnClickLa
        // turns into English.
        var index = 0;
        switch (la)
        {
            case "Chinese (Simplified)":
                index = 0;
                break;
            case "English":
                index = 1;
                break;
            case "Japanese":
                index = 2;
                break;
            case "Chinese (Traditional)":
                index = 0;
                break;
            case "Korean":
                index = 1;
                break;
            case "Italian":
                index = 2;
                break;
            case "Russian":
                index = 2;
                break;
            case "Thai":
                index = 1;
                break;
            case "French":
                index = 0;
                break;
        }

        OnClickLa(BtnLa[index]);
    }


    private void OnClickLa(GameObject obj)
    {
        // The button's position is turned into an I2 language name by the switch below; positions
        // 3 to 8 only occur when BtnLa has that many buttons.
        var index = BtnLa.IndexOf(obj);

        if (CurLaIndex == index) return;
        CurLaIndex = index;
        var la = string.Empty;
        switch (index)
        {
            case 0:
                la = "Chinese (Simplified)";
                break;
            case 1:
                la = "English";
                break;
            case 2:
                la = "Japanese";
                break;
            case 3:
                la = "Chinese (Traditional)";
                break;
            case 4:
                la = "Korean";
                break;
            case 5:
                la = "Italian";
                break;
            case 6:
                la = "Russian";
                break;
            case 7:
                la = "Thai";
                break;
            case 8:
                la = "French";
                break;
        }

        EventManager.TriggerEvent("ChangLa", new EventInfo(la));
        // Switching to English multiplies each stored size by 1.5 and truncates it, so 20 becomes
        // 30 and 15 becomes 22. Leaving English while enlarged restores the stored sizes.
        // TextSizeSet keeps the scaling from stacking, and the counter pairs each non-null text
        // with a size by position.
        if (la == "English" && !TextSizeSet)
        {
            var i = -1;
            foreach (var text in AllL2Text.Where(p => p != null))
            {
                i++;
                var size = AllL2TextSize[i] * 1.5f;
                text.fontSize = (int) size;
            }

            TextSizeSet = true;
        }
        else if (TextSizeSet)
        {
            var i = -1;
            foreach (var text in AllL2Text.Where(p => p != null))
            {
                i++;
                text.fontSize = AllL2TextSize[i];
            }

            TextSizeSet = false;
        }


        AudioController.Play("Tapbutton");

        // The event and the highlight move happen even when I2 lacks the language; only
        // CurrentLanguage stays unchanged.
        if (LocalizationManager.HasLanguage(la))
        {
            LocalizationManager.CurrentLanguage = la;
        }

        SelectObj.transform.SetParent(BtnLa[index].transform);
        SelectObj.transform.localPosition = Vector3.zero;
        // As the first sibling, the highlight is drawn before the button's other children and so
        // appears behind them.
        SelectObj.transform.SetAsFirstSibling();
    }

    [ContextMenu("FindAllL2Text")]
    public void FindAllL2Text()
    {
        // Editor helper that collects every Localize whose primary or secondary term is Arial. It
        // saves their current font sizes as the base sizes for the English scaling.
        var Key = "Arial";
        var gos = FindObjectsUsingKey(Key);
        AllL2Text = gos.Where(p => p.GetComponent<Text>() != null).Select(q => q.GetComponent<Text>()).ToList();
        AllL2TextSize = AllL2Text.Select(p => p.fontSize).ToList();
    }

    private List<GameObject> FindObjectsUsingKey(string Key)
    {
        var list = new List<GameObject>();

        // FindObjectsOfTypeAll also returns inactive objects and assets, so texts in hidden panels
        // and in prefabs are included.
        var localizeTargets = Resources.FindObjectsOfTypeAll<Localize>();
        if (localizeTargets == null) return list;

        for (int i = 0, iMax = localizeTargets.Length; i < iMax; ++i)
        {
            var localize = localizeTargets[i];
            if (localize == null || localize.gameObject == null) continue;

            string key, secondary;
            localize.GetFinalTerms(out key, out secondary);

            if (Key == key || Key == secondary)
                list.Add(localize.gameObject);
        }

        return list;
    }


    public void Open()
    {
        AudioController.Play("OpenPanel");
        LeanTween.cancel(MyPanel);
        gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(MyPanel);
    }
}
