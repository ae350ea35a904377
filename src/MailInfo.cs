/*
 * Holds one mail for the mail UI: server fields such as id, times and award flags, plus title,
 * writer, body and type. Those last four come from a config row when configID is nonzero and from
 * the setters otherwise. Award helpers add attributes, items, equipment and partners to the award
 * collections and set hasAward, which drives isShowNewFlag. Time helpers turn Unix-second values
 * into display strings and remaining-time text measured against GameTime.CurrentTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class MailInfo
{
	public long id;

	public int configID;

	public bool translate;

	public string translateInfo;

	private MailData mMailData;

	protected DraviLix.MailStatus mMailState;

	protected string mTitle;

	protected string mWriter;

	protected string mInfo;

	protected DraviLix.MailType mMailType;

	public string[] infoParams;

	private string url;

	private int mtypeid;

	public long mailDetail;

	public long sendTime;

	protected Dictionary<TeamAttribute, int> mDicAwardAttribute = new Dictionary<DraviLix.TeamAttribute, int>();

	protected List<BagObjectInfo> mListAwardItem = new List<BagObjectInfo>();

	public bool hasAward;

	protected MailInfo()
	{
	}

	/// <summary>
	/// A config id of 0 leaves mMailData null, so the getters fall back to values set directly.
	/// </summary>
	public MailInfo(long _id, int _config)
	{
		this.id = _id;
		this.configID = _config;
		if (_config != 0)
		{
			this.mMailData = LoaderManager.Instance.GetConfigData<MailData>(_config);
		}
	}

	public DraviLix.MailStatus mailState
	{
		get
		{
			return this.mMailState;
		}
		set
		{
			if (this.mMailState != value)
			{
				this.mMailState = value;
			}
		}
	}

	public Dictionary<TeamAttribute, int> awardAttribute
	{
		get
		{
			return this.mDicAwardAttribute;
		}
	}

	public List<BagObjectInfo> awardItemList
	{
		get
		{
			return this.mListAwardItem;
		}
	}

	public string info
	{
		get
		{
			string result;
			if (this.mMailData != null)
			{
				if (this.infoParams == null)
				{
					result = GameUtils.ReplaceToEnSymbol(LanguageManager.Instance.GetLanguage(this.mMailData.infoLid, new object[0]));
				}
				else
				{
					try
					{
						// For config mail 32 of type 5, a numeric first parameter is replaced by
						// the language text with that id before formatting. The replacement is
						// written back into infoParams, so later reads format the stored text.
						if (this.mMailData.id == 32 && this.mMailData.type == 5)
						{
							int num = 0;
							bool flag = int.TryParse(this.infoParams[0], out num);
							this.infoParams[0] = ((!flag) ? this.infoParams[0] : LanguageManager.Instance.GetLanguage(num, new object[0]));
						}
					}
					catch (Exception ex)
					{
						Debug.Log(ex);
					}
					// infoParams fill the {n} placeholders of the localized body.
					result = string.Format(GameUtils.ReplaceToEnSymbol(LanguageManager.Instance.GetLanguage(this.mMailData.infoLid, new object[0])), this.infoParams);
				}
			}
			else
			{
				result = this.mInfo;
			}
			return result;
		}
		set
		{
			if (this.isGMMail)
			{
				// For mail that isGMMail accepts, the first bracketed span is cut out and kept as
				// the url. "Go [abc] x" gives a body of "Go  x" and a url made of the http prefix
				// plus "abc".
				int startIndex = value.IndexOf('[');
				if (startIndex >= 0)
				{
					int endIndex = value.IndexOf(']');
					string textBefore = value.Substring(0, startIndex);
					// The length works out to endIndex minus startIndex minus 1, because
					// textBefore is exactly startIndex characters long; for "Go [abc] x" it is 7 -
					// 3 - 1 = 3.
					string link = value.Substring(startIndex + 1, endIndex - textBefore.ToCharArray().Length - 1);
					string textAfter = value.Substring(endIndex + 1);
					value = textBefore + textAfter;
					this.url = "http://" + link;
				}
			}
			this.mInfo = GameUtils.ReplaceToEnSymbol(value);
		}
	}

	public string Url
	{
		get
		{
			return this.url;
		}
		set
		{
			this.url = value;
		}
	}

	public string writer
	{
		get
		{
			string result;
			if (this.mMailData != null)
			{
				result = LanguageManager.Instance.GetLanguage(this.mMailData.writerLid, new object[0]);
			}
			else
			{
				result = this.mWriter;
			}
			return result;
		}
		set
		{
			this.mWriter = value;
		}
	}

	public bool isGMMail
	{
		get
		{
			bool result;
			// Both marker substrings must appear in the writer, which comes from config when a row
			// is present.
			if (this.writer.IndexOf("HOM") >= 0)
			{
				if (this.writer.IndexOf("Studio") >= 0)
				{
					result = true;
					return result;
				}
			}
			result = false;
			return result;
		}
	}

	public int typeid
	{
		get
		{
			int result;
			if (this.mMailData != null)
			{
				result = this.mMailData.type;
			}
			else
			{
				result = this.mtypeid;
			}
			return result;
		}
		set
		{
			this.mtypeid = value;
		}
	}

	public string title
	{
		get
		{
			string result;
			if (this.mMailData != null)
			{
				result = GameUtils.ReplaceToEnSymbol(LanguageManager.Instance.GetLanguage(this.mMailData.titleLid, new object[0]));
			}
			else
			{
				result = GameUtils.ReplaceToEnSymbol(this.mTitle);
			}
			return result;
		}
		set
		{
			this.mTitle = value;
		}
	}

	public DraviLix.MailType mailType
	{
		get
		{
			DraviLix.MailType result;
			if (this.mMailData != null)
			{
				result = (DraviLix.MailType)this.mMailData.type;
			}
			else
			{
				result = this.mMailType;
			}
			return result;
		}
		set
		{
			this.mMailType = value;
		}
	}

	public string sendDateStr
	{
		get
		{
			// sendTime is seconds since the Unix epoch. The date is shown as day/month/year with
			// no zero padding and no time-zone conversion.
			DateTime d = new DateTime(1970, 1, 1);
			DateTime dateTime = d.AddSeconds((double)this.sendTime);
			return string.Concat(new object[]
			{
				dateTime.Day,
				"/",
				dateTime.Month,
				"/",
				dateTime.Year
			});
		}
	}

	public bool isToday()
	{
		long currentTime = GameTime.CurrentTime;
		long num = this.mailDetail;
		DateTime d = new DateTime(1970, 1, 1);
		// Whole days left are computed with integer division, which truncates toward zero, so any
		// difference between -86399 and 86399 seconds counts as today.
		int num2 = (int)(num - currentTime);
		int num3 = num2 / 60 / 60 / 24;
		return num3 == 0;
	}

	public string remainTime
	{
		get
		{
			long currentTime = GameTime.CurrentTime;
			long num = this.mailDetail;
			DateTime d = new DateTime(1970, 1, 1);
			int num2 = (int)(num - currentTime);
			int num3 = num2 / 60 / 60 / 24;
			string result;
			// 90000 s left gives 1 day and language entry 1826; 3600 s gives 0 days and entry 1827
			// with the formatted time; -90000 s gives -1 and an empty string.
			if (num3 > 0)
			{
				result = LanguageManager.Instance.GetLanguage(1826, new object[]
				{
					num3
				});
			}
			else if (num3 == 0)
			{
				result = LanguageManager.Instance.GetLanguage(1827, new object[]
				{
					GameUtils.FormatSecondToTimeStr(num2)
				});
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}
	}

	public int reaminIntTime
	{
		get
		{
			long currentTime = GameTime.CurrentTime;
			long num = this.mailDetail;
			DateTime d = new DateTime(1970, 1, 1);
			// Seconds until mailDetail; the value is negative once it has passed.
			return (int)(num - currentTime);
		}
	}

	public string sendTimeStr
	{
		get
		{
			DateTime d = new DateTime(1970, 1, 1);
			DateTime dateTime = d.AddSeconds((double)this.sendTime);
			string result;
			// The hour is never padded, while minutes and seconds under 10 get a leading zero, as
			// in 9:05:30.
			if (dateTime.Minute <= 9 && dateTime.Second <= 9)
			{
				result = string.Concat(new object[]
				{
					dateTime.Hour,
					":0",
					dateTime.Minute,
					":0",
					dateTime.Second
				});
			}
			else if (dateTime.Minute <= 9 && dateTime.Second > 9)
			{
				result = string.Concat(new object[]
				{
					dateTime.Hour,
					":0",
					dateTime.Minute,
					":",
					dateTime.Second
				});
			}
			else if (dateTime.Minute > 9 && dateTime.Second <= 9)
			{
				result = string.Concat(new object[]
				{
					dateTime.Hour,
					":",
					dateTime.Minute,
					":0",
					dateTime.Second
				});
			}
			else
			{
				result = string.Concat(new object[]
				{
					dateTime.Hour,
					":",
					dateTime.Minute,
					":",
					dateTime.Second
				});
			}
			return result;
		}
	}

	/// <summary>
	/// Mail with an award is flagged until its state is ATTACH. Other mail is flagged while its
	/// state is NOREAD.
	/// </summary>
	public bool isShowNewFlag
	{
		get
		{
			bool result;
			if (this.hasAward)
			{
				result = (this.mailState != DraviLix.MailStatus.ATTACH);
			}
			else
			{
				result = (this.mailState == DraviLix.MailStatus.NOREAD);
			}
			return result;
		}
	}

	public void SetAwardAttribute(DraviLix.TeamAttribute _attri, int _value)
	{
		// Values of zero or less are ignored, and a repeated attribute overwrites the earlier
		// value.
		if (_value > 0)
		{
			this.mDicAwardAttribute[_attri] = _value;
			this.hasAward = true;
		}
	}

	/// <summary>
	/// cansell is stored as the unlock time and defaults to -1. Items whose config cannot be built
	/// are skipped without setting hasAward.
	/// </summary>
	public void AddAwardItem(int _config, int _count, int cansell = -1)
	{
		ItemInfo itemInfo = ItemInfo.NewItemInfo(_config, (long)_count);
		if (itemInfo != null)
		{
			itemInfo.count = _count;
			itemInfo.unLockTime = cansell;
			this.mListAwardItem.Add(itemInfo);
			this.hasAward = true;
		}
	}

	public void AddAwardEquip(int _config, int _quality, int cansell = -1)
	{
		EquipInfo equipInfo = EquipInfo.NewEquipInfo(_config, 0L, null);
		if (equipInfo != null)
		{
			equipInfo.unlockTime = cansell;
			equipInfo.SetQuality(_quality);
			this.mListAwardItem.Add(equipInfo);
			this.hasAward = true;
		}
	}

	public void AddAwardPartner(int _config, int cansell = -1)
	{
		BagPartnerInfo bagPartnerInfo = BagPartnerInfo.NewBagPartnerInfo(_config, 0L);
		if (bagPartnerInfo != null)
		{
			bagPartnerInfo.partnerInfo.unlockTime = cansell;
			this.mListAwardItem.Add(bagPartnerInfo);
			this.hasAward = true;
		}
	}

	public void AddAwardItem(ItemInfo _item)
	{
		if (_item != null)
		{
			this.mListAwardItem.Add(_item);
			this.hasAward = true;
		}
	}

	public void SetAwardInfo(AwardInfo _awardinfo)
	{
		if (_awardinfo != null)
		{
			// Appends the award's items to the existing list without clearing it.
			this.mListAwardItem.AddRange(_awardinfo.awardItemList);
			this.hasAward = true;
		}
	}
}
