/*
 * Records a run of frames as layered PNG images with transparency. Run picks a fresh output
 * folder, builds one CameraGroup per listed camera and creates a layer folder for each group, plus
 * one for the background. While Started is set and done is not, each Update launches a Capture
 * coroutine. At the end of that frame, every group renders its camera's view over black and over
 * white, recovers per-pixel alpha from the difference and writes one PNG per layer, and SkyCamera
 * is written as an opaque background. Capture sets done after framesToCapture frames, or Stop sets
 * it, and LateUpdate then frees the helper objects and restores the time settings.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AnimationToPNG : MonoBehaviour
{
    /// <summary>
    /// Optional camera that is rendered each frame into layer_background without the alpha step; it
    /// is skipped when null.
    /// </summary>
    public Camera SkyCamera;
    /// <summary>
    /// True from Run until LateUpdate ends the run; Update launches captures only while it is set.
    /// </summary>
    public bool Started;
    private Camera whiteCam;
    private Camera blackCam;
    /// <summary>
    /// Index of the next frame to write. Run resets it, every filename uses it, and Capture
    /// compares it with framesToCapture.
    /// </summary>
    private int videoframe;
    /// <summary>
    /// Time.timeScale from before the run, put back after each frame and when the run ends.
    /// </summary>
    private float originaltimescaleTime;
    /// <summary>
    /// Once set, Update stops launching captures and LateUpdate tears the run down.
    /// </summary>
    private bool done;
    /// <summary>
    /// Set by Run and never cleared, so Stop has an effect only after the first Run.
    /// </summary>
    private bool readyToCapture;
    private float cameraSize;
    private RenderTexture skyRenderTexture;
    private Texture2D skyTex;
    public List<Camera> Cameras = new List<Camera>();
    public List<CameraGroup> CameraGroups = new List<CameraGroup>();
    public string animationName = string.Empty;
    public string folder = "PNG_Animations";
    public int frameRate = 25;
    public int framesToCapture = 25;
    /// <summary>
    /// The folder actually written to, chosen by Run: folder itself, or folder with a number
    /// appended if it already exists.
    /// </summary>
    string realFolder = string.Empty;
    public int CaptureWidth = 1920;
    public int CaptureHeight = 1080;
    public bool DebugUI = false;

    public void Run()
    {
        // With captureFramerate set, Unity advances game time by exactly 1/frameRate per rendered
        // frame however long saving takes, e.g. 25 gives 0.04 s per saved frame; LateUpdate sets
        // it back to 0.
        Time.captureFramerate = frameRate;
        // A Run during a capture keeps the scale saved before it, not the 0 that Capture holds.
        if (!Started)
        {
            originaltimescaleTime = Time.timeScale;
        }
        done = false;
        videoframe = 0;
        // Rebuilds the groups from Cameras, so a camera added to the list later is captured only
        // after the next Run.
        SetUpGroup();

        realFolder = folder;
        // If PNG_Animations exists, this tries PNG_Animations1, then PNG_Animations2 and so on, so
        // a new run does not write into an earlier run's folder.
        int i = 1;
        while (System.IO.Directory.Exists(realFolder))
        {
            realFolder = folder + i;
            i++;
        }

        Directory.CreateDirectory(realFolder);

        for (int j = 0; j < CameraGroups.Count; j++)
        {
            // Groups are numbered by their index with two digits, e.g. layer_00 and layer_01,
            // matching the paths Capture builds.
            string png_folder = string.Format("{0}/layer_{1:D2}/", realFolder, j);
            if (!Directory.Exists(png_folder))
            {
                Directory.CreateDirectory(png_folder);
            }
        }
        string png_folder1 = string.Format("{0}/layer_background/", realFolder);
        if (!Directory.Exists(png_folder1))
        {
            Directory.CreateDirectory(png_folder1);
        }

        // From the next Update on, a Capture coroutine is started every frame.
        readyToCapture = true;
        Started = true;
    }

    public void Stop()
    {
        // Otherwise setting done lets LateUpdate of this same frame end the run.
        if (!readyToCapture)
        {
            return;
        }

        done = true;
    }

    void SetUpGroup()
    {
        CameraGroups.Clear();

        foreach (Camera c1 in Cameras)
        {
            CameraGroup group = new CameraGroup();
            group.Camera_Origin = c1;
            group.Initial();
            CameraGroups.Add(group);
        }
    }

    void Update()
    {
        if (!Started)
        {
            return;
        }
        if (done)
        {
            return;
        }

        // One coroutine per frame, so each rendered frame gives one saved frame per layer.
        StartCoroutine(Capture());
    }

    void LateUpdate()
    {
        // Runs after all Update calls, so a run ended this frame is torn down before the
        // end-of-frame capture. Clearing Started makes any pending Capture exit.
        if (done && Started)
        {
            CleanUp();
            Time.timeScale = originaltimescaleTime;
            Time.captureFramerate = 0;
            Started = false;
        }
    }

    void CleanUp()
    {
        foreach (CameraGroup group in CameraGroups)
        {
            group.Clear();
        }

        if (SkyCamera != null)
        {
            SkyCamera.targetTexture = null;
            if (skyRenderTexture != null)
            {
                skyRenderTexture.Release();
            }
            // Destroying skyTex makes the null check in Capture create a new one on a later run.
            Destroy(skyTex);
        }

    }

    IEnumerator Capture()
    {
        // Game time is frozen while the frame is read back and encoded, and restored near the end
        // of this coroutine.
        Time.timeScale = 0.0f;
        // By now LateUpdate has run; if it ended the run, nothing is written.
        yield return new WaitForEndOfFrame();
        if (!Started)
        {
            yield break;
        }
        for (int i = 0; i < CameraGroups.Count; i++)
        {
            CameraGroup group = CameraGroups[i];
            // Example: realFolder Walk1, animationName Walk, group 0 and frame 7 give
            // Walk1/layer_00/Walk_frame00007.png.
            string filename = string.Format("{0}/layer_{2:D2}/{1}_frame{3:D05}.png", realFolder, animationName, i, videoframe);
            group.Capture(filename, CaptureWidth, CaptureHeight);
        }

        if (SkyCamera != null)
        {
            string filename = string.Format("{0}/layer_background/{1}_frame{2:D05}.png", realFolder, animationName, videoframe);
            if (skyRenderTexture == null)
            {
                skyRenderTexture = new RenderTexture(CaptureWidth, CaptureHeight, 24, RenderTextureFormat.ARGB32);
            }
            SkyCamera.targetTexture = skyRenderTexture;
            SkyCamera.Render();
            // ReadPixels copies from the active render texture, so this must point at the sky
            // target first.
            RenderTexture.active = SkyCamera.targetTexture;
            if (skyTex == null)
            {
                skyTex = new Texture2D(CaptureWidth, CaptureHeight, TextureFormat.ARGB32, false);
            }
            skyTex.ReadPixels(new Rect(0, 0, CaptureWidth, CaptureHeight), 0, 0);
            skyTex.Apply();
            byte[] bytes = skyTex.EncodeToPNG();
            File.WriteAllBytes(filename, bytes);
        }
        videoframe++;
        Time.timeScale = originaltimescaleTime;
        // Example: with framesToCapture 25, frames 0 to 24 are written and the 25th finished
        // capture sets done.
        if (videoframe == framesToCapture)
        {
            done = true;
        }
    }
    void OnGUI()
    {
        if (!DebugUI) return;
        if (GUILayout.Button("Run"))
        {
            Run();
        }
    }

    /// <summary>
    /// The same string becomes the file prefix and the base folder, e.g. Walk gives
    /// Walk/layer_00/Walk_frame00000.png if no Walk folder exists yet.
    /// </summary>
    public void SetAnimationName(string anim)
    {
        animationName = anim;
        folder = anim;
    }

    public void CaptureStart()
    {
        if (!Application.isPlaying) return;
        // A large count, so capture goes on until CaptureStop or 9999 frames.
        framesToCapture = 9999;
        Run();
    }

    public void CaptureStop()
    {
        if (!Application.isPlaying) return;
        Stop();
    }

    /// <summary>
    /// Holds one source camera with its two helper cameras and the textures used to capture it. The
    /// textures are created on the first Capture and kept across frames until Clear.
    /// </summary>
    public class CameraGroup
    {
        public Camera Camera_Origin;
        public Camera Camera_Black;
        public Camera Camera_White;
        public RenderTexture RenderTexture_Black;
        public RenderTexture RenderTexture_White;
        public Texture2D Tex_Black;
        public Texture2D Tex_White;
        public Texture2D Tex_Output;

        private RenderTexture RenderTexture_Black_Output;
        private RenderTexture RenderTexture_Black_Output1;
        private RenderTexture RenderTexture_White_Output;
        private RenderTexture RenderTexture_White_Output1;

        /// <summary>
        /// Camera_Origin must be set first. Both helpers copy only its culling mask and clear to a
        /// solid black or white colour, so the same objects are rendered over two known
        /// backgrounds.
        /// </summary>
        public void Initial()
        {
            GameObject cam1 = new GameObject("Black Camera");
            cam1.transform.localPosition = new Vector3(0, 0, -10f);
            Camera_Black = cam1.AddComponent<Camera>();
            Camera_Black.cullingMask = Camera_Origin.cullingMask;
            Camera_Black.backgroundColor = Color.black;
            Camera_Black.clearFlags = CameraClearFlags.SolidColor;

            GameObject cam = new GameObject("White Camera");
            cam.transform.localPosition = new Vector3(0, 0, -10f);
            Camera_White = cam.AddComponent<Camera>();
            Camera_White.cullingMask = Camera_Origin.cullingMask;
            Camera_White.clearFlags = CameraClearFlags.SolidColor;
            Camera_White.backgroundColor = Color.white;
        }

        public void Refresh()
        {

        }

        /// <summary>
        /// Called by CleanUp when a run ends; it destroys the helper camera objects and the
        /// textures, and releases the render textures.
        /// </summary>
        public void Clear()
        {
            if (Camera_Black != null)
            {
                Destroy(Camera_Black.gameObject);
            }
            if (Camera_White != null)
            {
                Destroy(Camera_White.gameObject);
            }
            if (Tex_Output != null)
            {
                Destroy(Tex_Output);
            }
            if (Tex_Black != null)
            {
                Destroy(Tex_Black);
            }
            if (Tex_White != null)
            {
                Destroy(Tex_White);
            }
            if (RenderTexture_Black != null)
            {
                RenderTexture_Black.Release();
            }
            if (RenderTexture_White != null)
            {
                RenderTexture_White.Release();
            }
        }

        void Apply<T>(GameObject target) where T : Component
        {
            T comp = Camera_Origin.GetComponent<T>();
            CopyComponent(comp, target);
        }

        /// <summary>
        /// Adds a component of original's runtime type to destination and copies each public field
        /// across by reflection; properties are not copied.
        /// </summary>
        public static T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            System.Type type = original.GetType();
            var dst = destination.AddComponent(type) as T;
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (var field in fields)
            {
                field.SetValue(dst, field.GetValue(original));
            }
            return dst;
        }


        /// <summary>
        /// Renders the view over black and then over white, derives straight alpha and colour for
        /// each pixel, and writes the result as a PNG to filename. The size passed on the first
        /// call fixes the texture sizes for later calls.
        /// </summary>
        public void Capture(string filename, int captureWidth, int captureHeight)
        {
            if (RenderTexture_Black == null)
            {
                RenderTexture_Black = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                RenderTexture_Black_Output = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                RenderTexture_Black_Output1 = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                // Eight-sample multisampling smooths edges in the render targets before their
                // pixels are read back.
                RenderTexture_Black.antiAliasing = 8;
                RenderTexture_Black_Output.antiAliasing = 8;
                RenderTexture_Black_Output1.antiAliasing = 8;
            }
            if (RenderTexture_White == null)
            {
                RenderTexture_White = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                RenderTexture_White_Output = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                RenderTexture_White_Output1 = new RenderTexture(captureWidth, captureHeight, 24, RenderTextureFormat.ARGB32);
                RenderTexture_White.antiAliasing = 8;
                RenderTexture_White_Output.antiAliasing = 8;
                RenderTexture_White_Output1.antiAliasing = 8;
            }

            // Only the field of view is copied from the origin camera on each frame.
            Camera_Black.fieldOfView = Camera_Origin.fieldOfView;
            Camera_Black.targetTexture = RenderTexture_Black;
            Camera_Black.Render();
            // ReadPixels reads from RenderTexture.active, so this must be set before reading.
            RenderTexture.active = RenderTexture_Black;
            if (Tex_Black == null)
            {
                Tex_Black = new Texture2D(captureWidth, captureHeight, TextureFormat.ARGB32, false);
            }
            Tex_Black.ReadPixels(new Rect(0, 0, captureWidth, captureHeight), 0, 0);
            Tex_Black.Apply();

            Camera_White.fieldOfView = Camera_Origin.fieldOfView;
            Camera_White.targetTexture = RenderTexture_White;
            Camera_White.Render();
            RenderTexture.active = RenderTexture_White;
            if (Tex_White == null)
            {
                Tex_White = new Texture2D(captureWidth, captureHeight, TextureFormat.ARGB32, false);
            }
            Tex_White.ReadPixels(new Rect(0, 0, captureWidth, captureHeight), 0, 0);
            Tex_White.Apply();

            if (Tex_White && Tex_Black)
            {
                if (Tex_Output == null)
                {
                    Tex_Output = new Texture2D(captureWidth, captureHeight, TextureFormat.ARGB32, false);
                }

                // A pixel of colour c with coverage a reads a*c over black and a*c+(1-a) over
                // white, so the brightness gap is 1-a. For example, half-covered red reads
                // (0.5,0,0) and (1,0.5,0.5), giving a gap of 0.5 and alpha 0.5.
                for (int y = 0; y < Tex_Output.height; y++)
                {
                    for (int x = 0; x < Tex_Output.width; x++)
                    {
                        // pixel colours with white background
                        var pW = Tex_White.GetPixel(x, y);
                        // pixel colours with black background
                        var pB = Tex_Black.GetPixel(x, y);

                        // get alpha from pixel differental on rgb:
                        float alpha = ((pW.r + pW.g + pW.b) / 3) - ((pB.r + pB.g + pB.b) / 3);
                        // invert the result:
                        alpha = 1 - alpha;

                        // by this point we have alpha defined. so what about RGB components.

                        Color color2;
                        // Pure background pixels read 1 over white and 0 over black, which gives
                        // alpha 0.
                        if (alpha <= 0)
                        {
                            // avoid divide by 0 on pure masked areas.
                            // no alpha, no colour, completely transparent.
                            color2 = Color.clear;
                        }
                        else
                        {
                            // work out the color by dividing by the alpha:
                            var color1 = Tex_Black.GetPixel(x, y);
                            // Dividing by alpha undoes the premultiplication, e.g. (0.5,0,0)/0.5
                            // gives (1,0,0).
                            float r = color1.r / alpha;
                            float g = color1.g / alpha;
                            float b = color1.b / alpha;


                            float max = 1;


                            // If one channel is above 1 and strictly the largest, all three are
                            // scaled by it so that channel becomes 1 and the hue is kept, e.g.
                            // (1.5,0.6,0.3) becomes (1,0.4,0.2).
                            if (r > 1 && (r > g && r > b))
                            {
                                max = r;
                            }
                            else if (g > 1 && (g > b && g > r))
                            {
                                max = g;
                            }
                            else if (b > 1 && (b > g && b > r))
                            {
                                max = b;
                            }

                            // then assemble the colour:
                            color2 = new Color(r / max, g / max, b / max);
                        }
                        // A Color built from three values has alpha 1, so the derived alpha is
                        // applied afterwards.
                        color2.a = alpha;

                        Tex_Output.SetPixel(x, y, color2);
                    }
                }

                // The ARGB32 texture keeps its alpha channel in the PNG, so uncovered areas stay
                // transparent in the file.
                byte[] bytes = Tex_Output.EncodeToPNG();
                File.WriteAllBytes(filename, bytes);
            }

        }
    }

}
