/*
 * Converts between DateTime and integer seconds counted from 1970-01-01 as seen in the device's
 * local zone. It works out server time from a cached offset of local time minus server time. It
 * also tracks two ad cooldowns in PlayerPrefs. isUseHour switches the unit that
 * GetNextHoursSeconds, WithinMinute and IsNewHour work in.
 */
using UnityEngine;
using System;

public static class TimeUtil
{
	/// <summary>
	/// Local seconds minus server seconds. It is computed once and reused until
	/// UpdateTimeDifference clears hasDiff.
	/// </summary>
	private static int timeDifference;
	static bool hasDiff = false;
	
	const int AD_INTERVAL = 1800; //AD間隔
	const int AD_INTERVAL1 = 1800; //AD間隔
	
	const string SAVED_CURRENT_TIME = "SAVED_CURRENT_TIME";
	const string SAVED_CURRENT_TIME1 = "SAVED_CURRENT_TIME1";
	

    public static int DateTime2Seconds(DateTime dateTime)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // The int cast drops fractional seconds.
        int timeStamp = (int)(dateTime - dtStart).TotalSeconds;
        return timeStamp;
    }

    public static int SecondsAfterNow(DateTime dateTime)
    {
        int interval = DateTime2Seconds(dateTime) - DateTime2Seconds(DateTime.Now);
        return interval;
    }

    public static int GetNextHoursSeconds(int hours)
    {
        // When isUseHour is false, the argument is treated as minutes and rounded down to the
        // minute instead of the hour.
        if(isUseHour)
        {
	        DateTime now = DateTime.Now.AddHours(hours);
	        return SecondsAfterNow(new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0));
        }
        else
        {
	        DateTime now = DateTime.Now.AddMinutes(hours);
	        return SecondsAfterNow(new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0));
        }
    }
    public static int GetCurrentLocalTimeStamp()
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(DateTime.Now - dtStart).TotalSeconds;
    }

    public static DateTime TimestampToDateTime(int timestamp)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.AddSeconds(timestamp);
    }

    public static string TimestampToString(int timestamp, string mask)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return startTime.AddSeconds(timestamp).ToString(mask);
    }

	public static int GetCurrentServerTimeStamp()
	{
		// Example: the offset is 10 if local time was 1000 when the server reported 990, so a
		// later local time of 1100 gives 1090.
		return GetCurrentLocalTimeStamp() - GetTimeDifference();
	}

	//差分時間の更新関数
	public static void UpdateTimeDifference()
	{
		hasDiff = false;
		GetTimeDifference();
	}
	public static int GetTimeDifference()
	{
		if(!hasDiff)
		{
			// Reads server time from Api.Model. If that value changes later, the cached offset
			// stays the same until UpdateTimeDifference runs.
			timeDifference = GetCurrentLocalTimeStamp()- Api.Model.GetInstance.SYSTEM_INFO.current_time;
			hasDiff = true;
		}
		return timeDifference;
	}
	
	public static int GetDays(int current, int old)
	{
		DateTime c = TimestampToDateTime(current);
		DateTime o = TimestampToDateTime(old);		
		return (c - o).Days;
	}
	
	
	public static string TimeToString(int time)
	{
		// Example: 125 seconds gives m 2 and s 5, shown as 02:05; minutes are never wrapped into
		// hours.
		int m = time / 60;
		int s = time % 60;
		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		sb.Append(AddZeroPrefix(m));
		sb.Append(":");
		sb.Append(AddZeroPrefix(s));
		return sb.ToString();
	}
	
	public static string AddZeroPrefix(int number)
	{
		if(number < 10)
		{
			return "0" + number.ToString();
		}
		else
		{
			return string.Empty + number;
		}
	}
	
	public static int DayToSeconds(int day)
	{
		return 60 * 60 * 24 * day;
	}

    public static DateTime SecondsAddToDateTime(int seconds)
    {
        DateTime date = DateTime.Now;
        date = date.AddSeconds(seconds);
        return date;
    }
	
	public static bool isUseHour = true;
    public static bool WithinMinute(DateTime dateTime, int minute)
    {
		//1時間付けの処理分岐
		int base_minute;
		if(isUseHour)
		{
			// The window in seconds is 60 per unit in hour mode and 5 per unit otherwise, so
			// minute 2 gives 120 or 10 seconds.
			base_minute = minute * 60;
		}
		else
		{
			base_minute = minute * 5;
		}
		//1時間付けの処理
		
        int interval =(int)(DateTime.Now - dateTime).TotalSeconds;
        // The window is open at both ends, so a time equal to now or later is never counted.
        if (interval > 0 && interval < base_minute)
        {
            return true;
        }
        return false;
    }
		
	//前回のアド時間からの間隔チェック
	public static bool CheckAdInterval(int id)
	{
		//前回のアド時間
		int lastAdTime = 0, base_AD_INTERVAL = 0;
		// Any id other than 1 or 2 leaves both values at 0, so the check reduces to the current
		// seconds being above 0.
		if(id == 1)
		{
			lastAdTime = PlayerPrefs.GetInt(SAVED_CURRENT_TIME, 0);
			base_AD_INTERVAL = AD_INTERVAL;
		}	
		else if(id == 2)
		{
			lastAdTime = PlayerPrefs.GetInt(SAVED_CURRENT_TIME1, 0);
			base_AD_INTERVAL = AD_INTERVAL1;
		}	
					
		//リワード動画が見れる場合はtrue
		if(DateTime2Seconds(DateTime.Now) - lastAdTime > base_AD_INTERVAL)
		{
			return true;
		}
		
		//リワード動画が見れない場合
		return false;
	}
	
	//アド時間を保存
	public static void SaveCurrentTime(int id)
	{
		if(id == 1)
		{
			PlayerPrefs.SetInt(SAVED_CURRENT_TIME, DateTime2Seconds(DateTime.Now));
		}
		else if(id == 2)
		{
			PlayerPrefs.SetInt(SAVED_CURRENT_TIME1, DateTime2Seconds(DateTime.Now));
		}		
	}

    public static int GetCurrentDayNum()
	{
		// Counts whole days between the server timestamp and the value DateTime2Seconds gives for
		// 1970-01-01.
		int currentDayAmount = GetDays(GetCurrentServerTimeStamp(),DateTime2Seconds(new DateTime(1970,01,01)));
		return currentDayAmount;
	}
	
	//アド時間の残り時間を取得
	public static int GetAdLeftTime(int id)
	{
		//前回のアド時間
		int lastAdTime = 0, base_AD_INTERVAL = 0;
		if(id == 1)
		{
			lastAdTime = PlayerPrefs.GetInt(SAVED_CURRENT_TIME, 0);
			base_AD_INTERVAL = AD_INTERVAL;
		}	
		else if(id == 2)
		{
			lastAdTime = PlayerPrefs.GetInt(SAVED_CURRENT_TIME1, 0);
			base_AD_INTERVAL = AD_INTERVAL1;
		}
		
		// Minutes left, rounded down and then plus one: 90 seconds after saving gives (1800 - 90)
		// / 60 + 1 = 29.
		return (lastAdTime + base_AD_INTERVAL - DateTime2Seconds(DateTime.Now)) / 60 + 1;
	}
	
	public static bool IsNewHour()
	{
		DateTime now = DateTime.Now;
		// In hour mode this is true only during the single second at minute 0, so callers must
		// check at least once per second to see it.
		if(isUseHour)
		{
			//プロダクション用
			if(now.Minute== 0 && now.Second == 0)
			{
				return true;
			}
			return false;
		}

		if(now.Second == 0)
		{
			return true;
		}
		return false;
	}
	
	public static int GetCurrentHour()
	{
		var timeStamp = GetCurrentServerTimeStamp();
		return TimestampToDateTime(timeStamp).Hour;
	}
	
}
