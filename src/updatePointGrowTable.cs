/*
 * Serializable asset that holds updatePointGrowData rows in itemList, appended through AddDataObj
 * and exposed by GetEnumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class updatePointGrowTable : ScriptableObject ,IDataList
{
    
        public List<updatePointGrowData> itemList = new List<updatePointGrowData>();

        public updatePointGrowTable(){

        }

        public System.Collections.IEnumerable GetEnumerator() {
                return itemList;
        }

        public void AddDataObj(object _data){
                // The cast throws InvalidCastException if _data is not an updatePointGrowData; a
                // null is stored.
                itemList.Add((updatePointGrowData)_data);
        }

}

[System.Serializable]
public class updatePointGrowData {
    
        public int id;
        
        public int num;
        
        public int addPointGrow;
    

			public updatePointGrowData(){

			}
}
