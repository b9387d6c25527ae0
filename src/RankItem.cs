/*
 * Fills one leaderboard row from one of three ranking records. Puzzle and craft entries show
 * score, rank badge and win rate. The rich entry shows diamond count and highest stage in the same
 * labels. Every variant sets the country flag through SelectCountyView and writes index, nickname
 * and score.
 */
using LineDatabase.Model;
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour
{
    public Text DesRank;
    public Text DesNick;
    public Text DesScore;
    public Text DesFinishStage;
    public Image ImageCountry;
    public Image ImageIcon;

    // Use this for initialization
    void Start ()
    {
	}
	
    public void RefreshPuzzle(PvpRank config)
    {
        var countryStr = config.Country;
        var countrySprite = SelectCountyView.Instance.GetCountrySp(countryStr);
        ImageCountry.sprite = countrySprite;
        
        var winRate = config.WinRate;
        var score = config.Score;
        var index = config.Index;
        var nickname = config.NickName;
        DesRank.text = index + "";
        DesNick.text = nickname + "";
        DesScore.text = score + "";
        // P1 formats the rate as a percentage with one decimal. For example, 0.4567 shows as about
        // 45.7 %, with symbol placement taken from the current culture.
        DesFinishStage.text = string.Format("{0:P1}",winRate);
        ResManager.Instance.SetDuanWei(ImageIcon, config.Score);
        
    }

    public void RefreshRich(DiamondRank config)
    {
        var countryStr = config.Country;
        var countrySprite = SelectCountyView.Instance.GetCountrySp(countryStr);
        ImageCountry.sprite = countrySprite;

        var maxStage = config.MaxStage;
        var score = config.DiamondCount;
        var index = config.Index;
        var nickname = config.NickName;
        DesRank.text = index + "";
        DesNick.text = nickname + "";
        // The diamond count goes in the score label. The highest stage goes in the column the
        // other variants use for win rate. ImageIcon is not set here.
        DesScore.text = score + "";
        DesFinishStage.text =  maxStage + "";
    }
    public void RefreshCraft(MapRank config)
    {
        var countryStr = config.Country;
        var countrySprite = SelectCountyView.Instance.GetCountrySp(countryStr);
        ImageCountry.sprite = countrySprite;
        ResManager.Instance.SetDuanWei(ImageIcon, config.Score);
        var winRate = config.WinRate;
        var score = config.Score;
        var index = config.Index;
        var nickname = config.NickName;
        DesRank.text = index + "";
        DesNick.text = nickname + "";
        DesScore.text = score + "";
        DesFinishStage.text = string.Format("{0:P1}", winRate);
    }

    public void Clear()
    {        
        // Only the text is blanked; the flag and badge images keep their last sprites.
        DesRank.text = string.Empty;
        DesNick.text = string.Empty;
        DesScore.text = string.Empty;
        DesFinishStage.text = string.Empty;
    }
}
