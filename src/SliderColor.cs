/*
 * Tints a slider's fill image along the Colors gradient according to how far the slider is toward
 * its maximum, and updates on each value change; nothing here applies a tint before the first
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderColor : MonoBehaviour
{
    private Slider _slider;
    public Color[] Colors = {Color.green, Color.yellow, Color.red};

    private Image _image;

    private void Awake()
    {
        _slider = GetComponent<Slider>();

        if (_slider)
        {
            _slider.onValueChanged.AddListener(SetColor);
            _image = _slider.fillRect.GetComponent<Image>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void SetColor(float value)
    {
        if (_slider == null) return;
        if (Colors.Length == 0) return;
        // The value parameter is not used. The slider's own value over maxValue gives the
        // position, spread over Colors.Length - 1 segments. Example with three colors: a value of
        // 0.75 with a max of 1 gives 1.5, so index 1 with remainder 0.5, halfway from Colors[1] to
        // Colors[2].
        var amount = _slider.value / _slider.maxValue;
        amount *= Colors.Length - 1;
        var startColorIndex = Mathf.FloorToInt(amount);

        var newColor = Colors[0];
        // At the maximum, amount equals the last index and the last color is used as it is; a
        // negative amount keeps Colors[0].
        if (startColorIndex >= 0)
        {
            if (startColorIndex + 1 < Colors.Length)
            {
                var remainder = amount - startColorIndex;
                newColor = Color.Lerp(Colors[startColorIndex], Colors[startColorIndex + 1], remainder);
            }
            else if (startColorIndex < Colors.Length)
            {
                newColor = Colors[startColorIndex];
            }
            else
            {
                newColor = Colors[Colors.Length - 1];
            }
        }

        _image.color = newColor;
    }
}
