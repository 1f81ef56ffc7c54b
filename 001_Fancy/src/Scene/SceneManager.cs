/*
 * Wraps Unity's scene loading behind a lazily created singleton that remembers which scene was
 * last requested. LoadScene maps each SceneEnum value to the Unity scene of the same name.
 */
namespace Scene
{
    using UnityEngine.SceneManagement;

    public class SceneManager
    {
        private static SceneManager instance;

        private SceneManager()
        {
        }

        internal SceneEnum currSceneEnum { get; private set; }

        internal static SceneManager Instance
        {
            get { return instance ?? (instance = new SceneManager()); }
        }

        internal void LoadScene(SceneEnum sceneEnum)
        {
            // Recorded before the switch, so a value with no matching case is still stored but
            // loads nothing.
            currSceneEnum = sceneEnum;
            switch (currSceneEnum)
            {
                case SceneEnum.Logo:
                    // Loading by name in the default single mode replaces the open scenes, and
                    // each name has to be in the build settings.
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Logo");
                    break;

                case SceneEnum.Main:
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
                    break;

                case SceneEnum.Joke:
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Joke");
                    break;

                case SceneEnum.NativeCamera:
                    UnityEngine.SceneManagement.SceneManager.LoadScene("NativeCamera");
                    break;

                case SceneEnum.HeroEdit:
                    UnityEngine.SceneManagement.SceneManager.LoadScene("HeroEdit");
                    break;

            }
        }

        public enum SceneEnum
        {
            Logo = 0,
            Main,
            Joke,
            NativeCamera,
            HeroEdit,
        }
    }
}
