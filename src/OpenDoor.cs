/*
 * Cross-fades this object's Animation to the animName clip over 0.1 seconds, stopping other clips;
 * does nothing without an Animation.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour 
{
    public string animName;
    public void PlayOpenDoorAnimation(Object _go)
    {
        Animation centerAnim = GetComponent<Animation>();
        if (centerAnim == null)
        {
            return; 
        }
        else
        {
            centerAnim.CrossFade(animName, 0.1f, PlayMode.StopAll);
        }
    }
}
