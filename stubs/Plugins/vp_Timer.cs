// Stands in for vp_Timer: In(seconds, callback) calls callback once after that much game time.
using System.Collections;
using UnityEngine;

public static class vp_Timer
{
    public delegate void Callback();

    /// <summary>Calls callback once, delay seconds of game time from now (at the earliest next frame).</summary>
    public static void In(float delay, Callback callback)
    {
        PluginRunner.Run(Wait(delay, callback));
    }

    private static IEnumerator Wait(float delay, Callback callback)
    {
        float time = 0;
        do
        {
            yield return null;
            time += Time.deltaTime;
        } while (time < delay - 0.0001f); // the margin absorbs float rounding of the summed frame times
        // A callback whose script has been destroyed meanwhile is dropped.
        if (callback.Target is Object owner && owner == null)
            yield break;
        callback();
    }
}
