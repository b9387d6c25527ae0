/*
 * Plays a tutorial hand that traces the level's winning route, and only in normal mode. Go runs
 * per stage: it clears leftover hand tweens, shows a special hint object on one configured stage,
 * and schedules DoTeach after 2.4 seconds for stages in NeedTeachStage. DoTeach turns
 * GridManager's stored win-path indices into slot positions, and GoTeach animates the hand along
 * them. On the special stage, a press on blank space held for at least NeedDownTime hides the hint
 * object and starts the same demonstration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using DG.Tweening;
using UnityEngine;


public class HandTeach : MonoBehaviour
{
    public SpriteRenderer HandModel;
    public List<int> NeedTeachStage;
    public int SpeStageTeach;
    public GameObject SpeTeachObj;
    public GameObject FxObj;

    public static HandTeach Instance;

    public float NeedDownTime;
    /// <summary>
    /// Time.time from which a blank press counts as a long hold. It is set on press and checked on
    /// release.
    /// </summary>
    private float holdEndTime;

    private void Awake()
    {
        Instance = this;
        // The hand starts fully transparent, and GoTeach fades it in.
        HandModel.color = new Color(1, 1, 1, 0);
        FxObj.SetActive(false);

        if (SpeTeachObj != null)
        {
            SpeTeachObj.SetActive(false);
        }

        EventManager.AddEvent("TapDownBlank",TapDownBlank);
        EventManager.AddEvent("TapUpBlank",TapUpBlank);
    }

    public void OnDisable()
    {
        LeanTween.cancel(HandModel.gameObject);
        HandModel.DOKill();
        HandModel.transform.DOKill();
        FxObj.SetActive(false);
    }

    private void TapDownBlank(EventInfo arg0)
    {
        // Pressing at 10 s with NeedDownTime 1.5 sets 11.5, so a release before 11.5 s is ignored.
        holdEndTime = Time.time + NeedDownTime;

    }
    private void TapUpBlank(EventInfo arg0)
    {
        if (Time.time < holdEndTime)
        {
            return;
        }

        // Acts only while the special hint is showing, so long presses on other stages do nothing.
        if (SpeTeachObj == null || SpeTeachObj.activeInHierarchy == false)
        {
            return;
        }
        SpeTeachObj.SetActive(false);
        this.DoTeach();
    }
    
    
    public void Go()
    {
        if (SpeTeachObj != null)
        {
            SpeTeachObj.SetActive(false);
        }
        FxObj.SetActive(false);
        // The hand of an earlier stage stops in every mode, so it cannot show the effect again.
        LeanTween.cancel(HandModel.gameObject);
        HandModel.transform.DOKill();

        if (GameData.GameModel != GameModel.Noraml)
        {
            return;
        }
        // Cancels a pending DoTeach from an earlier Go, so only the latest stage has one
        // scheduled.
        LeanTween.cancel(this.gameObject);
        HandModel.DOKill();
        
        HandModel.color = new Color(1,1,1,0);
        int stage = GameData.Instance.CurStage;
        if (stage == SpeStageTeach && SpeTeachObj != null)
        {
            SpeTeachObj.SetActive(true);
        }
        if (NeedTeachStage.Contains(stage) == false)
        {
            return;
        }
        
        LeanTween.delayedCall(this.gameObject, 2.4f, ()=>
        {
            DoTeach();
        });
    }

    private void DoTeach()
    {
        
        // Checked again because the mode can change during the 2.4 s delay in Go.
        if (GameData.GameModel != GameModel.Noraml)
        {
            return;
        }
        FxObj.SetActive(true);
        List<Vector3> path=new List<Vector3>();
        // Each entry indexes CanWalkSlots, and list order is kept, so the hand visits the slots in
        // route order.
        List<int> indexes = GridManager.Instance.WinPathStore;

        for (int i = 0; i < indexes.Count; i++)
        {
            int index = indexes[i];
            Vector3 pos = GridManager.Instance.CanWalkSlots[index].transform.position;
            path.Add(pos);
        }
        GoTeach(path.ToArray());
    }

    /// <summary>
    /// path must hold at least one point, since path[0] is read.
    /// </summary>
    private void GoTeach(Vector3[] path)
    {
        HandModel.DOFade(1, 1.0f);
        Vector3 start = path[0];
        // Starts slightly right of and below the first slot, so the move onto the slot can be
        // seen.
        HandModel.transform.position = start + new Vector3(0.2f, -0.2f, 0);
        
        // Stops any demonstration already running, so two chains never drive the hand at once.
        LeanTween.cancel(HandModel.gameObject);
        HandModel.transform.DOKill();
        LeanTween.delayedCall(HandModel.gameObject, 1, () =>
        {
            
            LeanTween.move(HandModel.gameObject, start, 0.6f).setOnComplete(() =>
            
            {
                FxObj.SetActive(true);
                // Moves linearly through every slot over 6 s with path resolution 10. The hand
                // then fades out over 1.6 s and the effect turns off.
                HandModel.transform.DOPath(path, 6, PathType.Linear, PathMode.Full3D, 10).OnComplete(() =>
                {
                    HandModel.DOFade(0, 1.6f).OnComplete(() => { FxObj.SetActive(false); });
                });
            });
        });
    }
}
