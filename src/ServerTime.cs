using System;

/// <summary>
/// 服务器时间: the server's epoch-millisecond time (13 digits) as Logo receives it, kept as the
/// number (saved back to the LastLoginTime/lastLogoutTime prefs) and as the DateTime that
/// DateUtil.GetTime gives for the same string, so both sides of the day maths agree.
/// </summary>
public class ServerTime
{
	public long time;

	public ServerTime(long time)
	{
		this.time = time;
	}

	public DateTime DateTime
	{
		get
		{
			return DateUtil.GetTime(time.ToString());
		}
	}
}
