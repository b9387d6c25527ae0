using UnityEngine;

/// <summary>
/// The diamond shop: each child of GridPack buys the product of its index.
/// </summary>
public class GameShopDiamondView : MonoBehaviour
{
    public static GameShopDiamondView Instance;

    public GameObject MyPanel;
    public GameObject BtnClose;
    public Transform GridPack;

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
