/*
 * Holds shared sprites, sets them on renderers or images by asset name, and maps a score to a tier
 * sprite name; a lookup that finds no sprite leaves the target unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ResManager : MonoBehaviour
{

    //管理通用资源

    public static ResManager Instance;
    public Sprite Empty;
    public Sprite NoSelect;
    public List<Sprite> Sprites;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }
    public void SetDuanWei(Image mrenderer, int score)
    {
        var duanwei = GetDuanWeiName(score);
        SetSprite(mrenderer, duanwei);
    }

    /// <summary>
    /// Score bands are 500 wide from 1500. Below 1500 (negatives included) gives RankName1, 1500 to
    /// 1999 gives RankName2, and so on up to 4000 and above, which gives RankName7; 3499 gives
    /// RankName5.
    /// </summary>
    public string GetDuanWeiName(int score)
    {
        var duanwei = "RankName1";
        if(score < 1500)
        {
            duanwei = "RankName1";
        }
        if(score >= 1500 && score < 2000)
        {
            duanwei = "RankName2";
        }
        if(score >= 2000 && score < 2500)
        {
            duanwei = "RankName3";
        }
        if(score >= 2500 && score < 3000)
        {
            duanwei = "RankName4";
        }
        if(score >= 3000 && score < 3500)
        {
            duanwei = "RankName5";
        }
        if(score >= 3500 && score < 4000)
        {
            duanwei = "RankName6";
        }
        if(score >= 4000)
        {
            duanwei = "RankName7";
        }
        return duanwei;

    }

    #region 设置Sprite图片
    /// <summary>
    /// 设置Sprite图片
    /// </summary>
    public void SetSprite(SpriteRenderer mrenderer, string spName)
    {
        // Linear search by asset name: with duplicate names the first in the list wins, and an
        // unknown name returns without touching the renderer.
        var sp = Sprites.FirstOrDefault(p => p.name == spName);
        if (null == sp)
            return;

        mrenderer.sprite = sp;
    }

    public void SetSprite(Image mrenderer, string spName)
    {
        var sp = Sprites.FirstOrDefault(p => p.name == spName);
        if (null == sp)
            return;

        mrenderer.sprite = sp;
    }
    public void SetEmpty(SpriteRenderer mrenderer)
    {
        mrenderer.sprite = Empty;
    }

    public void SetEmpty(Image mrenderer)
    {
        mrenderer.sprite = Empty;
    }
    public void SetNoSelect(Image mrenderer)
    {
        mrenderer.sprite = NoSelect;
    }
    #endregion

}
