using UnityEngine;

/// <summary>
/// The diamond shop: each child of GridPack buys the product of its index; each child of GridRune
/// buys the paid rune of its index with diamonds.
/// </summary>
public class GameShopDiamondView : MonoBehaviour
{
    /// <summary>The paid runes, in the editor's slot order (BuyGoods1, BuyGoods2).</summary>
    private static readonly string[] Runes = { "RuneA", "RuneB" };

    public static GameShopDiamondView Instance;

    public GameObject MyPanel;
    public GameObject BtnClose;
    public Transform GridPack;
    public Transform GridRune;

    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnClose).onClick = Close;
        for (int i = 0; i < GridPack.childCount; i++)
        {
            var index = i;
            EventTriggerListener.Get(GridPack.GetChild(i).gameObject).onClick = obj =>
            {
                AudioController.Play("Tapbutton");
                AnySdkMgr.Instance.PayForProduct(index);
            };
        }
        for (int i = 0; i < GridRune.childCount; i++)
        {
            var rune = Runes[i];
            EventTriggerListener.Get(GridRune.GetChild(i).gameObject).onClick = obj => BuyRune(rune);
        }
    }

    private void BuyRune(string rune)
    {
        AudioController.Play("Tapbutton");
        LoadingView.Instance.Show(true);
        WebApiManager.BuyRune(rune, respone =>
        {
            LoadingView.Instance.Show(false);
            MainView.Instance.RefreshView();
        }, error =>
        {
            LoadingView.Instance.Show(false);
            AudioController.Play("Warning");
            TipsView.Instance.ShowFloatText(error.Msg);
        });
    }

    public void Open()
    {
        AudioController.Play("OpenPanel");
        gameObject.SetActive(true);
        PanelAniMgr.OpenPanel(MyPanel);
    }

    public void Close(GameObject obj)
    {
        AudioController.Play("TapClose");
        PanelAniMgr.ClosePanel(MyPanel, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
