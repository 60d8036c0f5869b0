/*
 * Holds game tuning values as static fields that other code reads, each with a built-in default.
 * On Awake it initialises Unity Services in the production environment, signs in anonymously when
 * needed, subscribes ApplyRemoteSettings and then starts a Remote Config fetch. When the fetch
 * completes with remote data, each field is replaced by its remote key, falling back to its
 * current value when the key is missing. ParseSaleParams then turns the sale strings into timing
 * values and install-window limits. If initialisation or sign-in throws, only the message is
 * logged and every field keeps its default.
 */
using System;
using Newtonsoft.Json;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.RemoteConfig;
using UnityEngine;

public partial class UnityRemoteSettings : MonoBehaviour
{
	/// <summary>
	/// The reward bounds and start threshold keep these defaults until a remote fetch delivers new
	/// ones.
	/// </summary>
	public static int ghostShipsCoinRewardMin = 500;

	public static int ghostShipsCoinRewardMax = 3000;

	public static float ghostShipsHoursInterval = 6f;

	public static int ghotsShipsStartAfterWins = 10;

	public static bool enableOceanVeryHigh = false;

	public static bool enableMainMenuMessages = true;

	public static bool enabledFireBaseMessaging = true;

	public static bool enabledFireBaseAnalytics = true;

	public static string enabledApplovinApiBlacklist = string.Empty;

	public static string enabledDevicesBlacklistURL = string.Empty;

	public static string enabledDevicesBlacklistFilename = string.Empty;

	/// <summary>
	/// Values in seconds: 7200 is two hours and 1800 is half an hour.
	/// </summary>
	public static float notificationDelaySec = 7200f;

	public static float notificationEdgeSec = 1800f;

	public static string fbWebUrl = "https://www.facebook.com/examplepage";

	public static string fbAppUrl = "fb://facewebmodal/f?href=https://www.facebook.com/examplepage";

	public static bool isPremiumInappsDisabled;

	public static bool IsActiveChineseNewYear = false;

	public static bool halloweenIsActive = false;

	public static bool halloweenSellHerbs = false;

	public static float rateMe_FirstTime = 1200f;

	public static float rateMe_RepeatTime = 3600f;

	public static int rateMe_Reward = 20000;

	public static int rateMe_Pass = 4;

	public static int rateMe_ForcedCooldown = 5;

	public static string useSalesInShop = "";

	public static string UseSalesInShopForVersion = "";

	/// <summary>
	/// -1 is the value kept when no DaysAfterInstall entry appears in useSalesInShop.
	/// </summary>
	public static int useSaleInShop_DaysAfterInstall_From = -1;

	public static int useSaleInShop_DaysAfterInstall_To = -1;

	/// <summary>
	/// Without DateInstall entries, these defaults cover the whole DateTime range.
	/// </summary>
	public static DateTime useSaleInShop_DateInstall_From = DateTime.MinValue;

	public static DateTime useSaleInShop_DateInstall_To = DateTime.MaxValue;

	/// <summary>
	/// Six durations in minutes, separated by ';', which ParseSaleParams converts into the six
	/// wait/sale/chance fields in seconds.
	/// </summary>
	public static string useSalesFullVersionParams = "30;720;720;720;2880;720";

	public static float useSalesFVNotificationDelay = 7200f;

	/// <summary>
	/// Stored in seconds; e.g. 1440 minutes becomes 86400.
	/// </summary>
	public static float wait30 = 86400f;

	public static float sale30 = 86400f;

	public static float chance30 = 43200f;

	public static float wait50 = 0f;

	public static float sale50 = 86400f;

	public static float chance50 = 43200f;

	public static bool useBuyWordOnFullVersionBandle = false;

	public static int freeGoldAdsCooldown = 1800;

	public static int freeGoldAdsReward = 1000;

	public static int freeGoldAdsCount = 3;

	public static int tapjoyOfferCooldown = 600;

	public static int tapjoyOfferDelay = 20;

	public static int maxNetworkPlayers = 4;

