/*
 * A read-only view over the HolidayGiftData config rows: NewHolidayGiftInfo wraps every row, and
 * the name, description and award are looked up again from config on each read.
 */
using System.Collections.Generic;
using DraviLix;

public class HolidayGiftInfo
{
	private HolidayGiftData holidayGiftData;

	protected HolidayGiftInfo(HolidayGiftData _data)
	{
		holidayGiftData = _data;
	}

	public static List<HolidayGiftInfo> NewHolidayGiftInfo()
	{
		List<HolidayGiftInfo> list = new List<HolidayGiftInfo> ();
		List<HolidayGiftData> holidayGiftList = LoaderManager.Instance.GetAllConfigData<HolidayGiftData>();
		// Returns null rather than an empty list when the config table is unavailable, so callers
		// must handle both cases.
		if (holidayGiftList == null)
		{
			return null;
		}
		foreach (var data in holidayGiftList)
		{
			list.Add (new HolidayGiftInfo (data));
		}
		return list;
	}

	public int Id
	{
		get { return holidayGiftData.id; }
	}

	public string Time
	{
		get { return holidayGiftData.time; }
	}

	public string eveTime
	{
		get { return holidayGiftData.eveTime; }
	}

	//图片资源名
	public string Picture
	{
		get { return holidayGiftData.picture; }
	}

	//奖励
	public AwardInfo award
	{
		get 
		{
			// Builds a new AwardInfo on every read, and gives null when the award id has no config
			// row.
			AwardData awardData = LoaderManager.Instance.GetConfigData<AwardData> (holidayGiftData.awardId);
			if (awardData == null)
				return null;
			return AwardInfo.NewAwardInfo (awardData);
		}
	}

	//名字
	public string Name
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(holidayGiftData.nameLid);
		}
	}

	//描述
	public string Des
	{
		get
		{
			return LanguageManager.Instance.GetLanguage(holidayGiftData.desLid);
		}
	}
}
