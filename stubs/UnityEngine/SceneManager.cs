// Stands in for Unity's SceneManager: the named scene's layout replaces every root not kept, at the end of the frame.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName, null);

    public static AsyncOperation LoadSceneAsync(string sceneName)
    {
        var op = new AsyncOperation();
        EngineHost.RequestScene(sceneName, op);
        return op;
    }
}
