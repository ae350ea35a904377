/*
 * Scroll list item whose initialization hook does nothing.
 */
using UnityEngine;

public class RechargeItemUI : BetterScrollObject
{
    protected override void OnInit()
    {

    }
}
