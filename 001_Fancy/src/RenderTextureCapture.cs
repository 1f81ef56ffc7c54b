/*
 * Renders the camera once, copies a rectangle from the active render target into an RGB24 texture,
 * writes it as PNG, and then hands the texture to the callback.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 相机截图，保存为PNG
/// </summary>
public static class RenderTextureCapture
{
    public static void RenderTextureCaptureByCamera(Camera camera, Rect rect, string path, Action<Texture2D> callback)
    {
        camera.Render();
        // The width and height are truncated to whole pixels.
        var texture = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        // The file is written before the callback runs.
        File.WriteAllBytes(path, texture.EncodeToPNG());
        callback(texture);
    }
}
