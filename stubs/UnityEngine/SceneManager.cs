// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: a load request that EngineHost performs after the frame.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(int sceneBuildIndex)
    {
        EngineHost.pendingScene = sceneBuildIndex;
    }
}
