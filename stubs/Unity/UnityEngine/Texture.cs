// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ScreenCapture (Unity engine): textures hold pixels
// (blank unless set), EncodeToPNG writes a real PNG (encoded by StbImageWriteSharp); nothing is rendered, so
// ReadPixels reads transparent black.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
        }

        private void Resize(int w, int h)
        {
            width = Math.Max(1, w);
            height = Math.Max(1, h);
            _pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return _pixels[y * width + x];
        }

        /// <summary>
        /// Does nothing in this stub, since SetPixel already writes the stored pixels; Unity's
        /// Apply uploads them to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Nothing is rendered: the read area becomes transparent black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, Color.clear);
                }
            }
        }

        /// <summary>Reads only the size of a PNG; the pixels stay blank.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only data with a PNG signature passes here; Unity also accepts JPEG data and fills
            // the pixels, while this stub returns false for JPEG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(width, height, (x, y) => _pixels[y * width + x]);
        }

        private static int BigEndian(byte[] d, int i)
        {
            return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }

        public int antiAliasing { get; set; } = 1;

        /// <summary>
        /// Empty in this stub; in Unity, Release frees the texture's GPU memory.
        /// </summary>
        public void Release()
        {
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank PNG of the screen size; a relative path goes under Application.persistentDataPath (its folder is made).</summary>
        public static void CaptureScreenshot(string filename, int superSize)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            var scale = Math.Max(1, superSize);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file is written at once, with every pixel opaque black; Unity instead captures
            // the rendered frame after rendering finishes.
            File.WriteAllBytes(path, Png.Encode(Screen.width * scale, Screen.height * scale, (x, y) => Color.black));
        }
    }

    internal static class Png
    {
        /// <summary>An 8-bit RGBA PNG, written by StbImageWriteSharp; pixel(x, y) with y counted from the bottom, like Unity.</summary>
        internal static byte[] Encode(int width, int height, Func<int, int, Color> pixel)
        {
            var rgba = new byte[width * height * 4];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    Color32 c = pixel(x, height - 1 - y);
                    var i = (y * width + x) * 4;
                    rgba[i] = c.r;
                    rgba[i + 1] = c.g;
                    rgba[i + 2] = c.b;
                    rgba[i + 3] = c.a;
                }
            }
            var output = new MemoryStream();
            new ImageWriter().WritePng(rgba, width, height, ColorComponents.RedGreenBlueAlpha, output);
            return output.ToArray();
        }
    }
}
