/*
 * Converts between DateTime values and numeric timestamps, measures gaps between two dates, and
 * formats second counts as clock text. GetTime, GetTime13 and ConvertDateTime measure from
 * 1970-01-01 passed through TimeZone.CurrentTimeZone.ToLocalTime, so their results follow the
 * machine's time zone. GetTimeStamp instead measures from 1970-01-01 against DateTime.UtcNow.
 * AddDay and GetCurrentSeconds both go through ConvertDateTime, and no method keeps state between
 * calls.
 */
using System;
using System.Security.Cryptography;
public class DateUtil
{	
	/// <summary>
	/// 把 yyyymmddhhmmsssss 转化为日期时间
	/// </summary>
	/// <param name="timeStamp">时间戳，不一致的情况</param>
	/// <returns>日期对象</returns>
	public static DateTime GetTime(string timeStamp)
	{	
		DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		// A null timeStamp throws here on Length. Shorter input is right-padded with zeros to 17
		// characters, so "2015" becomes "20150000000000000". Longer input keeps only its first 17
		// characters.
		if (timeStamp.Length < 17) {
			string lacktime = string.Empty;
			for (int i = 0; i < 17-timeStamp.Length; i++)
			{
				lacktime+="0";
			}
			timeStamp+=lacktime;
		}
		else if(timeStamp.Length > 17){
			timeStamp = timeStamp.Substring(0,17);
		}
		// long.Parse throws on non-digit characters. The whole 17-digit number becomes a count of
		// 100-nanosecond ticks added to the start, and is not split into date fields.
		long lTime = long.Parse(timeStamp);
		TimeSpan toNow = new TimeSpan(lTime);
		return dtStart.Add(toNow);
	}
        /// <summary>
	/// 13位时间戳转为时间
	/// </summary>
		public static DateTime GetTime13(string timeStamp)
        {
         DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
         // The string is parsed as milliseconds; a tick is a ten-thousandth of one.
         long lTime = long.Parse(timeStamp);
         TimeSpan toNow = new TimeSpan(lTime * 10000);
         return dtStart.Add(toNow);
        }

    /// <summary>
    /// 当前时间后几天
    /// </summary>
    /// <param name="day">天数</param>
    public static  long AddDay(int day)
    {
        // Adds the days to the current local time, so a negative day gives an earlier moment, then
        // converts the result to seconds from the local epoch.
        DateTime dt = DateTime.Now.AddDays(day);
        return DateUtil.ConvertDateTime(dt);
    }

    //将c# DateTime时间格式转换为Unix时间戳格式
    public static long ConvertDateTime(System.DateTime time)
    {
        DateTime startT = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // The int cast truncates toward zero before the result widens to long, so a gap of 59.9
        // seconds gives 59.
        return (int)(time - startT).TotalSeconds;
    }

    public static long GetCurrentSeconds()
    {
        return ConvertDateTime(System.DateTime.Now);
    }

    /// <summary>
    /// 计算日期差 单位秒
    /// </summary>
    public static int DateDiffOfSecond(DateTime d1, DateTime d2)
    {
        // The result is positive when d1 is later, and the fraction is truncated toward zero, so
        // -1.5 seconds gives -1.
        return (int)(d1 - d2).TotalSeconds;
    }

    /// <summary>
    /// 计算日期差 单位分钟
    /// </summary>
    public static int DateDiffOfMinute(DateTime d1, DateTime d2)
    {
        // Whole minutes are truncated toward zero, so a gap of 90 seconds gives 1.
        return (int)(d1 - d2).TotalMinutes;
    }

	public static int DateDiffOfDayAbs(DateTime d1, DateTime d2)
	{
		// Compares the calendar dates, so the 31st and the 1st of the next month give 1.
		return Math.Abs((d1.Date - d2.Date).Days);
	}

