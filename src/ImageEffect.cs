/*
 * Gives a UI Image its own material from a named colour-change shader and pulses it. Awake builds
 * the material and resets its properties through Clear. Each enable calls Go, which waits one
 * second and then ping-pongs the shader's _Val and _Sat between 1 and Brightness. The tweens are
 * keyed to this GameObject, so disabling the object or calling Clear stops them, and the material
 * is destroyed with the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageEffect:MonoBehaviour
{
    private Material tempMaterial;
    private string shader= "2DxFX/Standard/ColorChange";
    private Image mRenderer;
    public float Brightness = 1.6f;
    public float Duration = 3.6f;
    public LeanTweenType EaseType = LeanTweenType.easeInOutQuad;

    private void Awake()
    {
        // One material per instance, so pulsing this image leaves other images untouched.
        tempMaterial = new Material(Shader.Find(shader));
        mRenderer = this.GetComponent<Image>();
        mRenderer.material = tempMaterial;
        Clear();
    }

    public void OnDisable()
    {
        LeanTween.cancel(this.gameObject);
    }

    private void OnDestroy()
    {
        // A material made with new is not freed with the GameObject, so it is destroyed here.
        Destroy(tempMaterial);
    }

    public void OnEnable()
    {
        Go();
    }

    public void Clear()
    {
        // Clear can be called before Awake has found the Image, so it returns early in that case.
        if (mRenderer == null)
        {
            return;
        }
        LeanTween.cancel(this.gameObject);
        mRenderer.material.SetFloat("_Alpha", 0);
        mRenderer.material.SetColor("_ColorX", Color.cyan);
        mRenderer.material.SetFloat("_Tolerance", 1);
        mRenderer.material.SetFloat("_HueShift", 0);


        mRenderer.material.SetFloat("_Sat", 1);
        mRenderer.material.SetFloat("_Val", 1);
    }

    public void Go()
    {
        if (this.gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (mRenderer == null)
        {
            return;
        }

        LeanTween.cancel(this.gameObject);

        // With Brightness 1.6 and Duration 3.6, both values rise from 1 to 1.6 over 3.6 s, fall
        // back, and repeat while enabled.
        LeanTween.delayedCall(this.gameObject, 1, () =>
        {
                LeanTween.value(
                    this.gameObject, (float f) =>
                    {
                        mRenderer.material.SetFloat("_Val", f);
                        mRenderer.material.SetFloat("_Sat", f);
                    }, 1, Brightness, Duration).setEase(EaseType)
                    .setLoopType(LeanTweenType.pingPong);
        });
    }
}
