/*
 * Pairs a bag item with how many of it were added.
 */
using UnityEngine;

public class BagItemAddData {
    public BagObjectInfo item;
    public int addcount;
    public BagItemAddData(BagObjectInfo _item, int _addcount) {
        item = _item;
        addcount = _addcount;
    }
}
