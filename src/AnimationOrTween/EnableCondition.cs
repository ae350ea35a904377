/*
 * Playback options for a tween: when to enable its target, when to disable it, and its direction.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
	public enum DisableCondition
	{
		/// <summary>
		/// Reverse is -1 and forward is 1, as in Direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward,
	}
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward,
	}
}
