// Stand-in for Unity (UnityEngine): WWW, a download (http, https or file URL) run in the background; yield it to wait.
// texture decodes PNG files; other image formats give Unity's small placeholder texture and an error in the log.
// As Unity, the data of a file URL asked before the read is done waits for it (a file is read at once).
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient();

        private readonly Task m_Task;
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private long m_Received;
        private long m_Total = -1;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            this.url = url;
            m_Task = Task.Run(() => Fetch(url, m_Cancel.Token));
        }

        public string url { get; }

        public bool isDone => m_Task.IsCompleted;

        public override bool keepWaiting => !isDone;

        public float progress
        {
            get
            {
                if (isDone) return 1f;
                long total = Interlocked.Read(ref m_Total);
                if (total <= 0) return 0f;
                return Mathf.Clamp01(Interlocked.Read(ref m_Received) / (float)total);
            }
        }

        public string error => isDone ? m_Error : null;

        public byte[] bytes
        {
            get
            {
                if (!WaitIfFile())
                {
                    Debug.LogError("WWW: the download is not finished; bytes are not available yet.");
                    return new byte[0];
                }
                return m_Bytes;
            }
        }

        public string text => WaitIfFile() ? DecodeText(m_Bytes) : string.Empty;

        public Texture2D texture
        {
            get
            {
                if (!WaitIfFile())
                {
                    Debug.LogError("WWW: the download is not finished; texture is not available yet.");
                    return null;
                }
                if (m_Texture == null) m_Texture = PngDecoder.ToTexture(m_Bytes, url);
                return m_Texture;
            }
        }

        private bool WaitIfFile()
        {
            if (!isDone && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) m_Task.Wait();
            return isDone;
        }

        private async Task Fetch(string address, CancellationToken token)
        {
            try
            {
                if (!Uri.TryCreate(address, UriKind.Absolute, out Uri uri))
                {
                    m_Error = "<url> malformed";
                    return;
                }
                if (uri.IsFile)
                {
                    string path = uri.LocalPath;
                    if (!File.Exists(path))
                    {
                        m_Error = "Couldn't open file " + path;
                        return;
                    }
                    await ReadAll(File.OpenRead(path), new FileInfo(path).Length, token);
                    return;
                }
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                {
                    m_Error = "Protocol not supported: " + uri.Scheme;
                    return;
                }
                using (HttpResponseMessage response = await s_Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, token))
                {
                    long length = response.Content.Headers.ContentLength ?? -1;
                    await ReadAll(await response.Content.ReadAsStreamAsync(token), length, token);
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException)
            {
                m_Error = "Request aborted";
            }
            catch (Exception ex)
            {
                m_Error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
        }

        private async Task ReadAll(Stream source, long length, CancellationToken token)
        {
            Interlocked.Exchange(ref m_Total, length);
            using (source)
            using (var buffer = new MemoryStream())
            {
                byte[] chunk = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
                {
                    buffer.Write(chunk, 0, read);
                    Interlocked.Add(ref m_Received, read);
                }
                m_Bytes = buffer.ToArray();
            }
        }

        private static string DecodeText(byte[] data)
        {
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                return Encoding.UTF8.GetString(data, 3, data.Length - 3);
            return Encoding.UTF8.GetString(data);
        }

        public void Dispose()
        {
            if (!m_Task.IsCompleted) m_Cancel.Cancel();
        }
    }

    // PNG reader (8-bit grey, grey+alpha, RGB, RGBA and palette; not interlaced) into a Texture2D, bottom row first.
    internal static class PngDecoder
    {
        internal static Texture2D ToTexture(byte[] data, string source)
        {
            Texture2D texture = Read(data);
            if (texture != null)
                return texture;
            // As Unity: an image it cannot read gives a small placeholder texture.
            Debug.LogError("WWW: the data from " + source + " is not an image this stand-in can read (PNG only).");
            var placeholder = new Texture2D(8, 8);
            var fill = new Color[64];
            for (int i = 0; i < fill.Length; i++) fill[i] = Color.magenta;
            placeholder.SetPixels(fill);
            placeholder.Apply();
            return placeholder;
        }

        // The image as a texture; null when it is not a PNG this reader can read.
        internal static Texture2D Read(byte[] data)
        {
            Color32[] pixels;
            int width, height;
            if (!TryDecode(data, out width, out height, out pixels))
                return null;
            var colors = new Color[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    colors[(height - 1 - y) * width + x] = pixels[y * width + x];
            var texture = new Texture2D(width, height);
            texture.SetPixels(colors);
            texture.Apply();
            return texture;
        }

        private static uint BE(byte[] b, int at) => (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);

        internal static bool TryDecode(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = height = 0;
            pixels = null;
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data == null || data.Length < 33) return false;
            for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return false;

            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            var idat = new MemoryStream();
            int at = 8;
            while (at + 8 <= data.Length)
            {
                int length = (int)BE(data, at);
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (length < 0 || body + length > data.Length) return false;
                switch (type)
                {
                    case "IHDR":
                        width = (int)BE(data, body);
                        height = (int)BE(data, body + 4);
                        bitDepth = data[body + 8];
                        colorType = data[body + 9];
                        interlace = data[body + 12];
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        Array.Copy(data, body, palette, 0, length);
                        break;
                    case "tRNS":
                        paletteAlpha = new byte[length];
                        Array.Copy(data, body, paletteAlpha, 0, length);
                        break;
                    case "IDAT":
                        idat.Write(data, body, length);
                        break;
                }
                if (type == "IEND") break;
                at = body + length + 4;
            }
            if (width <= 0 || height <= 0 || bitDepth != 8 || interlace != 0) return false;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; if (palette == null) return false; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }

            int stride = width * channels;
            byte[] raw;
            try
            {
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    z.CopyTo(output);
                    raw = output.ToArray();
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            if (raw.Length < (stride + 1) * height) return false;

            var current = new byte[stride];
            var previous = new byte[stride];
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int rowStart = y * (stride + 1);
                byte filter = raw[rowStart];
                for (int i = 0; i < stride; i++)
                {
                    int x = raw[rowStart + 1 + i];
                    int a = i >= channels ? current[i - channels] : 0;
                    int b = previous[i];
                    int c = i >= channels ? previous[i - channels] : 0;
                    switch (filter)
                    {
                        case 1: x += a; break;
                        case 2: x += b; break;
                        case 3: x += (a + b) / 2; break;
                        case 4: x += Paeth(a, b, c); break;
                    }
                    current[i] = (byte)x;
                }
                for (int px = 0; px < width; px++)
                {
                    int i = px * channels;
                    Color32 color;
                    switch (colorType)
                    {
                        case 0: color = new Color32(current[i], current[i], current[i], 255); break;
                        case 2: color = new Color32(current[i], current[i + 1], current[i + 2], 255); break;
                        case 3:
                            int p = current[i];
                            byte alpha = paletteAlpha != null && p < paletteAlpha.Length ? paletteAlpha[p] : (byte)255;
                            color = p * 3 + 2 < palette.Length ? new Color32(palette[p * 3], palette[p * 3 + 1], palette[p * 3 + 2], alpha) : new Color32(0, 0, 0, 255);
                            break;
                        case 4: color = new Color32(current[i], current[i], current[i], current[i + 1]); break;
                        default: color = new Color32(current[i], current[i + 1], current[i + 2], current[i + 3]); break;
                    }
                    pixels[y * width + px] = color;
                }
                byte[] swap = previous;
                previous = current;
                current = swap;
            }
            return true;
        }

        private static int Paeth(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
            if (pa <= pb && pa <= pc) return a;
            return pb <= pc ? b : c;
        }
    }
}
