/*
 * Keeps the client's mailbox as a dictionary keyed by mail id, filled by AddMail, which turns each
 * brief mail message into a MailInfo with its reward items. Query methods scan that dictionary to
 * count unread mail, check rewards still to be taken and build sorted lists for display; some of
 * them skip mails whose reaminIntTime is zero or less. UI code registers callbacks in
 * actionMailUpdate and actionRefreshMailPoint. UpdateMail fires the first after a deletion or an
 * award quick operation, and RefreshMailPoint fires the second. Init must run before anything
 * reads the static Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DraviLix;

public class MailManager : IGameData
{
    /// <summary>
    /// Invoked by RefreshMailPoint; while it is null that call does nothing.
    /// </summary>
    public Action actionRefreshMailPoint;

    /// <summary>
    /// Store keyed by MailInfo.id. AddMail keeps the first entry for an id and ignores later ones,
    /// DeleteMail removes by id and Clear empties it.
    /// </summary>
    private Dictionary<long, MailInfo> mDicMail = new Dictionary<long, MailInfo>();
    /// <summary>
    /// Assigned in Init rather than in the constructor, so it stays null until Init has run.
    /// </summary>
    public static MailManager Instance;

    /// <summary>
    /// Invoked through UpdateMail, which DeleteMail and the award quick operation call after they
    /// change stored mail.
    /// </summary>
    public Action actionMailUpdate;

    public MailManager()
    {
    }

    public void Init()
    {
        Instance = this;
    }

    public void Clear()
    {
        this.mDicMail.Clear();
    }

    /// <summary>
    /// Counts mails in NOREAD state whose mailType equals _type. MailType.all turns the type filter
    /// off. Unlike GetAllNewMaillSum, reaminIntTime is not checked, so unread mails with no time
    /// left are counted too.
    /// </summary>
    public int GetNewMailNum(MailType _type)
    {
        int num = 0;
        using (Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator = this.mDicMail.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MailInfo current = enumerator.Current;
                if (_type != MailType.all && current.mailType != _type)
                {
                    continue;
                }
                if (current.mailState == MailStatus.NOREAD)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Groups unread mails by mailType. A type with no unread mail gets no key at all, so callers
    /// need TryGetValue rather than the indexer. For example, two unread mails of one type plus one
    /// read mail give a single entry with count 2.
    /// </summary>
    public Dictionary<MailType, int> GetAllNewMaillNum()
    {
        Dictionary<MailType, int> nums = new Dictionary<MailType, int>();
        using (Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator = this.mDicMail.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MailInfo current = enumerator.Current;
                if (current.mailState != MailStatus.NOREAD)
                {
                    continue;
                }
                int count = 0;
                if (nums.TryGetValue(current.mailType, out count))
                {
                    nums[current.mailType] = count + 1;
                }
                else
                {
                    nums[current.mailType] = 1;
                }
            }
        }
        return nums;
    }

    /// <summary>
    /// Counts unread mails with reaminIntTime above zero per type, then adds the per-type counts
    /// together. The total therefore equals the number of mails that pass both filters. With three
    /// unread mails, one of them at reaminIntTime 0, the result is 2.
    /// </summary>
    public int GetAllNewMaillSum()
    {
        int sum = 0;
        Dictionary<MailType, int> nums = new Dictionary<MailType, int>();
        using (Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator = this.mDicMail.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MailInfo current = enumerator.Current;
                if (current.reaminIntTime <= 0)
                {
                    continue;
                }
                if (current.mailState != MailStatus.NOREAD)
                {
                    continue;
                }
                int count = 0;
                if (nums.TryGetValue(current.mailType, out count))
                {
                    nums[current.mailType] = count + 1;
                }
                else
                {
                    nums[current.mailType] = 1;
                }
            }
        }
        foreach (KeyValuePair<MailType, int> keyValuePair in nums)
        {
            sum += nums[keyValuePair.Key];
        }
        return sum;
    }

    /// <summary>
    /// Returns true at the first mail that has time left and a non-empty awardItemList. mailState
    /// is not consulted here; HasNotGetAwardMail checks hasAward and the ATTACH state instead.
    /// </summary>
    public bool HasAwardNotGet()
    {
        using (Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator = this.mDicMail.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MailInfo current = enumerator.Current;
                if (current.reaminIntTime <= 0)
                {
                    continue;
                }
                if (current.awardItemList.Count > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Title, writer, info text and type are copied only when mailid is 0; detail, send time and
    /// state are copied in every case. Rewards come either from one award id or, when awardid is 0,
    /// from the positive currency fields and the items string.
    /// </summary>
    public void AddMail(MailBreifAck _msg)
    {
        MailInfo mailInfo = new MailInfo(_msg.id, _msg.mailid);
        if (_msg.mailid == 0)
        {
            mailInfo.title = _msg.title;
            mailInfo.writer = _msg.writer;
            mailInfo.info = _msg.info;
            mailInfo.mailType = (MailType)_msg.type;
        }
        mailInfo.mailDetail = _msg.detail;
        mailInfo.sendTime = _msg.unCreateTim;
        mailInfo.mailState = (MailStatus)_msg.state;
        // A param string that is null, empty or exactly "0" leaves infoParams unset. Any other
        // value is split by GameUtils.GetServerParamList.
        if (!string.IsNullOrEmpty(_msg.param) && !(_msg.param == "0"))
        {
            List<string> serverParamList = GameUtils.GetServerParamList(_msg.param);
            mailInfo.infoParams = serverParamList.ToArray();
        }
        // A non-zero awardid takes precedence, and the currency fields and items string are then
        // ignored entirely.
        if (_msg.awardid != 0)
        {
            AwardInfo awardInfo = AwardInfo.NewAwardInfo(_msg.awardid);
            mailInfo.SetAwardInfo(awardInfo);
        }
        else
        {
            // Each currency adds one award item only when its amount is above zero. An amount of 0
            // or less adds nothing.
            if (_msg.gold > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.gold, _msg.gold));
            }
            if (_msg.mallmoney > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.mall_money, _msg.mallmoney));
            }
            if (_msg.money > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.money, _msg.money));
            }
            if (_msg.vp > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.vp, _msg.vp));
            }
            if (_msg.guildcontribution > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.guild_contribution, _msg.guildcontribution));
            }
            if (_msg.trophy > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.trophy, _msg.trophy));
            }
            if (_msg.crown > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.crown, _msg.crown));
            }
            if (_msg.honor > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.honor, _msg.honor));
            }
            if (_msg.kind > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.kind, _msg.kind));
            }
            if (_msg.soul > 0)
            {
                mailInfo.AddAwardItem(ItemInfo.NewItemInfo(TeamAttribute.soul, _msg.soul));
            }
            // Entries are separated by WinUtils.defineSemicolonSplitChar, with empty pieces
            // dropped, and each entry is read as a list of ints by Utils.GetIntListByComma. An
            // entry with fewer than four numbers is logged and skipped, and the remaining entries
            // still load.
            if (!string.IsNullOrEmpty(_msg.items) && !(_msg.items == "0"))
            {
                string[] strArrays = _msg.items.Split(WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < (int)strArrays.Length; i++)
                {
                    List<int> intListByComma = Utils.GetIntListByComma(strArrays[i]);
                    if (intListByComma.Count < 4)
                    {
                        Debug.LogError("The itemList format is wrong!");
                    }
                    else
                    {
                        // The first number selects the kind. Item and equip receive numbers two to
                        // four. Any other type is handled as a partner, which receives the second
                        // and fourth numbers and skips the third.
                        ItemType item = (ItemType)intListByComma[0];
                        if (item == ItemType.item)
                        {
                            mailInfo.AddAwardItem(intListByComma[1], intListByComma[2], intListByComma[3]);
                        }
                        else if (item == ItemType.equip)
                        {
                            mailInfo.AddAwardEquip(intListByComma[1], intListByComma[2], intListByComma[3]);
                        }
                        else
                        {
                            mailInfo.AddAwardPartner(intListByComma[1], intListByComma[3]);
                        }
                    }
                }
            }
        }
        // A mail whose id is already stored is dropped, so sending the same id again leaves the
        // stored copy unchanged.
        if (!this.mDicMail.ContainsKey(mailInfo.id))
        {
            this.mDicMail.Add(mailInfo.id, mailInfo);
        }
    }

    /// <summary>
    /// Only sets the state on the given object. It neither checks that the mail is in the store nor
    /// fires actionMailUpdate, so a caller that needs the UI refreshed calls UpdateMail itself.
    /// </summary>
    public void OnModifyMail(MailInfo _maillinfo, MailStatus _mailstate)
    {
        _maillinfo.mailState = _mailstate;
    }

    public void UpdateMail()
    {
        if (this.actionMailUpdate != null)
        {
            this.actionMailUpdate();
        }
    }

    public void RefreshMailPoint()
    {
        if (this.actionRefreshMailPoint != null)
        {
            this.actionRefreshMailPoint();
        }
    }

    /// <summary>
    /// actionMailUpdate fires only when something was actually removed; an unknown id does nothing.
    /// </summary>
    public void DeleteMail(long _id)
    {
        if (this.mDicMail.ContainsKey(_id))
        {
            this.mDicMail.Remove(_id);
            this.UpdateMail();
        }
    }

    /// <summary>
    /// For the award operation, every mail with hasAward is set to ATTACH and listeners are
    /// notified before the request is sent. Operations of every kind are then passed to the server
    /// through MsgManager.
    /// </summary>
    public void OnMailQuickOperateReq(MailOperate _op)
    {
        Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator;
        if (_op == MailOperate.award)
        {
            enumerator = this.mDicMail.Values.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    MailInfo current = enumerator.Current;
                    if (!current.hasAward)
                    {
                        continue;
                    }
                    current.mailState = MailStatus.ATTACH;
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            this.UpdateMail();
        }
        MsgManager.Instance.SendMailQuickOperateReq(_op);
    }

    /// <summary>
    /// Returns a new list, either of all mails or of those matching _type, so callers can reorder
    /// it without touching the store. Mails with isShowNewFlag come first, and within each group a
    /// larger sendTime comes first. For example, new mails sent at 50 and 80 and an old one at 90
    /// end up ordered 80, 50, 90.
    /// </summary>
    public List<MailInfo> GetMailList(MailType _type)
    {
        List<MailInfo> mailInfos = null;
        if (_type == MailType.all)
        {
            mailInfos = new List<MailInfo>(this.mDicMail.Values);
        }
        else
        {
            mailInfos = new List<MailInfo>();
            foreach (MailInfo value in this.mDicMail.Values)
            {
                if (value.mailType != _type)
                {
                    continue;
                }
                mailInfos.Add(value);
            }
        }
        mailInfos.Sort((MailInfo a, MailInfo b) => {
            int aOrder = (a.isShowNewFlag ? 0 : 1);
            int bOrder = (b.isShowNewFlag ? 0 : 1);
            if (aOrder != bOrder)
            {
                return aOrder.CompareTo(bOrder);
            }
            return b.sendTime.CompareTo(a.sendTime);
        });
        return mailInfos;
    }

    /// <summary>
    /// Collects only mails with reaminIntTime above zero, inserting typeid 2 mails at the front and
    /// appending the rest, then sorts the whole list with NewestMail.
    /// </summary>
    public List<MailInfo> GetAllMailList()
    {
        List<MailInfo> mailInfos = null;
        mailInfos = new List<MailInfo>();
        foreach (MailInfo value in this.mDicMail.Values)
        {
            if (value.reaminIntTime <= 0)
            {
                continue;
            }
            if (value.typeid == 2)
            {
                mailInfos.Insert(0, value);
            }
            else
            {
                mailInfos.Add(value);
            }
        }
        mailInfos.Sort(new Comparison<MailInfo>(this.NewestMail));
        return mailInfos;
    }

    /// <summary>
    /// Compares b with a, which reverses the ascending order, so a larger sendTime sorts first.
    /// </summary>
    private int NewestMail(MailInfo _a, MailInfo _b)
    {
        return _b.sendTime.CompareTo(_a.sendTime);
    }

    /// <summary>
    /// True when any mail with hasAward is in a state other than ATTACH. Remaining time is not
    /// checked here.
    /// </summary>
    public bool HasNotGetAwardMail()
    {
        using (Dictionary<long, MailInfo>.ValueCollection.Enumerator enumerator = this.mDicMail.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                MailInfo current = enumerator.Current;
                if (!current.hasAward)
                {
                    continue;
                }
                if (current.mailState != MailStatus.ATTACH)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
