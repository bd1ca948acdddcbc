// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers (Host.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the end of the frame: destroys what is not kept by DontDestroyOnLoad, then runs the scene's builder.
        public static void LoadScene(string sceneName)
        {
            Runtime.LoadScene(sceneName);
        }
    }
}
