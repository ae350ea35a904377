/*
 * Serializable asset that holds npcSelectData rows in itemList. AddDataObj appends rows through
 * the IDataList interface, and GetEnumerator returns the list itself for iteration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class npcSelectTable : ScriptableObject ,IDataList
{
    
        public List<npcSelectData> itemList = new List<npcSelectData>();

        public npcSelectTable(){

        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see rows added later.
        /// </summary>
        public System.Collections.IEnumerable GetEnumerator() {
                return itemList;
        }

        public void AddDataObj(object _data){
                // The cast throws InvalidCastException if _data is not an npcSelectData; a null
                // passes and is stored.
                itemList.Add((npcSelectData)_data);
        }

}

[System.Serializable]
public class npcSelectData {
    
        public int id;
        
        public int showLevel;
        
        public int npcid;
        
        public int showExp;
        
        public int showTips;
        
        public int recammendMinLevel;
        
        public int recammendMaxLevel;
        
        public string level;
        
        public int page;
    

			public npcSelectData(){

			}
}
