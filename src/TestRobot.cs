/*
 * Debug key handler for a PVP map. Pressing F sends the current map's winning path, map GUID and
 * finish time through WebApiManager.FinishMap, then plays the win animation and, on success, the
 * score animation. Pressing R sets Power to 10. Whatever the outcome of F, the drag point and the
 * buttons are hidden, and the win animation starts 0.2 seconds later.
 */
using DG.Tweening;
using LineDatabase.Model;
using LineWebApi.PG;
using LineWebApi.PG.Request;
using LineWebApi.PG.Respone;
using UnityEngine;

/// <summary>
/// PVP用机器人
/// </summary>
public class TestRobot : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            var path = StageManager.Instance.CurPvpMapConfig.WinPath;
            var guid = StageManager.Instance.CurPvpMapConfig.MapGuid;
            var time = StageManager.Instance.GetFinishTime();

            // The score is captured before the request so the gain can be computed once the reply
            // arrives.
            var sourceScore = GameData.LastPuzzleScore;

            var playerCraftScore = StageManager.Instance.CurPvpMapConfig.PlayerCraftScore;

            // On a timeout, or when the answer was viewed while playerCraftScore is 2000 or more, no
            // finish is sent and only the win animation plays.
            if (GameView.Instance.TimeOut || (GameView.Instance.HasCheckResult && playerCraftScore >= 2000))
            {
                //使用了查看答案
                Debug.Log("使用了查看答案或者超时");
                DragPoint.Instance.Show(false);
                GameView.Instance.ShowButton(false);
                LeanTween.delayedCall(0.2f, () =>
                {
                    GameView.Instance.GoWinAni();
                });
            }
            else
            {
                // The loading view stays up while the request is pending, and both callbacks hide
                // it.
                LoadingView.Instance.Show(true);
                WebApiManager.FinishMap(guid, time, path, (res) =>
                {
                    LoadingView.Instance.Show(false);
                    DragPoint.Instance.Show(false);
                    GameView.Instance.ShowButton(false);

                    LeanTween.delayedCall(0.2f, () =>
                    {
                        GameView.Instance.GoWinAni();
                    });

                    var currentScore = GameData.PlayerData.ScorePuzzle;

                    // The gain is the score read after the reply minus the score captured before
                    // it; for example, 1500 before and 1620 after shows 120. The score animation
                    // starts at 2.2 s, two seconds after the win animation.
                    var addscore = currentScore - sourceScore;
                    LeanTween.delayedCall(2.2f, () =>
                    {
                        GameView.Instance.GoScoreAni(addscore);
                    });

                }, (error) =>
                {
                    // On error the win animation still plays, but no score animation follows.
                    LoadingView.Instance.Show(false);
                    Debug.LogError(error.Msg);
                    DragPoint.Instance.Show(false);
                    GameView.Instance.ShowButton(false);

                    LeanTween.delayedCall(0.2f, () =>
                    {
                        GameView.Instance.GoWinAni();
                    });
                });
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            GameData.PlayerData.Power = 10;
        }
    }
}
