// Stand-in for the Unity engine (UnityEngine.SceneManagement): the game only imports this namespace
// (AddCoinEffect), so it holds just the scene manager's name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
