/*
 * Loads the LuBanCamera scene asynchronously and logs its load progress each frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingLuBan : MonoBehaviour
{
    AsyncOperation asyn;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Load());
    }
    private void Update()
    {
        // asyn is already set here, since Start runs first and Load assigns it before yielding.
        Debug.Log(asyn.progress);
        
    }
    IEnumerator Load()
    {

        asyn = SceneManager.LoadSceneAsync("LuBanCamera");
        yield return asyn;
    }
}
