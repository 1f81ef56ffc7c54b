// Stands in for Unity's assets, rendering and downloads: Texture2D (StbImageSharp), Sprite, TextAsset,
// Camera, Canvas, CanvasRenderer, WWW (HttpClient, so http_proxy applies; file:// from disk), WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine;

public enum TextureFormat
{
    RGB24 = 3,
    ARGB32 = 5
}

public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

/// <summary>RGBA pixels; nothing is drawn, so ReadPixels leaves them blank.</summary>
public class Texture2D : Texture
{
    private byte[] data;

    /// <summary>
    /// textureFormat and mipChain are ignored here, and pixels are always four bytes of RGBA. Unity
    /// stores the format that was asked for.
    /// </summary>
    public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.ARGB32, bool mipChain = false)
    {
        this.width = width;
        this.height = height;
        data = new byte[width * height * 4];
    }

    public bool LoadImage(byte[] bytes)
    {
        try
        {
            var img = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            (width, height, data) = (img.Width, img.Height, img.Data);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public byte[] EncodeToPNG() => Encode(s => new ImageWriter().WritePng(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s));

    public byte[] EncodeToJPG(int quality = 75)
        => Encode(s => new ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality));

    private static byte[] Encode(Action<Stream> write)
    {
        using var s = new MemoryStream();
        write(s);
        return s.ToArray();
    }

    /// <summary>
    /// Copies nothing in this stub. Unity reads the active render target into the texture.
    /// </summary>
    public void ReadPixels(Rect source, int destX, int destY)
    {
    }

    public void Apply()
    {
    }
}

/// <summary>A part of a texture; pivot in pixels, bounds in units of 100 pixels.</summary>
public class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public Vector2 pivot { get; private set; }
    /// <summary>
    /// Only the size is set, so the centre stays at zero. Unity's sprite bounds are offset by the
    /// pivot.
    /// </summary>
    public Bounds bounds => new Bounds { size = rect.size / 100 };

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = "" };
}

public class TextAsset : Object
{
    public TextAsset(string text)
    {
        this.text = text;
    }

    public string text { get; }
}

public class Camera : Behaviour
{
    /// <summary>
    /// Renders nothing here, unlike Unity's Camera.Render.
    /// </summary>
    public void Render()
    {
    }
}

/// <summary>A screen canvas: centred on the screen, scaled by its CanvasScaler.</summary>
public class Canvas : Behaviour
{
    /// <summary>The scale of the outermost canvas above c (1 without a CanvasScaler).</summary>
    internal static float ScaleOf(Component c)
    {
        Canvas top = null;
        for (var t = c.transform; t != null; t = t._parent)
            top = t.GetComponent<Canvas>() ?? top;
        var scaler = top?.GetComponent<UI.CanvasScaler>();
        // Takes the width ratio when matchWidthOrHeight is at most 0.5 and the height ratio
        // otherwise. Unity's Scale With Screen Size mode blends the two logarithmically by that
        // weight.
        return scaler ? scaler.matchWidthOrHeight <= 0.5f ? Screen.width / scaler.referenceResolution.x : Screen.height / scaler.referenceResolution.y : 1;
    }
}

/// <summary>Keeps a texture set straight on the renderer (the player's show prints its size).</summary>
public class CanvasRenderer : Component
{
    internal Texture texture;

    public void SetTexture(Texture texture) => this.texture = texture;
}

public class WWWForm
{
    internal readonly List<string> fields = new List<string>();

    public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
}

/// <summary>A download; error is set on a network error or a non-2xx answer.</summary>
public class WWW
{
    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private static readonly List<WWW> running = new List<WWW>();
    private readonly Task<(byte[] data, string error)> task;

    public WWW(string url) : this(url, null, null)
    {
    }

    public WWW(string url, WWWForm form)
        : this(url, Encoding.UTF8.GetBytes(string.Join("&", form.fields)), new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" })
    {
    }

    public WWW(string url, byte[] postData, Dictionary<string, string> headers)
    {
        try
        {
            if (url.StartsWith("file://"))
            {
                string path = url.Substring(7);
                task = Task.FromResult(File.Exists(path) ? (File.ReadAllBytes(path), (string)null) : (null, "Couldn't open file " + path));
                return;
            }
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                req.Content = new ByteArrayContent(postData);
            foreach (var h in headers ?? new Dictionary<string, string>())
                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(req);
            running.Add(this);
        }
        catch (Exception e)
        {
            task = Task.FromResult(((byte[])null, e.Message));
        }
    }

    private static async Task<(byte[], string)> Send(HttpRequestMessage req)
    {
        try
        {
            using var r = await http.SendAsync(req);
            var data = await r.Content.ReadAsByteArrayAsync();
            return (data, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
        }
        catch (Exception e)
        {
            return (null, e.Message);
        }
    }

    internal static bool InFlight
    {
        get
        {
            running.RemoveAll(w => w.isDone);
            return running.Count > 0;
        }
    }

    public bool isDone => task.IsCompleted;
    public string error => isDone ? task.Result.error : null;
    public byte[] bytes => isDone ? task.Result.data ?? new byte[0] : null;
    public string text => isDone ? Encoding.UTF8.GetString(bytes) : null;

    public Texture2D texture
    {
        get
        {
            var t = new Texture2D(2, 2);
            return isDone && t.LoadImage(bytes) ? t : null;
        }
    }
}
