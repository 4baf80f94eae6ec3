// Stands in for UnityEngine.SceneManagement: scenes are the host's registered builders, loaded at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
