/*
 * Gets UTC time in milliseconds since 1900 from an NTP server over UDP, and falls back to the
 * local clock if that fails. A successful network read stores the network-minus-local offset,
 * which GetTime adds to the local clock. While no network time has been obtained, Update retries
 * every 60 unscaled seconds.
 */
using System;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

public class UTCTime : MonoBehaviour
{
	public static bool timeFromNetwork;

	private static double deltaMillis;

	public const double milis24h = 86400000.0;

	public const double milis4days = 345600000.0;

	private const float refreshTime = 60f;

	private static float refreshDelay;

	public static double NtpTime()
	{
		try
		{
			byte[] packet = new byte[48];
			packet[0] = 27;
			// The server host and port can be overridden through environment variables; only the
			// first resolved address is used.
			IPAddress[] addressList = Dns.GetHostEntry(Environment.GetEnvironmentVariable("NTP_SERVER") ?? "pool.ntp.org").AddressList;
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			socket.Connect(new IPEndPoint(addressList[0], int.Parse(Environment.GetEnvironmentVariable("NTP_PORT") ?? "123")));
			socket.ReceiveTimeout = 1000;
			socket.Send(packet);
			socket.Receive(packet);
			socket.Close();
			// The whole seconds and the fraction (in units of 2^-32 seconds) are read big-endian
			// from bytes 40–47. The fraction is scaled to milliseconds, so 0x80000000 adds 500 ms.
			ulong intPart = ((ulong)packet[40] << 24) | ((ulong)packet[41] << 16) | ((ulong)packet[42] << 8) | packet[43];
			ulong fractPart = ((ulong)packet[44] << 24) | ((ulong)packet[45] << 16) | ((ulong)packet[46] << 8) | packet[47];
			timeFromNetwork = true;
			return intPart * 1000 + fractPart * 1000 / 4294967296u;
		}
		catch (Exception ex)
		{
			Log.OutDebug(Log.Lvl.UTCTime, "Could not get NTP time\n" + ex);
			timeFromNetwork = false;
			return LocalTime();
		}
	}

	public static double LocalTime()
	{
		return DateTime.UtcNow.Subtract(new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	public static DateTime CurrentUTCTime()
	{
		DateTime result = DateTime.MinValue;
		double ntpTime = NtpTime();
		try
		{
			result = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(ntpTime);
		}
		catch
		{
			Log.Out("UTCTime.CurrentUTCTime()  ->>>  ArgumentOutOfRange DateTime");
		}
		// deltaMillis is refreshed only after a successful network read; otherwise the previous
		// offset is kept, starting at zero.
		if (timeFromNetwork)
		{
			deltaMillis = ntpTime - LocalTime();
			Log.OutDebug(Log.Lvl.UTCTime, "fromNetwork: " + result.ToString() + "  localTime: " + DateTime.UtcNow.ToString());
		}
		else
		{
			Log.OutDebug(Log.Lvl.UTCTime, "currentTime: " + GetTime().ToString() + "  localTime: " + DateTime.UtcNow.ToString());
		}
		return result;
	}

	public static DateTime GetTime()
	{
		return DateTime.UtcNow.AddMilliseconds(deltaMillis);
	}

	private void Update()
	{
		if (!timeFromNetwork)
		{
			refreshDelay -= Time.unscaledDeltaTime;
			// refreshDelay starts at 0, so the first frame without network time tries at once.
			if (refreshDelay < 0f)
			{
				refreshDelay = refreshTime;
				Log.OutDebug(Log.Lvl.UTCTime, "try get time from ntp");
				CurrentUTCTime();
			}
		}
	}
}
