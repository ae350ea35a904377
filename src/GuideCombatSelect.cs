using UnityEngine;

/// <summary>
/// A tutorial step in battle asking the player to pick a target: the pick is a tap on a fighter
/// in the scene, not on a UI control, so the screen is never blocked and the next tap anywhere
/// completes the step.
/// </summary>
public class GuideCombatSelect : GuideBase
{
    public GuideCombatSelect(GuideData _data)
        : base(_data)
    {
    }

    public override bool showBoxCollider
    {
        get { return false; }
    }

    public override bool OnClickGameObject(GameObject _go)
    {
        mHasClick = true;
        return true;
    }
}
