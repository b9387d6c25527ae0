/*
 * Country picker panel. Each Image under GridItem is a clickable flag, and its sprite name serves
 * as the country value. Picking a flag sends that name to WebApiManager.ChangeCountry and closes
 * the panel without waiting for the reply; RankView is refreshed when the reply arrives.
 * GetCountrySp maps a stored name back to a sprite for display.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SelectCountyView : MonoBehaviour
{
    public static SelectCountyView Instance;
    public List<Sprite> ImageSprites;

    private List<Image> images;

    public Transform GridItem;

    public GameObject BtnClose;


    public GameObject MyPanel;

    public Dictionary<string, Sprite> MapImages;

    private void Awake()
    {
        Instance = this;
        EventTriggerListener.Get(BtnClose).onClick = OnClickClose;
        images = new List<Image>();
        images = GridItem.GetComponentsInChildren<Image>().ToList();
        MapImages = new Dictionary<string, Sprite>();
        foreach (var image in images)
        {
            EventTriggerListener.Get(image.gameObject).onClick = OnSelect;
            // Keys are sprite names, so every image needs a sprite and the names must be unique,
            // because Dictionary.Add throws on a repeated key.
            MapImages.Add(image.sprite.name, image.sprite);
        }
    }

    private void OnSelect(GameObject obj)
    {
        var img = obj.GetComponent<Image>();
        var spName = img.sprite.name;
        Debug.Log(spName);
        WebApiManager.ChangeCountry(spName, info =>
        {
            Debug.Log("改变国籍成功:" + info.ResponeData.Country);
            RankView.Instance.RefreshMyCountry();
        });

        OnClickClose(null);
    }

    public Sprite GetCountrySp(string spName)
    {
        var sp = ImageSprites.FirstOrDefault(p => p.name == spName);
        // Names that are unknown or empty fall back to ResManager's NoSelect sprite instead of
        // returning null.
        if (sp == null) return ResManager.Instance.NoSelect;
        return sp;
    }

    private void OnClickClose(GameObject obj)
    {
        AudioController.Play("Tapbutton");
        PanelAniMgr.ClosePanel(MyPanel, () => { gameObject.SetActive(false); });
    }

    public void Open()
    {
        MyPanel.SetActive(false);

        gameObject.SetActive(true);

        AudioController.Play("OpenPanel");
        PanelAniMgr.OpenPanel(MyPanel);
    }

    /// <summary>
    /// Editor helper that assigns ImageSprites[i] to the i-th Image in hierarchy order, so
    /// ImageSprites needs at least as many entries as there are images.
    /// </summary>
    [ContextMenu("Setimage")]
    public void SetImage()
    {
        images = GridItem.GetComponentsInChildren<Image>().ToList();
        for (var i = 0; i < images.Count; i++)
        {
            var im = images[i];
            im.sprite = ImageSprites[i];
        }
    }
}
