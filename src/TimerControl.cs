/*
 * Drives a countdown slider with a three-star rating for a timed round. PlayAni resets the state,
 * turns on the fire animation two seconds before the warm-up ends, and starts GoTimeDown when it
 * ends. GoTimeDown drains the slider over TimeCounter seconds and drops one star at each third.
 * GoFxStarShow then plays an effect for each star still held. Init, StopAni and GoFxStarShow
 * cancel together every delayed call registered on this GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class TimerControl : MonoBehaviour
{
    public Slider Slider;
    public GameObject[] StarsObj;
    public GameObject[] Stars;
    public GameObject[] FxStarShow;
    public int Star;
    public Animator FireAnimator;
    public int TimeCounter = 180;
    /// <summary> 暖身時間 </summary>
    public float DelayTime = 10;
    /// <summary>
    /// Captured in Awake so that Init can restore TimeCounter to its starting value.
    /// </summary>
    int _storeTime;
    private void Awake()
    {
        _storeTime = TimeCounter;
    }
    /// <summary>
    /// Re-enabling the object resets the stars and slider and cancels pending tweens.
    /// </summary>
    public void OnEnable()
    {
        Init();
    }

    public void PlayAni()
    {
        Init();
        LeanTween.cancel(this.gameObject);

        // With DelayTime 10, the fire starts at 8 s and the countdown at 10 s.
        LeanTween.delayedCall(gameObject, DelayTime - 2f, () =>
        {
            FireAnimator.SetBool("Fire", true);
        });

        LeanTween.delayedCall(this.gameObject, DelayTime, GoTimeDown);
        foreach (var tempStar in StarsObj)
        {
            tempStar.transform.localScale = Vector3.one;
        }
    }
    public void StopAni()
    {
        LeanTween.cancel(this.gameObject);
    }

    void GoTimeDown()
    {
        // These use integer division. For TimeCounter 180, oneThird is 60 and twoThirds is 120.
        // For 100, they are 33 and 66.
        int twoThirds = TimeCounter / 3 * 2;
        int oneThird = TimeCounter / 3;

        LeanTween.value(gameObject, (float f) =>
        {
            Slider.value = f;
        }, Slider.maxValue, 0, TimeCounter);

        // Stars are removed from the highest index down: index 2 at one third, index 1 at two
        // thirds and index 0 at the end. Star always equals the number still shown.
        LeanTween.delayedCall(gameObject, oneThird, (object f) =>
        {
            Star = 2;
            Stars[2].SetActive(false);
        });

        LeanTween.delayedCall(gameObject, twoThirds, (object f) =>
        {
            Star = 1;
            Stars[1].SetActive(false);
        });

        LeanTween.delayedCall(gameObject, TimeCounter, (object f) =>
        {
            Star = 0;
            Stars[0].SetActive(false);
        });
    }

    public void Init()
    {
        TimeCounter = _storeTime;
        Star = 3;
        FireAnimator.SetBool("Fire", false);
        Slider.value = Slider.maxValue;
        foreach (var tempStar in Stars)
        {
            tempStar.SetActive(true);
            tempStar.transform.localScale = Vector3.one;
        }


        this.StopAllCoroutines();
        LeanTween.cancel(this.gameObject);
    }

    public void GoFxStarShow(float delay = 0)
    {
        LeanTween.cancel(this.gameObject);
        LeanTween.delayedCall(this.gameObject, delay, () =>
        {
            // Only the first Star entries get the effect. With 3 stars, the effects start at 0,
            // 0.33 and 0.66 s after the outer delay.
            for (int i = 0; i < Star; i++)
            {
                int index = i;
                LeanTween.delayedCall(this.gameObject, 0.0f + i * 0.33f, () =>
                {
                    FxStarShow[index].SetActive(true);
                    Stars[index].transform.localScale = Vector3.one * 1.3f;
                    AudioController.Play("SFX_PickItem_04");
                  });
                // This call is registered without the GameObject, so LeanTween.cancel on this
                // object leaves these hide calls pending. Each effect hides about one second after
                // it appears.
                LeanTween.delayedCall(1 + i * 0.33f, () =>
                {
                    FxStarShow[index].SetActive(false);
                });
            }
        });
        
    }
    void StopFire()
    {

    }
}
