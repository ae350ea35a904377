/*
 * Component holding a team buff and a transform as public fields.
 */
using UnityEngine;

public class TeamBuffUI: MonoBehaviour
{
	public TeamBuff buff;
	public Transform trans;

	public TeamBuffUI (TeamBuff _buff, Transform _trans)
	{

	}
}