	/// <summary>
	/// Dates on the same calendar day give 0. Different days less than 24 hours apart give 1 in
	/// either order. Otherwise the result is the whole days of the absolute gap, negated when
	/// d_start is later. For example, a start of Jan 3 12:00 and an end of Jan 1 06:00 is a gap of
	/// 2 days 6 hours, which gives -2.
	/// </summary>
	public static int DateDiffOfDay(DateTime d_start, DateTime d_end)
	{
		TimeSpan ts1 = new TimeSpan(d_start.Ticks);
		TimeSpan ts2 = new TimeSpan(d_end.Ticks);
		TimeSpan ts3 = ts1.Subtract(ts2).Duration();
		if (d_start.Year == d_end.Year && d_start.Month == d_end.Month && d_start.Day == d_end.Day) {
			return 0;
		}
		else if (ts3.Days == 0) {
			return 1;
		}
		else {
			if (ts1 > ts2) {
				return -ts3.Days;
			}
			else {
				return ts3.Days;
			}
		}
	}

	public static string DateDiff(DateTime DateTime1, DateTime DateTime2)
	{
		string dateDiff = null;
		try
		{
			TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
			TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
			TimeSpan ts3 = ts1.Subtract(ts2).Duration();
			// The sign is dropped through Duration. A gap of 1 day 2 hours 3 minutes 4 seconds
			// reads "1天2小时3分钟4秒", and a null is returned if anything in the try throws.
			dateDiff = ts3.Days.ToString() + "天" + ts3.Hours.ToString() + "小时" + ts3.Minutes.ToString() + "分钟" + ts3.Seconds.ToString() + "秒";
		}
		catch
		{
		}
		return dateDiff;
	}

    public static long GetTimeStamp()
    {
        // Convert.ToInt64 rounds the seconds to the nearest whole number, with ties going to even,
        // where ConvertDateTime truncates instead.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
    }

    /// <summary>
    /// 秒数转换为字符串
    /// </summary>
    public static string SecondConvertString1(int second)
    {
        int hour = 0;
        int minute = 0;
        int secondLast = 0;
        // Each part is padded to at least two digits, so 3725 gives hour 1, remainder 125, minute
        // 2 and second 5, printed as "01:02:05". Hours of 100 or more keep all their digits, so
        // 360000 gives "100:00:00".
        int temp = second % 3600;
        if (second >= 3600)
        {
            hour = second / 3600;
            if (temp != 0)
            {
                if (temp >= 60)
                {
                    minute = temp / 60;
                    if (temp % 60 != 0)
                    {
                        secondLast = temp % 60;
                    }
                }
                else
                {
                    secondLast = temp;
                }
            }
        }
        else
        {
            minute = second / 60;
            if (second % 60 != 0)
            {
                secondLast = second % 60;
            }
        }
        string hourString = hour.ToString();
        string minuteString = minute.ToString();
        string secondLastStrng = secondLast.ToString();
        if (hourString.Length < 2)
        {
            hourString = "0" + hourString;
        }

        if (minuteString.Length < 2)
        {
            minuteString = "0" + minuteString;
        }
        if (secondLastStrng.Length < 2)
        {
            secondLastStrng = "0" + secondLastStrng;
        }
        return hourString + ":" + minuteString + ":" + secondLastStrng;
    }

    public static string SecondConvertString2(int second)
    {
        int hour = 0;
        int minute = 0;
        int secondLast = 0;
        // Only minutes and seconds are returned. Above one hour the minutes are those within the
        // current hour, so 3725 gives "02:05".
        int temp = second % 3600;
        // The hour test is strict, so exactly 3600 goes to the minute branch as "60:00"; hours are
        // computed but not shown in the result.
        if (second > 3600)
        {
            hour = second / 3600;
            if (temp != 0)
            {
                if (temp >= 60)
                {
                    minute = temp / 60;
                    if (temp % 60 != 0)
                    {
                        secondLast = temp % 60;
                    }
                }
                else
                {
                    secondLast = temp;
                }
            }
        }
        else
        {
            minute = second / 60;
            if (second % 60 != 0)
            {
                secondLast = second % 60;
            }
        }
        string hourString = hour.ToString();
        string minuteString = minute.ToString();
        string secondLastStrng = secondLast.ToString();
        if (hourString.Length < 2)
        {
            hourString = "0" + hourString;
        }

        if (minuteString.Length < 2)
        {
            minuteString = "0" + minuteString;
        }
        if (secondLastStrng.Length < 2)
        {
            secondLastStrng = "0" + secondLastStrng;
        }
        return minuteString + ":" + secondLastStrng;
    }
}
