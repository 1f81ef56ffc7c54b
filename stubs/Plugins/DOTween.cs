// Stands in for DOTween (DG.Tweening): Init and the Transform.DOMove shortcut, with DOTween's
// default OutQuad ease, driven by game time.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Nothing to set up here.</summary>
        public static void Init()
        {
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position of target to endValue over duration seconds of game time.</summary>
        public static void DOMove(this Transform target, Vector3 endValue, float duration)
        {
            PluginRunner.Run(Move(target, endValue, duration));
        }

        private static IEnumerator Move(Transform target, Vector3 to, float duration)
        {
            Vector3 from = target.position;
            float time = 0;
            // The 0.0001 s margin absorbs float rounding of the summed frame times.
            while (time < duration - 0.0001f)
            {
                yield return null;
                if (target == null)
                    yield break;
                time += Time.deltaTime;
                float k = time >= duration - 0.0001f ? 1 : time / duration;
                k = k * (2 - k);
                target.position = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
            }
            if (target != null)
                target.position = to;
        }
    }
}
