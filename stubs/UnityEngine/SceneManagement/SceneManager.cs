// Stand-in for Unity's SceneManager: scenes are the builders the host registered with EngineHost.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the current frame; an unknown name logs an error and returns null, as in Unity.
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestLoad(sceneName);
    }
}
