// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and ScreenCapture (Unity engine): textures hold pixels
// (blank unless set), EncodeToPNG writes a real PNG; nothing is rendered, so ReadPixels reads transparent black.
using System;
using System.IO;
using System.IO.Compression;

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
            File.WriteAllBytes(path, Png.Encode(Screen.width * scale, Screen.height * scale, (x, y) => Color.black));
        }
    }

    internal static class Png
    {
        private static uint[] _crcTable;

        /// <summary>An 8-bit RGBA PNG; pixel(x, y) with y counted from the bottom, like Unity.</summary>
        internal static byte[] Encode(int width, int height, Func<int, int, Color> pixel)
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (var y = height - 1; y >= 0; y--)
                {
                    for (var x = 0; x < width; x++)
                    {
                        Color32 c = pixel(x, y);
                        row[1 + x * 4] = c.r;
                        row[2 + x * 4] = c.g;
                        row[3 + x * 4] = c.b;
                        row[4 + x * 4] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var output = new MemoryStream();
            output.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            Put(header, 0, width);
            Put(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(output, "IHDR", header);
            Chunk(output, "IDAT", raw.ToArray());
            Chunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void Put(byte[] b, int i, int v)
        {
            b[i] = (byte)(v >> 24);
            b[i + 1] = (byte)(v >> 16);
            b[i + 2] = (byte)(v >> 8);
            b[i + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            Put(head, 0, data.Length);
            for (var i = 0; i < 4; i++)
            {
                head[4 + i] = (byte)type[i];
            }
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            Put(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] data, int start, int count, uint crc)
        {
            if (_crcTable == null)
            {
                _crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    _crcTable[n] = c;
                }
            }
            for (var i = start; i < start + count; i++)
            {
                crc = _crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
