/*
 * Pairs a bag item with the quick action offered for it: use, equip, repair or repeated use.
 */
using UnityEngine;

public class QuickNoticeData {

    public enum FunType {
        itemuse,      // 使用
        equipput,     // 穿戴
        equipfix,     // 修理
        continueUse,  //连续使用
    }

    public BagObjectInfo bagInfo;
    public FunType funType;

    private QuickNoticeData() { }

    public QuickNoticeData(BagObjectInfo _info, FunType _funtype) {
        bagInfo = _info;
        funType = _funtype;
    }
}
