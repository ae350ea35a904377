/*
 * Serializable asset that holds WuXingData rows in itemList, appended through AddDataObj and
 * exposed directly by GetEnumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class WuXingTable : ScriptableObject ,IDataList
{
    
        public List<WuXingData> itemList = new List<WuXingData>();

        public WuXingTable(){

        }

        public System.Collections.IEnumerable GetEnumerator() {
                return itemList;
        }

        public void AddDataObj(object _data){
                // The cast throws InvalidCastException if _data is not a WuXingData; a null passes
                // and is stored.
                itemList.Add((WuXingData)_data);
        }

}

[System.Serializable]
public class WuXingData {
    
        public int id;
        
        public int nameLid;
        
        public string param;
        
        public string wuxingShow;
        
        public string crystal;
    

			public WuXingData(){

			}
}
