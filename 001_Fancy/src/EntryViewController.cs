/*
 * Starts a coroutine that loads the Loading scene asynchronously, keeping its AsyncOperation in a
 * field while loading runs.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EntryViewController : MonoBehaviour
{
    AsyncOperation async;
    
    public void LoadNativeCameraScene()
    {
        StartCoroutine(Display());
    }

    private IEnumerator Display()
    {
        async = SceneManager.LoadSceneAsync("Loading");
        yield return async;
    }
}
