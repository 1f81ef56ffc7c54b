/*
 * Static helpers that decode a base64 image into a texture and map a screen position to a point
 * measured from the screen centre in a CanvasScaler's reference units.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Fancy
{
    public class Utilities
    {
        /// <summary>
        /// base64转Texture2D
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        public static Texture2D Base64StringToTexture2D(string base64)
        {
            // The 400x400 size is only a starting size, since LoadImage resizes the texture to the
            // decoded image. Invalid base64 throws FormatException, which is caught and logged,
            // and the unloaded texture is still returned rather than null.
            Texture2D texture2d = new Texture2D(400, 400, TextureFormat.ARGB32, false);
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                texture2d.LoadImage(bytes);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
            return texture2d;
        }

        /// <summary>
        /// 屏幕坐标转UI坐标
        /// </summary>
        public static Vector2 ScreenPointToUIPoint(Vector3 position, CanvasScaler canvasScaler)
        {
            Vector2 referenceResolution;
            // Above 0.5 the reference height is kept and the width follows the screen aspect;
            // otherwise the width is kept. Example: reference 1080x1920, match 0, screen 1080x2340
            // gives 1080 x (1080*2340/1080) = 1080x2340.
            if (canvasScaler.matchWidthOrHeight > 0.5f)
            {
                referenceResolution = new Vector2(canvasScaler.referenceResolution.y * Screen.width / Screen.height, canvasScaler.referenceResolution.y);
            }
            else
            {
                referenceResolution = new Vector2(canvasScaler.referenceResolution.x, canvasScaler.referenceResolution.x * Screen.height / Screen.width);
            }

            Vector2 pos = Vector2.zero;
            // Offset from the screen centre, scaled to reference units. With a reference width of
            // 1080 on a 540-wide screen, x=540 gives 1080*(540-270)/540 = 540.
            pos.x = referenceResolution.x * (position.x - Screen.width / 2f) / Screen.width;
            pos.y = referenceResolution.y * (position.y - Screen.height / 2f) / Screen.height;
            return pos;
        }

    }
}
