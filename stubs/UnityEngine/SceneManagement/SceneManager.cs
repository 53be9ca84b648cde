// Stand-in for Unity's UnityEngine.SceneManagement namespace: src only imports it; scene loads go through Application.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
