/*
 * Serializable asset that holds weeklyData rows in itemList, appended through AddDataObj and
 * exposed by GetEnumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class weeklyTable : ScriptableObject ,IDataList
{
    
        public List<weeklyData> itemList = new List<weeklyData>();

        public weeklyTable(){

        }

        public System.Collections.IEnumerable GetEnumerator() {
                return itemList;
        }

        public void AddDataObj(object _data){
                // The cast throws InvalidCastException if _data is not a weeklyData; a null is
                // stored.
                itemList.Add((weeklyData)_data);
        }

}

[System.Serializable]
public class weeklyData {
    
        public int id;
        
        public string activeid;
    

			public weeklyData(){

			}
}
