/*
 * Tracks a set of named Parts together with one recycle flag, pushing that flag to the parts
 * through ProductionOrRecycle and raising visible or notVisible when it changes. RecycleProduction
 * switches the whole set, while AddPart, RemovePart and the ChangeProductionCommond overloads act
 * on a single part by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Production  {
	public Action visible; //可见
	public Action notVisible; //不可见
	private Dictionary<string , Part> production = new Dictionary<string , Part>(); // productName ,  part;

	public Production(){
	}

	/// <summary>
	/// Starts false, so parts added before SetInitState or RecycleProduction are told they are
	/// produced.
	/// </summary>
	public bool recycle{ get; private set;} // 整个Production回收不回收

	/// <summary>
	/// Fires the matching callback on every call, even with an unchanged value, but does not touch
	/// parts already added.
	/// </summary>
	public void SetInitState(bool _recycle){
		recycle = _recycle;
		if(!recycle){
			if(visible != null){
				visible();
			}
		}else{
			if(notVisible != null){
				notVisible();
			}
		}
	}

	public void AddPart(string _productName , Part _product){
		// A duplicate name is ignored and the first part kept; while recycled, a new part is
		// stored without any ProductionOrRecycle call.
		if(!production.ContainsKey(_productName)){
			production[_productName] = _product;
			if(!recycle){
				_product.ProductionOrRecycle(recycle);
			}
		}
	}

	public void RemovePart(string _productName){
		if(production.ContainsKey(_productName)){
			Part _part = production[_productName];
			// The part is recycled before it leaves the dictionary.
			_part.ProductionOrRecycle(true);
			production.Remove(_productName);
		}
	}
	

	public bool HasPart(string _productName){
		Part _part = null;
		return production.TryGetValue(_productName , out _part);
	}

	public T GetPart<T>(string _productName) where T : Part{
		Part _part = null;
		production.TryGetValue(_productName , out _part);
		// Null both when the name is missing and when the part is not a T.
		return _part as T;
	}

	public Part GetPart(string _productName){
		Part _part = null;
		production.TryGetValue(_productName , out _part);
		return _part;
	}

	public void RecycleProduction(bool _recycle){
		// Acts only on a real change: the callback fires first, then every part gets the new
		// state.
		if(recycle != _recycle){
			recycle = _recycle;
			if(recycle){
				if(notVisible != null){
					notVisible();
				}
			}else{
				if(visible != null){
					visible();
				}
			}
			foreach(KeyValuePair<string , Part> pair in production){
				pair.Value.ProductionOrRecycle(recycle);
			}
		}
	}

	public void RecycleAll(){
		// Recycles and drops every part but leaves the recycle flag as it is and fires neither
		// callback.
		foreach(KeyValuePair<string , Part> pair in production){
			pair.Value.ProductionOrRecycle(true);
		}
		production.Clear();
	}

	/// <summary>
	/// Unknown part names are ignored in every overload.
	/// </summary>
	public void ChangeProductionCommond(string _partName, string _productionCommond){
		Part _part = null;
		production.TryGetValue(_partName, out _part);
		if(_part != null){
			_part.ChangeProductionCommond(_productionCommond);
		}
	}

	public void ChangeProductionCommond(string _partName, List<string> _productionCommond){

		Part _part = null;
		production.TryGetValue(_partName, out _part);
		if(_part != null){
			_part.ChangeProductionCommond(_productionCommond);
		}
	}

	public void ChangeProductionCommond(string _partName, List<string> _productionCommond, List<string> _boneNames){
		Part _part = null;
		production.TryGetValue(_partName, out _part);
		if(_part != null){
			// The bone-name overloads apply only to GameObjPart; other part types are skipped.
			GameObjPart _goPart = _part as GameObjPart;
			if(_goPart != null){
				_goPart.ChangeProductionCommond(_productionCommond , _boneNames);
			}
		}
	}

	public void ChangeProductionCommond(string _partName, string _productionCommond, string _boneNames){
		Part _part = null;
		production.TryGetValue(_partName, out _part);
		if(_part != null){
			GameObjPart _goPart = _part as GameObjPart;
			if(_goPart != null){
				_goPart.ChangeProductionCommond(_productionCommond , _boneNames);
			}
		}
	}
}
