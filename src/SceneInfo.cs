/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
using UnityEngine.SceneManagement;

public class SceneInfo
{
    public SceneInfo()
    {

    }
}
