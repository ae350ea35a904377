/*
 * A quick-notice entry for using an item: it reports the itemuse type and, on use, runs the base
 * step and then uses the item.
 */
using DraviLix;

public class ItemShowUI : ShowUI
{
    public override QuickNoticeData.FunType funType
    {
        get
        {
            return QuickNoticeData.FunType.itemuse;
        }
    }

    protected override void OnShow()
    {
        base.OnShow();
    }

    protected override void OnUse()
    {
        base.OnUse();
        // The whole held count of the item is passed to OnUseItem.
        GameUtils.OnUseItem(mItem as ItemInfo, mItem.count);
    }
}
