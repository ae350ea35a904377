/*
 * Empty Unity component: Start and Update have no body, so attaching it adds no behavior.
 */
using UnityEngine;

public class PlayerInfo : MonoBehaviour 
{

	void Start () 
	{
       
	}
	
	void Update () 
	{
	}
}
