// Stands in for the update loops of the DOTween and vp_Timer plugins: a hidden object kept
// across scene loads that runs their tweens and timers as coroutines.
using System.Collections;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
    private static PluginRunner _inis;

    /// <summary>Starts routine on the runner, creating the runner on first use.</summary>
    internal static void Run(IEnumerator routine)
    {
        if (_inis == null)
        {
            var go = new GameObject("[PluginRunner]") { hideFlags = HideFlags.HideInHierarchy };
            DontDestroyOnLoad(go);
            _inis = go.AddComponent<PluginRunner>();
        }
        _inis.StartCoroutine(routine);
    }
}