	private async void Awake()
	{
		try
		{
			InitializationOptions initializationOption = new InitializationOptions().SetOption("com.unity.services.core.environment-name", "production");
			await UnityServices.InitializeAsync(initializationOption);
			if (!AuthenticationService.Instance.IsSignedIn)
			{
				await AuthenticationService.Instance.SignInAnonymouslyAsync();
			}
			// The handler is attached before FetchConfigs so that the completion is not missed.
			RemoteConfigService.Instance.FetchCompleted += ApplyRemoteSettings;
			RemoteConfigService.Instance.FetchConfigs(default(userAttributes), default(appAttributes));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.Message);
		}
	}

	/// <summary>
	/// Values are overwritten only when the response came from the server; default or cached
	/// responses are just logged.
	/// </summary>
	private static void ApplyRemoteSettings(ConfigResponse configResponse)
	{
		switch (configResponse.requestOrigin)
		{
		case ConfigOrigin.Default:
			Debug.Log("No settings loaded this session; using default values.");
			break;
		case ConfigOrigin.Cached:
			Debug.Log("No settings loaded this session; using cached values from a previous session.");
			break;
		case ConfigOrigin.Remote:
		{
			Debug.Log("New settings loaded this session; update values accordingly.");
			// Both log-level strings fall back to the same ';'-separated list when their keys are
			// missing.
			string logLevels = RemoteConfigService.Instance.appConfig.GetString("enabledLogLvl", "std;ExceptionHandler;Logo;H_Core");
			string debugLevels = RemoteConfigService.Instance.appConfig.GetString("enabledDbgLvl", "std;ExceptionHandler;Logo;H_Core");
			Log.SetupLogger(logLevels, debugLevels);
			ghostShipsCoinRewardMin = RemoteConfigService.Instance.appConfig.GetInt("ghostShipsCoinRewardMin", ghostShipsCoinRewardMin);
			Debug.Log("UnityRemoteSettings_ghostShipsCoinRewardMin = " + ghostShipsCoinRewardMin);
			ghostShipsCoinRewardMax = RemoteConfigService.Instance.appConfig.GetInt("ghostShipsCoinRewardMax", ghostShipsCoinRewardMax);
			Debug.Log("UnityRemoteSettings_ghostShipsCoinRewardMax = " + ghostShipsCoinRewardMax);
			ghostShipsHoursInterval = RemoteConfigService.Instance.appConfig.GetFloat("ghostShipsHoursInterval", ghostShipsHoursInterval);
			ghotsShipsStartAfterWins = RemoteConfigService.Instance.appConfig.GetInt("ghotsShipsStartAfterWins", ghotsShipsStartAfterWins);
			enableOceanVeryHigh = RemoteConfigService.Instance.appConfig.GetBool("enableOceanVeryHigh", enableOceanVeryHigh);
			enableMainMenuMessages = RemoteConfigService.Instance.appConfig.GetBool("enableMainMenuMessages", enableMainMenuMessages);
			enabledFireBaseMessaging = RemoteConfigService.Instance.appConfig.GetBool("enabledFireBaseMessaging", enabledFireBaseMessaging);
			enabledFireBaseAnalytics = RemoteConfigService.Instance.appConfig.GetBool("enabledFireBaseAnalytics", enabledFireBaseAnalytics);
			enabledApplovinApiBlacklist = RemoteConfigService.Instance.appConfig.GetString("enabledApplovinApiBlacklist", enabledApplovinApiBlacklist);
			enabledDevicesBlacklistURL = RemoteConfigService.Instance.appConfig.GetString("enabledDevicesBlacklistURL", enabledDevicesBlacklistURL);
			enabledDevicesBlacklistFilename = RemoteConfigService.Instance.appConfig.GetString("enabledDevicesBlacklistFilename", enabledDevicesBlacklistFilename);
			notificationDelaySec = RemoteConfigService.Instance.appConfig.GetFloat("notificationDelaySec", notificationDelaySec);
			notificationEdgeSec = RemoteConfigService.Instance.appConfig.GetFloat("notificationEdgeSec", notificationEdgeSec);
			fbWebUrl = RemoteConfigService.Instance.appConfig.GetString("fbWebUrl", fbWebUrl);
			fbAppUrl = RemoteConfigService.Instance.appConfig.GetString("fbAppUrl", fbAppUrl);
			IsActiveChineseNewYear = RemoteConfigService.Instance.appConfig.GetBool("IsActiveChineseNewYear", IsActiveChineseNewYear);
			// These two reset to false when the key is missing instead of keeping their current
			// value.
			halloweenIsActive = RemoteConfigService.Instance.appConfig.GetBool("halloweenIsActive", defaultValue: false);
			halloweenSellHerbs = RemoteConfigService.Instance.appConfig.GetBool("halloweenSellHerbs", defaultValue: false);
			useSalesInShop = RemoteConfigService.Instance.appConfig.GetString("useSalesInShop", useSalesInShop);
			ParseSaleParams();
			break;
		}
		}
	}

	/// <summary>
	/// The first six ';' parts of useSalesFullVersionParams are read as minutes and multiplied by
	/// 60; "30;720;…" gives wait30 = 1800 and sale30 = 43200. Fewer than six parts throw
	/// IndexOutOfRangeException.
	/// </summary>
	private static void ParseSaleParams()
	{
		string[] parameters = useSalesFullVersionParams.Split(';');
		float secondsPerMinute = 60f;
		wait30 = CommonUtils.ParseFloat(parameters[0]) * secondsPerMinute;
		sale30 = CommonUtils.ParseFloat(parameters[1]) * secondsPerMinute;
		chance30 = CommonUtils.ParseFloat(parameters[2]) * secondsPerMinute;
		wait50 = CommonUtils.ParseFloat(parameters[3]) * secondsPerMinute;
		sale50 = CommonUtils.ParseFloat(parameters[4]) * secondsPerMinute;
		chance50 = CommonUtils.ParseFloat(parameters[5]) * secondsPerMinute;
		// useSalesInShop holds ';'-separated entries of the form "key,value" or
		// "key,year,month,day"; entries that are empty, have any other part count or have an
		// unknown key are skipped.
		string[] sales = useSalesInShop.Split(';');
		foreach (string saleStr in sales)
		{
			Log.OutDebug(Log.Lvl.UnityRemoteSettings, "saleStr: " + saleStr);
			if (string.IsNullOrEmpty(saleStr))
			{
				continue;
			}
			string[] parts = saleStr.Split(',');
			string key;
			if (parts.Length == 2)
			{
				key = parts[0];
				if (key == "ForVersionApp")
				{
					UseSalesInShopForVersion = parts[1];
				}
				else if (key == "DaysAfterInstall_From")
				{
					// int.Parse throws on text that is not a number, which stops parsing of the
					// remaining entries.
					useSaleInShop_DaysAfterInstall_From = int.Parse(parts[1]);
				}
				else if (key == "DaysAfterInstall_To")
				{
					useSaleInShop_DaysAfterInstall_To = int.Parse(parts[1]);
				}
			}
			else
			{
				if (parts.Length != 4)
				{
					continue;
				}
				key = parts[0];
				if (!(key == "DateInstall_From"))
				{
					if (key == "DateInstall_To")
					{
						useSaleInShop_DateInstall_To = new DateTime(int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
					}
				}
				else
				{
					useSaleInShop_DateInstall_From = new DateTime(int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
				}
			}
		}
	}
}
