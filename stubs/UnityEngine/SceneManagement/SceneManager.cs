// Stand-in for the Unity engine (not Unity's code): scene loading.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the current frame every object of the old scene is destroyed, then the
        /// scene registered under sceneName is built and its objects get Awake.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.strPendingScene = sceneName;
        }
    }
}
