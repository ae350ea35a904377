/*
 * Mall purchase result codes starting at suc = 0, and the two mall price sort orders.
 */
using System;
using DraviLix;

namespace DraviLix
{
	public enum MallBuyType
	{
		suc = 0,
		nodata = 1,
		count = 2,
		price = 3,
        nomoney = 4
	}
    /// <summary>
    /// 商店价格排序类型
    /// </summary>
    [Serializable]
    public enum MallPriceSortType
    {
        down = 0,//降序，贵折扣先掉下来
        up = 1//升序，便宜的折扣先掉下来
    }
}
