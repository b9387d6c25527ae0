/*
 * Drives a looping brightness pulse on a renderer through its own material, optionally paired with
 * a RuneGlow color glow. Go starts the pulse after a one-second delay, and Clear stops every tween
 * on this object and resets the shader values.
 */
using UnityEngine;
using Assets.zScripts;

public class RuneEffect : MonoBehaviour
{
	public RuneGlow RuneGlow;

	Material tempMaterial;
	Renderer mRenderer;
	string shader = "2DxFX/Standard/ColorChange";
	public float Brightness = 1.6f;
	public float Duration = 3.6f;
	public LeanTweenType EaseType = LeanTweenType.easeInOutQuad;

	void Awake()
	{
		// A fresh material per instance, so tweening its properties affects only this renderer;
		// OnDestroy destroys it.
		tempMaterial = new Material(Shader.Find(shader));
		mRenderer = GetComponent<Renderer> ();
		mRenderer.sharedMaterial = tempMaterial;

		Clear();
	}

	public void OnDisable()
	{
		LeanTween.cancel(this.gameObject);
	}

	void OnDestroy()
	{
		Destroy(tempMaterial);
	}
	public void Clear()
	{
		if (null == mRenderer)
			return ;
		// Cancelling here also drops a pending delayed start from Go.
		LeanTween.cancel(this.gameObject);
		mRenderer.sharedMaterial.SetFloat ("_Alpha", 0);
		mRenderer.sharedMaterial.SetColor ("_ColorX", Color.cyan);
		mRenderer.sharedMaterial.SetFloat ("_Tolerance", 1f); 
		mRenderer.sharedMaterial.SetFloat ("_HueShift", 0f);
		mRenderer.sharedMaterial.SetFloat ("_Sat", 1f);
		mRenderer.sharedMaterial.SetFloat ("_Val", 1f);
		if (null != RuneGlow)
			RuneGlow.Clear ();
	}

	public void Go(Assets.zScripts.SymbolType type)
	{
		if (!this.gameObject.activeInHierarchy) 
		{
			return;
		}

		if (null == mRenderer)
			return ;

		// Restarting cancels earlier tweens, so repeated calls do not stack pulses.
		LeanTween.cancel(this.gameObject);
		LeanTween.delayedCall(this.gameObject, 1f, () =>
        {
            if (null != RuneGlow)
                RuneGlow.Go(type, Duration);
            // Ping-pongs _Val and _Sat between 1 and Brightness, each leg lasting Duration
            // seconds; with the defaults that is 1 to 1.6 and back, 3.6 s each way.
            LeanTween.value(this.gameObject, (f) =>
            {
                mRenderer.sharedMaterial.SetFloat("_Val", f);
                mRenderer.sharedMaterial.SetFloat("_Sat", f);
            }, 1, Brightness, Duration)
            .setEase(EaseType)
            .setLoopType(LeanTweenType.pingPong);
        });
	}
}
