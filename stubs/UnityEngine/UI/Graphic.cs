// Stands in for the namespace UnityEngine.UI (imported by src, whose UI is NGUI; nothing from it is used).
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
    }
}
