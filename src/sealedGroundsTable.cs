/*
 * Serializable asset that holds sealedGroundsData rows in itemList. AddDataObj appends rows
 * through the IDataList interface, and GetEnumerator returns the list itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class sealedGroundsTable : ScriptableObject ,IDataList
{
    
        public List<sealedGroundsData> itemList = new List<sealedGroundsData>();

        public sealedGroundsTable(){

        }

        public System.Collections.IEnumerable GetEnumerator() {
                return itemList;
        }

        public void AddDataObj(object _data){
                // The cast throws InvalidCastException if _data is not a sealedGroundsData; a null
                // passes and is stored.
                itemList.Add((sealedGroundsData)_data);
        }

}

[System.Serializable]
public class sealedGroundsData {
    
        public int id;
        
        public int auto;
        
        public int mobID;
        
        public int boxID;
        
        public int transferID;
        
        public string awardPreview;
    

			public sealedGroundsData(){

			}
}
