/*
 * Pressing Key saves a screenshot into a Screenshot folder, creating it if needed. The file is
 * named by the current DateTime ticks and rendered at Multiple times the screen resolution.
 */
using UnityEngine;

public class ScreenShot : MonoBehaviour
{
    public KeyCode Key = KeyCode.F8;
    public int Multiple = 2;
    void Update()
    {
        if (Input.GetKeyDown(Key))
        {
            CaptureScreen();
        }
    }


    void CaptureScreen()
    {
        if (!System.IO.Directory.Exists("Screenshot"))
        {
            System.IO.Directory.CreateDirectory("Screenshot");
        }
        ScreenCapture.CaptureScreenshot(string.Format("Screenshot/Screenshot_{0}.png", System.DateTime.Now.Ticks), Multiple);
    }
}
