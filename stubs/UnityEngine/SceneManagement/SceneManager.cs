// Stands in for the namespace UnityEngine.SceneManagement (src imports it but loads scenes through Application's Unity 4 API).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
