/*
 * Keeps purchasable product rows in productList. AddDataObj casts and appends each row, and
 * GetEnumerator returns that same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
////////////////////////////////////////////////////////////
// AUTO GEN, DON'T MODIFY!
/////////////////////////////////////////////////////////////
[Serializable]
public class ProductTable : ScriptableObject, IDataList
{

	public List<ProductData> productList = new List<ProductData> ();

    public System.Collections.IEnumerable GetEnumerator()
    {
        return productList;
    }

    public void AddDataObj(System.Object _data)
    {
        productList.Add((ProductData)_data);
    }
}
[Serializable]
public class ProductData{
	public int id;
	/// <summary>
	/// 

/// 购买类型(常规，板时间，银币，累计)

	/// </summary>
	public int buyType;
	/// <summary>
	/// 

/// 需求货币类型和数量

	/// </summary>
	public string costMoney;
	/// <summary>
	/// The iOS and Android product ids sit side by side, so one row serves both platforms.
	/// </summary>
	public string iosProductID;
	/// <summary>
	/// 

/// 安卓结算渠道ID

	/// </summary>
	public string androidProductID;
}
