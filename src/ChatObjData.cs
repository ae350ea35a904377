/*
 * Holds one chat entry's payload, prefab path, optional local bounds and scroll object; equality
 * and hashing go by the payload alone.
 */
using UnityEngine;

public class ChatObjData  {
	public object obj;
	public string prefabPath;
	public Bounds? bounds;
	public ChatScrollObj go;
	public Bounds getBounds
	{
		get
		{
			// bounds.Value throws when bounds is null, so bounds must be set before this is read.
			Bounds bound = new Bounds();
			bound.size = bounds.Value.size;
			bound.center = bounds.Value.center;
			if(go != null)
			{
				bound.center += go.transform.localPosition;
			}

			return bound;
		}
	}

	public override bool Equals(object _obj)
	{
		if(_obj is ChatObjData)
		{
			ChatObjData chatObjData = (ChatObjData)_obj;

			return obj == chatObjData.obj;
		}

		return false;
	}

	public override int GetHashCode ()
	{
		return obj.GetHashCode();
	}
}
