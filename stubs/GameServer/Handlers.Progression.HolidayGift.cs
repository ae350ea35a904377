// The game-server stand-in: the holiday gift (formats: src/Req_NetMsg.cs HolidayGiftReq, TeamAttribute holiday_gift_time).
using System;
using System.Text.Json;

namespace GameServerStandIn
{
    internal partial class Handlers
    {
        partial void RegisterHolidayGift()
        {
            mTable["cHolidayGift"] = HolidayGift;
        }

        /// <summary>cHolidayGift id → the HolidayGiftData gift, on its day only (time, yyyyMMdd, is today) and once that day
        /// (the day of holiday_gift_time, Unix seconds): holiday_gift_time now, then its award (awardId).</summary>
        private void HolidayGift(Session _session, string[] _f)
        {
            Role role = NeedRole(_session);
            JsonElement gift = NeedRow("HolidayGiftTable", int.Parse(_f[0]));
            string today = DateTime.UtcNow.ToString("yyyyMMdd");
            if (Config.Str(gift, "time") != today)
                throw new RequestException("holiday gift " + _f[0] + " is not today's");
            if (DateTimeOffset.FromUnixTimeSeconds(AttrOf(role, "holiday_gift_time")).UtcDateTime.ToString("yyyyMMdd") == today)
                throw new RequestException("today's holiday gift is taken");
            SetAttr(_session, role, "holiday_gift_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            GiveAward(_session, role, Config.Int(gift, "awardId"), 1);
        }
    }
}
