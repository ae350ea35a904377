/*
 * Serves the assets assigned in loadObj by name. Each instance also registers in a static map
 * under its GameObject's name, so other code can find or destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 预加载对象
/// </summary>
public class PreLoadObj : MonoBehaviour
{
	public List<Object> loadObj = new List<Object>();
	public Dictionary<string,Object> objDic = new Dictionary<string, Object>();
	private static Dictionary<string,PreLoadObj> preloadObj = new Dictionary<string, PreLoadObj>();
	// Use this for initialization
	void Awake ()
	{
		// A later instance whose GameObject has the same name overwrites the earlier registration.
		preloadObj[gameObject.name] = this;
		for(int i = 0 ; i < loadObj.Count ; i++ )
		{
			objDic[loadObj[i].name] = loadObj[i];
		}
	}
	
	public Object Load(string _name)
	{
		Object _object = null;
		objDic.TryGetValue(_name,out _object);
		return _object;
	}
	
	public static void Destroy(string _name)
	{
		if(preloadObj.ContainsKey(_name))
		{
			Object.Destroy(preloadObj[_name].gameObject);
		}
	}
	
	public static PreLoadObj GetPreLoadObj(string _name)
	{
		PreLoadObj _preLoadObj = null;
		preloadObj.TryGetValue(_name,out _preLoadObj);
		return _preLoadObj;
	}
}
