/*
 * Switches a fixed, inspector-assigned set of scene objects on and off by name. Awake publishes
 * the static Instance, then deactivates and unparents every non-null entry. ActiveObject then
 * enables only entries whose name matches, and GetGameObject returns the first match or null.
 */
using UnityEngine;

/// <summary>
/// 统一管理活动脚本
/// </summary>

public class ActiveGameObject : MonoBehaviour {
	
	public static ActiveGameObject Instance;
	
	public GameObject[] activeGameObject; //激活场景对象
	
	
	void Awake()
	{
		Instance = this;
		ResetActive();
	}
	
	//设置当前的场景脚本
	public void ActiveObject(string _name)
	{
		if(activeGameObject != null)
		{
			for(int i = 0 ; i < activeGameObject.Length ; i++)
			{
				if(activeGameObject[i] != null)
				{
					activeGameObject[i].SetActive(activeGameObject[i].name == _name);
				}
			}
		}
	}
	
	//重置当前场景脚本
	public void ResetActive()
	{
		if(activeGameObject != null)
		{
			for(int i = 0 ; i < activeGameObject.Length ; i++)
			{
				if(activeGameObject[i] != null)
				{
					activeGameObject[i].gameObject.SetActive(false);
					// Detaching each entry from its parent moves it to the scene root.
					activeGameObject[i].transform.parent = null;
				}
			}
		}
	}
	
	
	public GameObject GetGameObject(string _gameobjName)
	{
		if(activeGameObject != null)
		{
			for(int i = 0 ; i < activeGameObject.Length ; i++)
			{
				if(activeGameObject[i] != null && activeGameObject[i].name == _gameobjName)
				{
					return activeGameObject[i];
				}
			}
		}
		return null;
	}
}
