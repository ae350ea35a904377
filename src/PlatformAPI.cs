/*
 * Bridges the game to native platform services and to an HTTP account backend: it logs players in
 * (guest, Google, Facebook, Game Center), binds extra accounts, loads and picks the game server,
 * submits purchase receipts, and forwards events, achievements, sharing, notifications and screen
 * dimming to a native object. Native calls go through CallAndroidMethod and only run when
 * authLogin is true; otherwise they do nothing and guest login builds a local test account. A
 * login call stores its mode in bindFlag, and the native side replies through OnGetLoginJson,
 * which routes the reply to tokenCheck or bindAccount. Each of those paths ends by invoking
 * actionPlatformLogin, and success shows only as a non-null accountInfo. Purchases flow from
 * doSdkPay to OnGetPayJson to sendGooglePlayOrder and then the award callback, with paying
 * blocking overlapping buys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using GameSecurity;

public class PlatformAPI : MonoBehaviour
{
	/// <summary>
	/// Login modes stored in bindFlag: Mode_Login starts a fresh session, Mode_Bind and Mode_UnBind
	/// send the result to bindAccount, and Mode_Other (the mode Init uses for automatic Google
	/// login) only records the platform state in OnGetLoginJson.
	/// </summary>
	public const int Mode_Login = -1;
	public const int Mode_Bind = 1;
	public const int Mode_UnBind = 2;
	public const int Mode_Other = 3;

	public const int Repeat_None = -1;
	public const int Repeat_Day = 2;
	public const int Repeat_Week = 3;

	/// <summary>
	/// Event names handed to sendEvent, which forwards them unchanged to the native object.
	/// </summary>
	public const string Event_REGIST = "regist";
	public const string Event_ROLECREATE = "rolecreate";
	public const string Event_PURCHASE = "purchase";
	public const string Event_LEVEL = "level";
	public const string Event_DEVICELOGIN = "devicelogin";

	/// <summary>
	/// Set in Awake; most methods read state through it, so it must exist before any caller uses
	/// it.
	/// </summary>
	public static PlatformAPI Instance = null;
	
	/// <summary>
	/// Master switch. When false, native calls return null, device ids come from local prefs, guest
	/// login builds a fake account, and the server list is read from local assets.
	/// </summary>
	public bool authLogin = false;

	public List<ServerItemInfo> serverList = new List<ServerItemInfo>();

	/// <summary>
	/// Platform name of the most recent fresh login; bindAccount passes it as the current platform
	/// and getCurrentLoginAccountName switches on it.
	/// </summary>
	private string lastLoginType;
	public bool AutoEnterGame{
		get { return false;}
	}
	public string getLastLoginType()
	{
		return lastLoginType;
	}
	
	public System.Action OnActionBatteryChange;
	public System.Action OnActionWifiChange;
	
	public System.Action<List<string>> ActionFBRequestChange;
	public List<FaceBookFriend> fbFriendList = new List<FaceBookFriend>();
	public System.Action<List<FaceBookFriend>> ActionFBFriendChange;
	public System.Action ActionFBLikeChange;
	public System.Action actionPlatformLogin;
	public System.Action actionStartGame;
	
	private int appid = 1;
	
	private string clientKey = "YOUR_CLIENT_KEY";
	
	/// <summary>
	/// Mode of the login in flight. It is read later inside asynchronous callbacks, so a second
	/// login call made before the reply arrives changes how the first reply is handled.
	/// </summary>
	private int bindFlag = -1;
	public bool ForRecord = false;
	
	/// <summary>
	/// Seconds without a touch before the screen is dimmed; -1 disables dimming until Init reads
	/// the value from game params.
	/// </summary>
	private int SCREENDRAKTIME = -1;
	    
	/// <summary>
	/// Last brightness sent to the native side; SetBrightness compares against it to skip repeats.
	/// </summary>
	private float mScreenBrightness = -1;

	/// <summary>
	/// Product id of the last purchase reply, read by consumeOrder to report its price.
	/// </summary>
	private string lastProduct;
	
	/// <summary>
	/// Reading resolves a server through getSavedServer; writing only saves the id, or -1 for null.
	/// A saved id that is not in serverList therefore makes the getter fall back to its other
	/// choices.
	/// </summary>
	public ServerItemInfo currentServer
	{
		get
		{
			return getSavedServer();
		}
		set{
			PlayerPrefs.SetInt("currentServer_id",value!=null?value.serverid:-1);
		}
	}
	/// <summary>
	/// Creation time of the resolved server, or 0 when none is found.
	/// </summary>
	public long OpenSevetTime
	{
		get
		{
			if( currentServer != null ) return currentServer.createTime;
			return 0;
		}
	}
	
	/// <summary>
	/// Picks in three steps: the saved id if it is in the list, else the first of
	/// accountInfo.roleServers that the list contains, else the list's first entry. Example: saved
	/// id 7 is absent, roleServers is [3,10], and the list holds 10 and 12, so server 10 is
	/// returned. Returns null only when the list is null or empty.
	/// </summary>
	private ServerItemInfo getSavedServer()
	{
		int serverId = PlayerPrefs.HasKey("currentServer_id") ? PlayerPrefs.GetInt("currentServer_id") : -1;
		ServerItemInfo server = null;
		if(serverId > -1 && null != serverList)
		{
			server = serverList.Find(delegate(ServerItemInfo a)
			                         {
				return a.serverid == serverId;
			}
			                         );
			if(null != server)
			{
				return server;
			}
			
		}
		
		if(null != serverList && serverList.Count > 0)
		{
			if(null != accountInfo && accountInfo.roleServers.Count > 0)
			{
				for(int i=0; i<accountInfo.roleServers.Count; i++)
				{
					int _serverId = accountInfo.roleServers[i];
					server = PlatformAPI.Instance.serverList.Find(delegate(ServerItemInfo item){
						
						return item.serverid == _serverId;
					});
					
					if(null != server)
					{
						return server;
					}
				}
			}
			
			// server is always null when this point is reached, since every match above has
			// already returned.
			if(null == server)
			{
				return serverList[0];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Null until a login succeeds. Fresh logins reset it to null first, so listeners of
	/// actionPlatformLogin test it to tell success from failure.
	/// </summary>
	public AccountInfo accountInfo;

	private string mOpenSevetTime;
	
	/// <summary>
	/// Seconds since the last touch; taps, pause and SetScreenAutoDarkOpen reset it.
	/// </summary>
	private float mScreenNoTouchTime = 0;
	private bool mAutoDrakOpen = false;
	
	/// <summary>
	/// Highest step reported by TraceGameStep; only larger steps are sent.
	/// </summary>
	private int trackedStep = 0;

	/// <summary>
	/// Keeps the screen from sleeping and publishes the instance; nothing else in this class sets
	/// Instance.
	/// </summary>
	protected void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Instance = this;
	}

	/// <summary>
	/// Restarts the idle timer, so enabling dimming never dims at once because of time counted
	/// earlier.
	/// </summary>
	public void SetScreenAutoDarkOpen(bool open)
	{
		mAutoDrakOpen = open;
		mScreenNoTouchTime = 0;
	}

	/// <summary>
	/// Equal values are ignored, so Update can call this every idle frame and only the first call
	/// reaches the native side. Taps and pause send -1.
	/// </summary>
	public void SetBrightness(int brightness)
	{
		if (mScreenBrightness==brightness)
			return;
		
		mScreenBrightness = brightness;
		Debuger.Log("SetBrightness:" + brightness, Debuger.EnableLog);
		CallAndroidMethod("SetBrightness", false, brightness);
	}
	
	/// <summary>
	/// True only if the list has at least one entry; it reads Instance rather than this object.
	/// </summary>
	public bool hasServerList()
	{
		if( null != Instance.serverList && Instance.serverList.Count > 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Fetches the raw list text, parses it into serverList and sorts it. completecb runs in every
	/// case: on download failure the list is left unchanged, and on a parse failure it is partly
	/// filled.
	/// </summary>
	public void getServerList(System.Action completecb = null)
	{
		StartCoroutine(wwwLoadServerList(delegate(string resultData)
		               {
			if(null != resultData)
			{
				try
				{
					// Cleared before parsing, so a parse exception leaves only the servers read
					// before it, unsorted.
					Instance.serverList.Clear();
					// Format: servers are separated by ',', fields by ';', and each field is
					// key:value. Example: "serverid:5;name:A;port:80,serverid:6" yields servers 5
					// and 6. Unknown keys are ignored, and missing keys keep their defaults.
					string tempdata = resultData.Replace("\r",string.Empty).Replace("\n", string.Empty);
					string[] strArray = tempdata.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
					for(int i=0; i<strArray.Length;i++)
					{
						string[] params2 = strArray[i].Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
						ServerItemInfo serverInfo = new ServerItemInfo();
						for(int j=0; j<params2.Length; j++)
						{
							// Splitting on ':' keeps only the text before a second colon as the
							// value, and a field with no value (Length 1) is skipped.
							string[] param = params2[j].Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);
							if(null != param && param.Length >= 2)
							{
								string key = param[0];
								string value = param[1];
								if(key.Equals("serverid"))
								{
									serverInfo.serverid = int.Parse(value);
								}else if(key.Equals("ip")){
									serverInfo.ip = value;
								}else if(key.Equals("port")){
									serverInfo.port = int.Parse(value);
								}else if(key.Equals("status")){
									serverInfo.status = int.Parse(value);
								}else if(key.Equals("name")){
									serverInfo.name = value;
								}else if(key.Equals("regionid")){
									serverInfo.areaId = int.Parse(value);
								}else if(key.Equals("createTime")){
									serverInfo.createTime = long.Parse(value);
								}else if(key.Equals("isNew")){
									serverInfo.isNew = int.Parse(value);
								} else if(key.Equals("recommend")) {
									serverInfo.recommend = int.Parse(value);
								}else if(key.Equals("ip2")) {
									// ip2 is kept only when it is non-empty and contains a dot.
									if(!string.IsNullOrEmpty(value) && value.IndexOf(".") != -1){
										serverInfo.ip2 = value;
									}
								}
							}
						}
						Instance.serverList.Add(serverInfo);
					}
					
					// 按照推荐和创建时间进行排序
					Instance.serverList.Sort(delegate(ServerItemInfo a, ServerItemInfo b) {
						// Higher recommend comes first, and ties go to the newer createTime.
						// Example: A(1,100), B(0,200), C(1,300) sorts to C, A, B. This order
						// decides the last fallback in getSavedServer.
						int c = b.recommend.CompareTo(a.recommend);
						if(c == 0) {
							return b.createTime.CompareTo(a.createTime); // 时间倒序
						}
						return c;
					});
					
				}catch(Exception ex)
				{
					Debug.LogError("handle ServerList Error:"+ex.Message);
				}
			}
			if(null != completecb)
			{
				completecb();
			}
		}));
	}
	
	/// <summary>
	/// A step is sent only when it exceeds every earlier step and online mode is on; the sequence
	/// 1, 3, 2 sends 1 and 3. trackedStep is raised before the request, so a failed request is not
	/// retried.
	/// </summary>
	public void TraceGameStep(int step)
	{
		if(step > trackedStep && authLogin) { // 不记录已记录过的步骤，也不记录在线下模式
			string uuid = Instance.GetDeviceId();
			string channel = GameConfigManager.getChannelName();
			
			trackedStep = step;
			StartCoroutine(wwwTrackLoad("/device/loadInfo?uuid=" + uuid + "&channelName=" + channel + "&point=" + step));
		}
	}
	private string mDeviceId;
	/// <summary>
	/// Order: a configured test id wins, then the cached value, then a saved editor id when
	/// offline, else the native id; every missing case falls back to "1000". The result is cached,
	/// and doGuestLogin parses it with long.Parse, so offline ids must be numeric.
	/// </summary>
	public string GetDeviceId()
	{
		if(!string.IsNullOrEmpty(GameConfigManager.getTestDeviceId())) {
			return GameConfigManager.getTestDeviceId();
		}
		if (!string.IsNullOrEmpty(mDeviceId))
			return mDeviceId;
		
		mDeviceId = "1000";
		if(!authLogin)
		{

			if(PlayerPrefs.HasKey("deviceId_editor")){
				mDeviceId = PlayerPrefs.GetString("deviceId_editor");
			}
			return mDeviceId;
		}

		mDeviceId = CallAndroidMethod("GetDeviceId",true);
		
		if(string.IsNullOrEmpty(mDeviceId)) {
			mDeviceId = "1000";
		}
		return mDeviceId;
	
	}
	
	/// <summary>
	/// Offline only: updates the cached id and saves it, so GetDeviceId returns it in later
	/// sessions too.
	/// </summary>
	public void SetDeviceId(long deviceId)
	{
		if(!authLogin)
		{
			mDeviceId = deviceId.ToString();
			PlayerPrefs.SetString("deviceId_editor",mDeviceId);
		}
	}

	public string GetDeviceName()
	{
		return SystemInfo.deviceModel;
	}

	/// <summary>
	/// Builds the country lookup (the first entry wins for a repeated code), installs
	/// notifications, and reads the dim delay and the dim setting. It also restarts Google login
	/// with Mode_Other when that login was saved as automatic.
	/// </summary>
	public void Init()
	{
		List<CountryData> countryDataList = LoaderManager.Instance.GetAllConfigData<CountryData>();
		for( int i = 0; i < countryDataList.Count; i++ )
		{
			var data = countryDataList[i];
			if( !string.IsNullOrEmpty( data.countrycode ) )
			{
				if(!countryDict.ContainsKey(data.countrycode))
					countryDict.Add(data.countrycode, data);
			}
		}
		// 安装消息推送
		InstallAllNotification();
		// 屏幕管理
		SCREENDRAKTIME = GameParamData.Instance.darkTime;
		// Dimming is enabled when ScreenDark is 0.
		SetScreenAutoDarkOpen(GameSetting.ScreenDark == 0 ? true : false);
		
		if( PlayerPrefs.GetInt("GoogleAutoLogin",0) > 0)
		{
			doGoogleLogin(3);
		}
	}

	/// <summary>
	/// Native notifications are cleared on every call; new ones are installed only when
	/// PushNotification is 0.
	/// </summary>
	public void InstallAllNotification()
	{
		ClearNotification();
		if (GameSetting.PushNotification == 0)
		{
			List<MessagePushData> allMessagePush2 = LoaderManager.Instance.GetAllConfigData<MessagePushData>();
			for (int i = 0; i < allMessagePush2.Count; i++)
			{
				MessagePushData messageData = allMessagePush2[i];
				
				DateTime beginDT = DateTime.Parse(messageData.BeginTime);
				DateTime beginDT2 = beginDT.ToLocalTime();
				// Only begin times whose local hour is 9 through 19 are kept: 08:30 is skipped,
				// 19:59 is kept, 20:00 is skipped.
				if(beginDT2.Hour > 8 && beginDT2.Hour < 20)
				{
				DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0);
				// Ticks are 100 ns, so dividing by 10000 gives milliseconds since the Unix epoch;
				// one second of difference is 10,000,000 ticks, which gives 1000.
				long timestamp = (beginDT.Ticks - startTime.Ticks) / 10000;
				
				InstallNotification(messageData.notiId, 
				                    LanguageManager.Instance.GetLanguage(messageData.Title), 
				                    LanguageManager.Instance.GetLanguage(messageData.Title), 
				                    LanguageManager.Instance.GetLanguage(messageData.Content), 
				                    timestamp,
				                    messageData.Type,
				                    messageData.bigPicId);
				}
				
			}
			// Runs after the loop so all records reach the native side in one string.
			SaveNotification ();
		}
	}
	
	public void ClearNotification()
	{
		CallAndroidMethod("ClearNotification");
	}
	
	/// <summary>
	/// Keys are the config countrycode as written. getCountryId lowercases the native code before
	/// lookup, so only lowercase keys can match.
	/// </summary>
	private Dictionary<string,CountryData> countryDict = new Dictionary<string, CountryData>();
	
	/// <summary>
	/// Returns -1 when offline (the native call returns null), when the country is empty, or when
	/// the country is not in countryDict.
	/// </summary>
	public int getCountryId()
	{
		string simCountry = string.Empty;
		simCountry = CallAndroidMethod("getCountry",true);
		if(!string.IsNullOrEmpty(simCountry))
		{
			simCountry = simCountry.ToLower();
			CountryData countryData = null;
			countryDict.TryGetValue(simCountry,out countryData);
			if(null != countryData)
			{
				return countryData.id;
			}
		}
		return -1;
	}

	

	public string getCurrencySymbol()
	{
		return "$";
	}

	//电量相关
	private float mBattery = 0.5F;
	public float GetBattery()
	{
		return mBattery;
	}
	
	/// <summary>
	/// value is a percent string from the native side, so "75" gives 0.75. A non-numeric value
	/// throws before listeners run.
	/// </summary>
	public void OnBatteryChange(string value)
	{
		Debuger.Log("OnBatteryChange:" + value);
		int temp = int.Parse(value);
		mBattery = temp / 100.0f;
		if(null != OnActionBatteryChange)
		{
			OnActionBatteryChange ();
		}
	}
	
	/// <summary>
	/// A local area network connection counts as Wi-Fi, and carrier data counts as data.
	/// </summary>
	public WifiState GetWifiState()
	{
		WifiState state = WifiState.Net_None;
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			state = WifiState.Net_Wifi;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			state = WifiState.Net_Data;
			break;
		case NetworkReachability.NotReachable:
			state = WifiState.Net_None;
			break;
		}
		return state;
	}
	
	/// <summary>
	/// Offline it builds a local account at once (id from the device id, fixed role servers) and
	/// invokes actionPlatformLogin synchronously. Online it starts the guest request, and the
	/// listener runs when the reply arrives. Bind modes keep the current account and lastLoginType.
	/// </summary>
	public void doGuestLogin(int bindFlag = Mode_Login)
	{
		this.bindFlag = bindFlag;
		if(bindFlag == Mode_Login) {
			accountInfo = null;
			lastLoginType = PlatformType.SDK_GALVIBEX.ToString();
		}
		if(!authLogin)
		{
			accountInfo = new AccountInfo();
			accountInfo.accountName = "test";
			// Throws if the device id is not numeric; the "1000" fallback parses.
			accountInfo.accountId = long.Parse(Instance.GetDeviceId());
			accountInfo.platform = PlatformType.SDK_GALVIBEX.ToString();
			accountInfo.bindGuestAccount = accountInfo.accountId.ToString();
			accountInfo.roleServers.Add(1);
			accountInfo.roleServers.Add(3);
			accountInfo.roleServers.Add(10);
			accountInfo.roleServers.Add(101);
			if(null != actionPlatformLogin) {
				actionPlatformLogin();
			}
		} else {
			guestLogin();
		}
	}
	
	/// <summary>
	/// Asks the backend for a guest token, then either binds it to the current account or validates
	/// it through tokenCheck, depending on bindFlag at reply time. On a null or failed reply it
	/// invokes actionPlatformLogin with accountInfo unchanged.
	/// </summary>
	private void guestLogin()
	{
		string uuid = Instance.GetDeviceId();
		string key = "1234";
		StartCoroutine(wwwLoad("/galvibex/guestLogin?uuid=" + uuid + "&key=" + key, delegate(object jsonData)
		               {
			if(null == jsonData) {
				if(null != actionPlatformLogin) {
					actionPlatformLogin();
				}
				return;
			}
			Hashtable hashtable = (Hashtable)jsonData;
			int result = int.Parse(hashtable["result"].ToString());
			if(result == 0) {
				string token = (string)hashtable["token"];
				int giraffeAccountId = int.Parse(hashtable["giraffeAccountId"].ToString());
				sendEvent(Event_DEVICELOGIN);
				if(bindFlag != Mode_Login){
					bindAccount(PlatformType.SDK_GALVIBEX.ToString(), token, giraffeAccountId.ToString(), bindFlag,lastLoginType);
				} else {
					tokenCheck(PlatformType.SDK_GALVIBEX.ToString(),token,giraffeAccountId.ToString());
				}
			} else {
				Debug.LogError("OnSDKLoginResponse Error:" + result);
				if(null != actionPlatformLogin)	{
					actionPlatformLogin();
				}
			}
		}));
	}

	/**
	 * 验证token的有效性
	 */
	private void tokenCheck(string platform,string token,string accountId)
	{
		// Exchanges an SDK token for a game account. On result 0 it builds a new AccountInfo with
		// the server token, bound accounts and role servers, and stores it; on any failure
		// accountInfo stays as the caller left it. actionPlatformLogin runs in all cases.
		string uuid = Instance.GetDeviceId();
		string deviceName = Instance.GetDeviceName();
		StringBuilder originStr = new StringBuilder();
		// The signed string is the request fields in this order with clientKey appended. The query
		// repeats them with sign in place of the key and adds deviceName and channelName, which
		// the sign does not cover. A field added to the query must take the same place here to be
		// signed.
		originStr.Append("appid=").Append(appid)
			.Append("&platform=").Append(platform)
				.Append("&token=").Append(token)
				.Append("&uid=").Append(accountId)
				.Append("&uuid=").Append(uuid)
				.Append("&key=").Append(clientKey);
		string sign = Algorithm.GetMD5_32(originStr.ToString());
		Debug.Log("Sign:"+sign);
		StringBuilder path = new StringBuilder();
		path.Append("/thirdparty/tokenCheck?")
			.Append("appid=").Append(appid)
				.Append("&platform=").Append(platform)
				.Append("&token=").Append(token)
				.Append("&uid=").Append(accountId)
				.Append("&uuid=").Append(uuid)
			.Append("&sign=").Append(sign)
				.Append("&deviceName=").Append(WWW.EscapeURL(deviceName))
				.Append("&channelName=").Append(GameConfigManager.getChannelName());
		StartCoroutine(wwwLoad(path.ToString(), delegate(object jsonData){
			if(null != jsonData)
			{
				try
				{
					Hashtable hashtable = (Hashtable)jsonData;
					int result = int.Parse(hashtable["result"].ToString());
					if(result == 0)
					{
						AccountInfo info = new AccountInfo();
						info.accountId = long.Parse(hashtable["accountId"].ToString());
						info.token = (string)hashtable["token"];
						info.platform = platform;
						info.sdkToken = token;
						info.sdkAccountId = accountId;
						info.uuid = GetDeviceId();
						if(hashtable.ContainsKey("bindAccount")) {
							// bindAccount is itself a JSON string with entries keyed by
							// PlatformType names; platforms absent from it become null.
							Hashtable bindAccountTable = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(hashtable["bindAccount"].ToString());
							info.bindFBAccount = bindAccountTable.ContainsKey(PlatformType.SDK_FACEBOOK.ToString())? bindAccountTable[PlatformType.SDK_FACEBOOK.ToString()].ToString() : null;
							info.bindGoogleAccount = bindAccountTable.ContainsKey(PlatformType.SDK_GOOGLE_PLUS.ToString())? bindAccountTable[PlatformType.SDK_GOOGLE_PLUS.ToString()].ToString() : null;
							info.bindGuestAccount = bindAccountTable.ContainsKey(PlatformType.SDK_GALVIBEX.ToString())? bindAccountTable[PlatformType.SDK_GALVIBEX.ToString()].ToString() : null;
							info.bindGameCenterAccount = bindAccountTable.ContainsKey(PlatformType.SDK_IOSGAMECENTER.ToString())? bindAccountTable[PlatformType.SDK_IOSGAMECENTER.ToString()].ToString() : null;
						} 

						if(hashtable.ContainsKey("jsonStrings")) {
							try
							{
								// Each array element is another JSON string that holds serverID.
								// The array is sorted with SortRoleServer first, so roleServers
								// order is the order getSavedServer tries. A parse error keeps the
								// ids added so far, and the account is still stored.
								ArrayList array = XUPorterJSON.MiniJSON.jsonDecode(hashtable["jsonStrings"].ToString()) as ArrayList;
								array.Sort(new SortRoleServer());
								for(int i=0, count=array.Count; i < count; i++) {
									Hashtable serverInfo = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(array[i].ToString());
									info.roleServers.Add(int.Parse(serverInfo["serverID"].ToString()));
								}

							} catch(Exception) {
								Debug.LogError("could not parse json error");
							}
						}
						Instance.accountInfo = info;
					}
					else {
						Debug.LogError("OnTokenCheckRespone Error:"+result);
					}
				}catch(Exception ex)
				{
					Debug.LogError("handle TokenCheckRespone Error:"+ex.Message);
				}
			}
			if(null != actionPlatformLogin)
			{
				actionPlatformLogin();
			}
			
		}));
	}

	/// <summary>
	/// Links or unlinks targetPlatform's SDK identity on the logged-in account, so
	/// Instance.accountInfo must be non-null. When the target equals the current platform, the
	/// current SDK token and uid are replaced first, so token and uid in the request equal
	/// bindToken and bindUid.
	/// </summary>
	private void bindAccount(string targetPlatform, string sdkToken, string sdkAccountId,int flag,string currentPlatform)
	{
		if(currentPlatform == targetPlatform)
		{
			Instance.accountInfo.sdkToken = sdkToken;
			Instance.accountInfo.sdkAccountId = sdkAccountId;
		}
		string uuid = Instance.GetDeviceId();
		StringBuilder originStr = new StringBuilder();
		// Same signing scheme as tokenCheck: the fields in this fixed order with clientKey last,
		// and the query carries the same fields with sign in place of the key.
		originStr.Append("appid=").Append(appid)
			.Append("&bindPlatform=").Append(targetPlatform)
				.Append("&bindToken=").Append(sdkToken)
				.Append("&bindUid=").Append(sdkAccountId)
				.Append("&flag=").Append(flag)
				.Append("&platform=").Append(currentPlatform)
				.Append("&token=").Append(Instance.accountInfo.sdkToken)
				.Append("&uid=").Append(Instance.accountInfo.sdkAccountId)
				.Append("&uuid=").Append(uuid)
				.Append("&key=").Append(clientKey);
		string sign = Algorithm.GetMD5_32(originStr.ToString());
		Debug.Log("Sign:"+sign);
		StringBuilder path = new StringBuilder();
		path.Append("/thirdparty/bindAccount?")
			.Append("appid=").Append(appid)
				.Append("&bindPlatform=").Append(targetPlatform)
				.Append("&bindToken=").Append(sdkToken)
				.Append("&bindUid=").Append(sdkAccountId)
				.Append("&flag=").Append(flag)
				.Append("&platform=").Append(currentPlatform)
				.Append("&token=").Append(Instance.accountInfo.sdkToken)
				.Append("&uid=").Append(Instance.accountInfo.sdkAccountId)
				.Append("&uuid=").Append(uuid)
			.Append("&sign=").Append(sign);
		StartCoroutine(wwwLoad(path.ToString(), delegate(object jsonData){
			if(null != jsonData)
			{
				try
				{
					Hashtable hashtable = (Hashtable)jsonData;
					int result = int.Parse(hashtable["result"].ToString());
					if(result == 0)
					{
						// Bound names are refreshed, and the register event sent for Mode_Bind,
						// only when the reply includes bindAccount. actionPlatformLogin still runs
						// after success or failure.
						if(hashtable.ContainsKey("bindAccount")) {
							AccountInfo info = Instance.accountInfo;
							Hashtable bindAccountTable = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(hashtable["bindAccount"].ToString());
							info.bindFBAccount = bindAccountTable.ContainsKey(PlatformType.SDK_FACEBOOK.ToString())? bindAccountTable[PlatformType.SDK_FACEBOOK.ToString()].ToString() : null;
							info.bindGoogleAccount = bindAccountTable.ContainsKey(PlatformType.SDK_GOOGLE_PLUS.ToString())? bindAccountTable[PlatformType.SDK_GOOGLE_PLUS.ToString()].ToString() : null;
							info.bindGuestAccount = bindAccountTable.ContainsKey(PlatformType.SDK_GALVIBEX.ToString())? bindAccountTable[PlatformType.SDK_GALVIBEX.ToString()].ToString() : null;
							info.bindGameCenterAccount =  bindAccountTable.ContainsKey(PlatformType.SDK_IOSGAMECENTER.ToString())? bindAccountTable[PlatformType.SDK_IOSGAMECENTER.ToString()].ToString() : null;
							if(flag == Mode_Bind)
							{
								Instance.sendEvent(PlatformAPI.Event_REGIST);
							}
						}
					}
					else {
						Debug.LogError("OnTokenCheckRespone Error:"+result);
					}
				}catch(Exception ex)
				{
					Debug.LogError("handle TokenCheckRespone Error:"+ex.Message);
				}
			}
			Debug.Log("bindAccount actionPlatformLogin");
			if(null != actionPlatformLogin)
			{
				actionPlatformLogin();
			}
		}));
	}

	
	/// <summary>
	/// Submits a Google Play receipt for order creation. ordercallback receives the order id only
	/// when the reply confirms the same region, server and role that were sent; every failure path
	/// returns without calling back. currentServer must be non-null.
	/// </summary>
	private void sendGooglePlayOrder(string receipt, string signature, string productId, string costMoney, string accountId, System.Action<string> ordercallback)
	{
		long cacheRoleId = 0;
		// inapp_buyrole is saved by doSdkPay. A missing or unparsable value gives 0, which is
		// replaced by the current role, so only a different saved role stops the order.
		long.TryParse(PlayerPrefs.GetString("inapp_buyrole",string.Empty),out cacheRoleId);
		if(cacheRoleId == 0) {
			cacheRoleId = MyTeamInfo.Instance.id;
		}
		if(cacheRoleId != MyTeamInfo.Instance.id)
		{
			GameNotice.ShowNotice(635,null,null,null);
			Debug.LogError("sendGooglePlayOrder CacheRoleId Not Match:" + cacheRoleId);
			return;
		}
		string uuid = Instance.GetDeviceId();
		string currency = "USD";
		int gameServerId = Instance.currentServer.serverid;
		int gameRegionId = Instance.currentServer.areaId;
		StringBuilder originStr = new StringBuilder();
		// The signed string covers the raw receipt and signature; currency is sent but not signed.
		originStr.Append("amount=").Append(costMoney)
			.Append("&appid=").Append(appid)
				.Append("&gameRegionId=").Append(gameRegionId)
				.Append("&gameServerId=").Append(gameServerId)
				.Append("&gameUserId=").Append(MyTeamInfo.Instance.id)
				.Append("&iabMsg=").Append(receipt)
				.Append("&iabSign=").Append(signature)
				.Append("&productId=").Append(productId)
				.Append("&profileId=").Append(accountId)
				.Append("&key=").Append(clientKey);
		string sign = Algorithm.GetMD5_32(originStr.ToString());
		Debug.Log("Sign:"+sign);
		// Escaping happens after signing, so the sign is computed over the unescaped texts.
		receipt = WWW.EscapeURL(receipt,System.Text.Encoding.UTF8);
		signature = WWW.EscapeURL(signature,System.Text.Encoding.UTF8);
		StringBuilder path = new StringBuilder();
		path.Append("/iab/order?")
			.Append("currency=").Append(currency)
				.Append("&amount=").Append(costMoney)
				.Append("&appid=").Append(appid)
				.Append("&gameRegionId=").Append(gameRegionId)
				.Append("&gameServerId=").Append(gameServerId)
				.Append("&gameUserId=").Append(MyTeamInfo.Instance.id)
				.Append("&iabMsg=").Append(receipt)
				.Append("&iabSign=").Append(signature)
				.Append("&productId=").Append(productId)
				.Append("&profileId=").Append(accountId)
				.Append("&sign=").Append(sign);
		StartCoroutine(wwwLoad(path.ToString(), delegate(object jsonData){
			if(null != jsonData)
			{
				try
				{
					Hashtable hashtable = (Hashtable)jsonData;
					int result = int.Parse(hashtable["result"].ToString());
					if(result == 0)
					{
						string orderId = (string)hashtable["orderId"].ToString();
						int checkGameRegionId = int.Parse((string)hashtable["gameRegionId"].ToString());
						int checkGameServerId = int.Parse((string)hashtable["gameServerId"].ToString());
						long checkGameRoleId = long.Parse((string)hashtable["gameUserId"].ToString());
						
						// A reply for a different region, server or role shows a notice and skips
						// the award.
						if(gameRegionId != checkGameRegionId || gameServerId != checkGameServerId || MyTeamInfo.Instance.id != checkGameRoleId)
						{
							GameNotice.ShowNotice(635,null,null,null);
							return;
						}
						ordercallback(orderId);
					}
					else {
						Debug.LogError("OnTokenCheckRespone Error:"+result);
					}
				}catch(Exception ex)
				{
					Debug.LogError("handle TokenCheckRespone Error:"+ex.Message);
				}
			}
		}));
	}

	/// <summary>
	/// Same flow as sendGooglePlayOrder for an App Store receipt, without a signature field.
	/// </summary>
	private void sendAppleStoreOrder(string receipt, string productId, string costMoney, string accountId,System.Action<string> ordercallback)
	{
		long cacheRoleId = 0;
		long.TryParse(PlayerPrefs.GetString("inapp_buyrole",string.Empty),out cacheRoleId);
		if(cacheRoleId == 0) {
			cacheRoleId = MyTeamInfo.Instance.id;
		}
		if(cacheRoleId != MyTeamInfo.Instance.id)
		{
			GameNotice.ShowNotice(635,null,null,null);
			Debug.LogError("sendAppleStoreOrder CacheRoleId Not Match:" + cacheRoleId);
			return;
		}
		
		string uuid = Instance.GetDeviceId();
		string currency = "USD";
		int gameServerId = Instance.currentServer.serverid;
		int gameRegionId = Instance.currentServer.areaId;
		StringBuilder originStr = new StringBuilder();
		originStr.Append("amount=").Append(costMoney)
			.Append("&appid=").Append(appid)
				.Append("&gameRegionId=").Append(gameRegionId)
				.Append("&gameServerId=").Append(gameServerId)
				.Append("&gameUserId=").Append(MyTeamInfo.Instance.id)
				.Append("&iapMsg=").Append(receipt)
				.Append("&productId=").Append(productId)
				.Append("&profileId=").Append(accountId)
				.Append("&key=").Append(clientKey);
		string sign = Algorithm.GetMD5_32(originStr.ToString());
		Debug.Log("Sign:"+sign);
		receipt = WWW.EscapeURL(receipt,System.Text.Encoding.UTF8);
		StringBuilder path = new StringBuilder();
		path.Append("/iap/order?")
			.Append("currency=").Append(currency)
				.Append("&amount=").Append(costMoney)
				.Append("&appid=").Append(appid)
				.Append("&gameRegionId=").Append(gameRegionId)
				.Append("&gameServerId=").Append(gameServerId)
				.Append("&gameUserId=").Append(MyTeamInfo.Instance.id)
				.Append("&iapMsg=").Append(receipt)
				.Append("&productId=").Append(productId)
				.Append("&profileId=").Append(accountId)
				.Append("&sign=").Append(sign);
		StartCoroutine(wwwLoad(path.ToString(), delegate(object jsonData){
			if(null != jsonData)
			{
				try
				{
					Hashtable hashtable = (Hashtable)jsonData;
					int result = int.Parse(hashtable["result"].ToString());
					if(result == 0)
					{
						string orderId = (string)hashtable["orderId"].ToString();
						int checkGameRegionId = int.Parse((string)hashtable["gameRegionId"].ToString());
						int checkGameServerId = int.Parse((string)hashtable["gameServerId"].ToString());
						long checkGameRoleId = long.Parse((string)hashtable["gameUserId"].ToString());
						
						if(gameRegionId != checkGameRegionId || gameServerId != checkGameServerId || MyTeamInfo.Instance.id != checkGameRoleId)
						{
							GameNotice.ShowNotice(635,null,null,null);
							return;
						}
						ordercallback(orderId);
					}
					else {
						Debug.LogError("OnTokenCheckRespone Error:"+result);
					}
				}catch(Exception ex)
				{
					Debug.LogError("handle TokenCheckRespone Error:"+ex.Message);
				}
			}
		}));
	}

	/**
	 * 获取已经绑定账号的数量
	 */
	public int getBindCount() {
		// Counts the non-empty bound names, giving 0 to 4; accountInfo must be non-null.
		int bindCount = 0;
		if(!string.IsNullOrEmpty(Instance.accountInfo.bindFBAccount)) {
			bindCount ++;
		}
		if(!string.IsNullOrEmpty(Instance.accountInfo.bindGoogleAccount)) {
			bindCount++;
		}
		if(!string.IsNullOrEmpty(Instance.accountInfo.bindGuestAccount)) {
			bindCount++;
		}
		if(!string.IsNullOrEmpty(Instance.accountInfo.bindGameCenterAccount)) {
			bindCount++;
		}
		return bindCount;
	}

	/**
	 * 获取当前登录账号信息
	 */
	public string getCurrentLoginAccountName()
	{
		// Returns the bound name that matches the platform of the last fresh login, and null for
		// any other platform. lastLoginType must already have been set by a login call.
		string lastLoginType = Instance.getLastLoginType();
		if(lastLoginType.Equals(PlatformType.SDK_FACEBOOK.ToString())) {
			return Instance.accountInfo.bindFBAccount;
		}else if(lastLoginType.Equals(PlatformType.SDK_GOOGLE_PLUS.ToString())) {
			return Instance.accountInfo.bindGoogleAccount;
		}else if(lastLoginType.Equals(PlatformType.SDK_GALVIBEX.ToString())) {
			return Instance.accountInfo.bindGuestAccount;
		}else if(lastLoginType.Equals(PlatformType.SDK_IOSGAMECENTER.ToString())) {
			return Instance.accountInfo.bindGameCenterAccount;
		}
		return null;
	}
	
	/// <summary>
	/// Empty content returns at once without calling _complete. The sig hashes source, target,
	/// channel tag, millisecond timestamp and key concatenated, and only content is URL-escaped. A
	/// configured URL replaces the default endpoint.
	/// </summary>
	public void translate(string sourceLan,string targetLan,string content,System.Action<string,string,string> _complete) {
		if(string.IsNullOrEmpty(content)) {
			return;
		}
		long timeStamp = GameTime.CurrentMilliTime;
		StringBuilder origin = new StringBuilder();
		origin.Append(sourceLan).Append(targetLan).Append("hom").Append(timeStamp).Append("YOUR_TRANSLATE_KEY");
		string sig = Algorithm.GetMD5_32(origin.ToString());
		StringBuilder path = new StringBuilder();
		string url = GameConfigManager.getTranslateUrl();
		path.Append(string.IsNullOrEmpty(url) ? "http://translate.example/translate3.php" : url).Append("?")
			.Append("sc=").Append(WWW.EscapeURL(content,System.Text.Encoding.UTF8))
				.Append("&sf=").Append(sourceLan)
				.Append("&tf=").Append(targetLan)
				.Append("&ch=hom")
				.Append("&t=").Append(timeStamp)
				.Append("&sig=").Append(sig);
		StartCoroutine(wwwLoadTranslate(path.ToString(), _complete));
	}
	
	/// <summary>
	/// Always calls back, with empty strings when the download fails or the JSON lacks a field, so
	/// callers get ("","","") on any failure.
	/// </summary>
	private IEnumerator wwwLoadTranslate(string path, System.Action<string,string,string> callback)
	{
		
		WWW www = new WWW(path);
		Debug.Log ("wwwLoadTranslate StartLoad:"+www.url);
		yield return www;
		
		string originalLang = string.Empty;
		string targetLang = string.Empty;
		string resultContent = string.Empty;
		string translateMsg = string.Empty;

		try {
			if (string.IsNullOrEmpty(www.error))
			{
				resultContent = www.text;
				Debug.Log ("wwwLoadTranslate Get:"+resultContent);
				LitJson.JsonData jsonData = JsonMapper.ToObject(resultContent);
				translateMsg = jsonData["translateMsg"].ToString();
				originalLang = jsonData["originalLang"].ToString();
				targetLang = jsonData["targetLang"].ToString();
			}
		}catch(Exception ex) {
			Debug.LogError("wwwLoadTranslate Parse "+path+" Error: "+ex.StackTrace);
		}
		callback(originalLang,targetLang,translateMsg);
	}

	/// <summary>
	/// Source order: a configured special list, then the backend when online, else serverList.txt
	/// beside the local assets. The random version value makes each URL different, so a cached copy
	/// is not returned. On error it shows a notice and passes null.
	/// </summary>
	private IEnumerator wwwLoadServerList(System.Action<string> callback)
	{
		string pathUrl = string.Empty;
		string uid = Instance.accountInfo == null? "0" : Instance.accountInfo.accountId.ToString();
		if(!string.IsNullOrEmpty(GameConfigManager.getSpecialServerList())) {
			pathUrl = GameConfigManager.getSpecialServerList()+"?version="+UnityEngine.Random.value+"&uid="+uid;
		} else if(authLogin){
			pathUrl = GameConfigManager.getAuthUrl() + "/galvibex/magicServers?uid="+uid;
		} else {
			pathUrl = AssetLoader.Instance.GetPath()+"serverList.txt"+"?version="+UnityEngine.Random.value+"&uid="+uid;
		}
		WWW www = new WWW(pathUrl);
		Debug.Log ("WWW StartLoad:"+www.url);
		yield return www;
		
		if( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.LogError("WWW Download "+pathUrl+" Error: "+www.error);
			GameNotice.ShowNotice(584,null,null,null);
			callback(null);
			yield break;
		}
		
		string resultData = www.text;
		
		Debug.Log ("WWW Download "+pathUrl+": "+resultData);
		
		callback (resultData);

	}
	
	/// <summary>
	/// Prefixes the auth URL, decodes the reply and passes on the decoded object, or null on
	/// download failure. A non-zero result shows notice 100000 plus result (result 3 gives 100003)
	/// but is still passed on. A parse exception is logged, and the callback receives whatever was
	/// decoded.
	/// </summary>
	private IEnumerator wwwLoad(string path, System.Action<object> callback)
	{
		WWW www = new WWW(GameConfigManager.getAuthUrl() + path);
		Debug.Log ("WWW StartLoad:"+www.url);
		yield return www;
		
		if( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.LogError("WWW Download "+path+" Error: "+www.error);
			GameNotice.ShowNotice(584,null,null,null);
			if(null != callback) {
				callback(null);
			}
			yield break;
		}
		
		object jsonData = null;
		
		try
		{
			string resultJson = www.text;
			Debug.Log ("WWW Get:"+path+"::::"+resultJson);
			jsonData = XUPorterJSON.MiniJSON.jsonDecode(resultJson);
			if(jsonData is Hashtable) {
				Hashtable hashtable = (Hashtable)jsonData;
				int result = int.Parse(hashtable["result"].ToString());
				if(result != 0) {
					GameNotice.ShowNotice(100000+result,null,null,null);
				}
			}
		}catch(Exception ex) {
			Debug.LogError("WWW Parse "+path+" Error: "+ex.StackTrace);
		}
		if(null != callback) {
			callback(jsonData);
		}
	}
	/// <summary>
	/// Fire-and-forget: the reply is only logged.
	/// </summary>
	private IEnumerator wwwTrackLoad(string path)
	{
		WWW www = new WWW(GameConfigManager.getAuthUrl() + path);
		Debug.Log ("WWW StartLoad:"+www.url);
		yield return www;
		
		if( !string.IsNullOrEmpty( www.error ) )
		{
			Debug.LogError("WWW Download "+path+" Error: "+www.error);
			yield break;
		}
		
		string resultJson = www.text;
		Debug.Log ("WWW Get:"+path+"::::"+resultJson);
	}
	
	private bool mbGoogleLogin = false;
	/// <summary>
	/// -1 equals Mode_Login, so a default call clears accountInfo and records Google as the login
	/// type; the answer arrives in OnGetLoginJson.
	/// </summary>
	public void doGoogleLogin(int bindFlag = -1)
	{
		this.bindFlag = bindFlag;
		if(bindFlag==-1)
		{
			accountInfo = null;
			lastLoginType = PlatformType.SDK_GOOGLE_PLUS.ToString();
		}
		CallAndroidMethod("doGoogleLogin");
	}
	
	/// <summary>
	/// Clears the auto-login flag so Init does not restart Google login on the next launch.
	/// </summary>
	public void doGoogleLoginOut()
	{
		PlayerPrefs.SetInt("GoogleAutoLogin", 0);
		mbGoogleLogin = false;
		CallAndroidMethod("doGoogleLoginOut");
	}
	
	public bool isGoogleGameLogin()
	{
		return mbGoogleLogin;
	}

	/// <summary>
	/// Only the mode and login type are set here; the Game Center result is not handled in this
	/// class.
	/// </summary>
	public void doIOSGameCenterLogin(int bindFlag = -1)
	{
		this.bindFlag = bindFlag;
		if(bindFlag==-1)
		{
			accountInfo = null;
			lastLoginType = PlatformType.SDK_IOSGAMECENTER.ToString();
		}
		GameCenterManager.GetInstance().Start();
	}

	/// <summary>
	/// Same as doGoogleLogin for Facebook; OnGetLoginJson keeps the token for getFacebookToken.
	/// </summary>
	public void doFBLogin(int bindFlag = -1)
	{
		this.bindFlag = bindFlag;
		if(bindFlag==-1)
		{
			accountInfo = null;
			lastLoginType = PlatformType.SDK_FACEBOOK.ToString();
		}
		CallAndroidMethod("doFBLogin");
	}

	private string mFacebookToken = null;
	public string getFacebookToken()
	{
		return mFacebookToken; 
	}
	
	/// <summary>
	/// Native login reply. An empty reply means failure, and only the listener runs. The JSON needs
	/// platform, accountname, playerid and token. Routing uses bindFlag: bind or unbind goes to
	/// bindAccount and Mode_Login to tokenCheck. Mode_Other stops after recording the Google state,
	/// so no listener is invoked for it.
	/// </summary>
	public void OnGetLoginJson(string jsonString)
	{
		Debuger.Log("OnGetLoginJson:"+jsonString, Debuger.EnableLog);
		if(string.IsNullOrEmpty(jsonString))
		{
			if(null != actionPlatformLogin)
			{
				actionPlatformLogin();
			}
			return;
		}
		Hashtable jsonTable = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(jsonString);
		string platform = (string)jsonTable["platform"];
		string accountname = (string)jsonTable["accountname"];
		string playerid = jsonTable["playerid"].ToString();
		string token = (string)jsonTable["token"];
		if(platform == PlatformType.SDK_GOOGLE_PLUS.ToString())  
		{
			// Auto-login is saved only on the Mode_Other path, which is the mode Init uses; a
			// normal Google login leaves the saved flag as it was.
			if(bindFlag == Mode_Other) {
				PlayerPrefs.SetInt("GoogleAutoLogin", 1);
			}
			mbGoogleLogin = true;
		}else if(platform == PlatformType.SDK_FACEBOOK.ToString()) {
			mFacebookToken = token;
		}
		if (bindFlag == Mode_Bind || bindFlag == Mode_UnBind)
		{
			bindAccount(platform, token, playerid, bindFlag,lastLoginType);
		}
		else if (bindFlag == Mode_Login)
		{
			tokenCheck(platform,token,playerid);
		}
	}

	/// <summary>
	/// Native purchase reply. paying is cleared first, so a failed reply still allows the next
	/// doSdkPay. The order is sent only when account, server and role are ready and the role id
	/// divided by 10000 equals the account id.
	/// </summary>
	public void OnGetPayJson(string jsonString)
	{
		paying = false;
		Debuger.Log("OnGetPayJson:"+jsonString, Debuger.EnableLog);
		if(string.IsNullOrEmpty(jsonString))
		{
			return;
		}

		if (!string.IsNullOrEmpty(jsonString)) {
			Hashtable jsonTable = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(jsonString);
			string receipt = (string)jsonTable["receipt"].ToString();
			string signature = (string)jsonTable["signature"].ToString();
			string product = (string)jsonTable["product"].ToString();
			lastProduct = product;

			if(BuyGoldManager.Instance == null)
				return;
			ProductInfo productInfo = BuyGoldManager.Instance.getProductInfo(product);
			string costMoney = productInfo != null? productInfo.costMoney : "0";
			if(null == Instance.accountInfo || null == Instance.currentServer || MyTeamInfo.Instance.id == 0)
			{
				GameNotice.ShowNotice(635,null,null,null);
				Debug.Log("Purchase Info Not Ready");
				return;
			}
			// Integer division drops the last four digits: role 123450007 gives account 12345.
			int gameAccountId = (int)(MyTeamInfo.Instance.id / 10000);
			if(Instance.accountInfo.accountId != gameAccountId)
			{	
				GameNotice.ShowNotice(635,null,null,null);
				Debug.LogError("Purchase Account Not Match Game Account");
				return;
			}
			string accountId = Instance.accountInfo.accountId.ToString();
			sendGooglePlayOrder(receipt,signature,product,costMoney,accountId,delegate(string orderId) {
				BuyGoldManager.Instance.SendAward(product,orderId);
			});
		}
	}
	
	/// <summary>
	/// Stores the native product-to-price table read by GetProductPrice; an empty reply keeps the
	/// previous table.
	/// </summary>
	public void OnInitPayInfo(string payInfoJson)
	{
		Debuger.Log("OnInitPayInfo:"+payInfoJson, Debuger.EnableLog);
		if (!string.IsNullOrEmpty(payInfoJson)) {
			Hashtable jsonTable = (Hashtable)XUPorterJSON.MiniJSON.jsonDecode(payInfoJson);
			productHashtable = jsonTable;
		}
	}
	
	/// <summary>
	/// "0" sends the share request to the game server and "1" shows a notice; other values are
	/// ignored.
	/// </summary>
	public void OnShareCallback(string result)
	{
		if(result == "0")
		{
			MsgManager.Instance.SendShareReq();
		}
		else if(result == "1")
		{
			GameNotice.ShowNotice(634,null,null,null);
		}
	}

	private Hashtable productHashtable = null;
	private bool paying = false;
	private bool payInfoInited = false;
	
    /// <summary>
    /// Returns the localized price string from the native table, or null before OnInitPayInfo or
    /// for an unknown id.
    /// </summary>
    public string GetProductPrice (string productId)
	{
		if(null != productHashtable && productHashtable.ContainsKey(productId)) {
			return productHashtable[productId].ToString();
		}
		return null;
	}
	
	/// <summary>
	/// Keeps '.' and digits, drops every other character, then parses. "US$4.99" gives "4.99" and
	/// 4.99; "1,299.00" gives 1299. With no digits the parse fails and TryParse leaves 0, not -1.
	/// </summary>
	public float GetPriceNumberByString(string strPrice)
	{
		var sb = new StringBuilder(64);
		for ( int i = 0; i < strPrice.Length; i++)
		{
			string c = strPrice.Substring(i,1);
			if(c == "." || c=="0") {
				sb.Append(c);
			} else {
				int number = -1;
				int.TryParse(c,out number);
				if(number > 0) {
					sb.Append(c);
				}
			}
		}
		float number2 = -1;
		float.TryParse(sb.ToString(), out number2);
		return number2;
	}
	
	/// <summary>
	/// Keeps exactly the characters GetPriceNumberByString drops: "US$4.99" gives "US$", and "4,99
	/// €" gives ", €".
	/// </summary>
	public string GetPriceSymbol(string strPrice)
	{
		var sb = new StringBuilder(64);
		for ( int i = 0; i < strPrice.Length; i++)
		{
			string c = strPrice.Substring(i,1);
			if(c == "." || c=="0") {
				continue;
			} else {
				int number = -1;
				int.TryParse(c,out number);
				if(number > 0) {
					continue;
				}
			}
			sb.Append(c);
		}
		return sb.ToString();
	}
	
	public string GetProductCurrentCode()
	{
		return null;
	}

	

	/// <summary>
	/// Reports the purchase event with the configured cost of lastProduct, if that product is
	/// found, then tells the native side to consume.
	/// </summary>
	public void consumeOrder()
	{
		ProductInfo info = BuyGoldManager.Instance.getProductInfo(lastProduct);
		if(null != info)
		{
			string eventValue = info.costMoney;
			sendEvent(PlatformAPI.Event_PURCHASE,eventValue);
		}
		CallAndroidMethod("consumeOrder");
	}
	
	/// <summary>
	/// Pending notifications by id, filled by InstallNotification and written out by
	/// SaveNotification; ClearNotification does not empty it.
	/// </summary>
	private Dictionary<int,NotificationInfo> notiInfoDict = new Dictionary<int, NotificationInfo>();
	
	private void InstallNotification(int id,string shortTitle,string title,string content,long startTime,int repeatType, int bigPicId)
	{
		NotificationInfo info = null;
		// An id already present keeps its first values, and later data for it is ignored until
		// RemoveNotification.
		if(notiInfoDict.ContainsKey(id))
		{
			return;
		}
		else
		{
			info = new NotificationInfo();
			notiInfoDict.Add(id,info);
		}
		info.id = id;
		info.shortTitle = shortTitle;
		info.title = title;
		info.content = content;
		info.startTime = startTime;
		info.repeatType = repeatType;
		info.bigPicId = bigPicId;
	}
	
	public void RemoveNotification(int id)
	{
		notiInfoDict.Remove(id);
	}
	
	/// <summary>
	/// Each record is id|shortTitle|title|content|startTime|repeatType|bigPicId followed by ';',
	/// for example "7|Hi|Hi|Body|123|2|0;". The texts must not contain '|' or ';' for a record to
	/// split back into these seven fields. An empty dictionary sends nothing.
	/// </summary>
	public void SaveNotification()
	{
		StringBuilder sb = new StringBuilder();
		foreach(NotificationInfo info in notiInfoDict.Values)
		{
			sb.Append(info.id).Append("|");
			sb.Append(info.shortTitle).Append("|");
			sb.Append(info.title).Append("|");
			sb.Append(info.content).Append("|");
			sb.Append(info.startTime).Append("|");
			sb.Append(info.repeatType).Append("|");
			sb.Append(info.bigPicId).Append(";");
		}
		string infoStr = sb.ToString();
		if(string.IsNullOrEmpty(infoStr))
		{
			return;
		}
		CallAndroidMethod("InstallNotification",false,infoStr);
	}
	
	/// <summary>
	/// Allows one purchase at a time: paying stays true until OnGetPayJson. The buying role is
	/// saved so the order step can reject a reply for another role.
	/// </summary>
	public void doSdkPay(string product)
	{
		if(paying)
		{
			Debug.Log("paying ,hold on...");
			return;
		}
		
		paying = true;
		PlayerPrefs.SetString("inapp_buyrole",MyTeamInfo.Instance.id.ToString());
		CallAndroidMethod("doSdkPay", false, product);
	}
	
	public void GotoToGiveScore()
	{
		Application.OpenURL (GameConfigManager.getGradeUrl());
	}
	
	/// <summary>
	/// Runs once per session. It also caches role data for showHelpFAQ, so MyTeamInfo and
	/// currentServer must be ready. Product ids go to the native side comma-joined.
	/// </summary>
	public void InitPayInfo()
	{
		if(payInfoInited)
		{
			return;
		}
		payInfoInited = true;
		cacheHelpShift();
		List<string> productList = BuyGoldManager.Instance.getProductList();
		string tempstr = string.Join(",",productList.ToArray());
		Debug.Log("InitPayInfo:"+tempstr);
		CallAndroidMethod("InitPayInfo",false,tempstr);
	}
	
	public void DownloadApp()
	{
		Application.OpenURL (GameConfigManager.getBinaryUrl());
	}

	/// <summary>
	/// eventValue may be null and is passed through unchanged.
	/// </summary>
	public void sendEvent(string eventName, string eventValue=null)
	{
		CallAndroidMethod ("sendEvent", false, eventName, eventValue);
	}


	

	
	/// <summary>
	/// For RoleLevel, the level is made relative to the previous career's levelReduce and paired
	/// with the current career's qualityCount to choose a level event. Example: level 110,
	/// levelReduce 30 and quality 1 give 80 and send "level80g1". Achievement keys use the raw
	/// level, only the highest threshold reached is sent, and nothing is sent below the lowest
	/// threshold.
	/// </summary>
	public void SubmitAchievements(AchievementType type,int level)
	{
		Debug.Log ("SubmitAchievements:" + type+","+level);
		string key = string.Empty;
		switch(type)
		{
			case AchievementType.RoleLevel:
			{
				int quality = 0;
				int genLevel = level;
				CareerData nextCareerData = LoaderManager.Instance.GetConfigData<CareerData>(MyTeamInfo.Instance.career);
				if(null != nextCareerData)
				{
					// Without a previous career entry, quality stays 0 and genLevel equals level.
					CareerData prevCareerData = LoaderManager.Instance.GetConfigData<CareerData>(nextCareerData.id - 1);
					if(null != prevCareerData)
					{
						quality = nextCareerData.qualityCount;
						genLevel = level - prevCareerData.levelReduce;
					}
				}
				if(quality == 0 && (genLevel == 10 || genLevel == 20 || genLevel == 30 || genLevel == 40 || genLevel == 60 || genLevel==100))
				{
					string eventNameTemp="level"+genLevel;
					sendEvent(PlatformAPI.Event_LEVEL,eventNameTemp);
				}
				else if(quality == 1 && genLevel == 80)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level80g1");
				}
				else if(quality == 2 && genLevel == 100)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level100g2");
				}
				else if(quality == 3 && genLevel == 120)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level120g3");
				}
				else if(quality == 4 && genLevel == 140)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level140g4");
				}
				else if(quality == 5 && genLevel == 160)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level160g5");
				}
				else if(quality == 5 && genLevel == 200)
				{
					sendEvent(PlatformAPI.Event_LEVEL,"level200g5");
				}
				if(level >= 100) {
					key = "ACHIEVEMENT_ID_ROLE_LEVEL_100";
				} else if(level >= 60) {
					key = "ACHIEVEMENT_ID_ROLE_LEVEL_60";
				} else if(level >= 10) {
					key = "ACHIEVEMENT_ID_ROLE_LEVEL_10";
				}
				// The raw level is submitted as the score on every RoleLevel call.
				SubmitScore(level);
			}
				break;
			case AchievementType.ArenaLevel:
				if(level >= 4) {
					key = "ACHIEVEMENT_ID_ARENA_LEVEL_4";
				} else if(level >= 3) {
					key = "ACHIEVEMENT_ID_ARENA_LEVEL_3";
				} else if(level >= 2) {
					key = "ACHIEVEMENT_ID_ARENA_LEVEL_2";
				}
				break;
			case AchievementType.WakuangSkillLevel:
				if(level >= 6) {
					key = "ACHIEVEMENT_ID_MINING_LEVEL_6";
				} else if(level >= 4) {
					key = "ACHIEVEMENT_ID_MINING_LEVEL_4";
				} else if(level >= 2) {
					key = "ACHIEVEMENT_ID_MINING_LEVEL_2";
				}
				break;
			case AchievementType.FaMuSkillLevel:
				if(level >= 6) {
					key = "ACHIEVEMENT_ID_LOGGING_LEVEL_6";
				} else if(level >= 4) {
					key = "ACHIEVEMENT_ID_LOGGING_LEVEL_4";
				} else if(level >= 2) {
					key = "ACHIEVEMENT_ID_LOGGING_LEVEL_2";
				}
				break;
			case AchievementType.ZhizaoSkillLevel:
				if(level >= 6) {
					key = "ACHIEVEMENT_ID_CRAFTING_LEVEL_6";
				} else if(level >= 4) {
					key = "ACHIEVEMENT_ID_CRAFTING_LEVEL_4";
				} else if(level >= 2) {
					key = "ACHIEVEMENT_ID_CRAFTING_LEVEL_2";
				}
				break;
		}
		if(!string.IsNullOrEmpty(key)) {
			Debug.Log ("SubmitAchievements:" + key);
			CallAndroidMethod("SubmitAchievements",false,key);
		}
	}

	public void SubmitScore(int score)
	{
		CallAndroidMethod("SubmitScore",false,score);
	}
	
	public void ShowAchievements()
	{
		CallAndroidMethod("ShowAchievements");
	}
	
	public void ShowLeaderboards()
	{
		CallAndroidMethod("ShowLeaderboards");
	}
	
	public void ShareCurrentScreen(int left, int top, int width, int height)
	{
		Debug.Log ("ShareCurrentScreen:" + left+","+top+","+width+","+height);
		StartCoroutine(ScreenshotEncode(left, top, width, height));
	}
	
	IEnumerator ScreenshotEncode(int left, int top, int width, int height)
	{
                // ReadPixels reads the rendered frame, so it waits until the frame is finished;
                // the rectangle is in screen pixels with Unity's bottom-left origin.
                yield return new WaitForEndOfFrame();
		Texture2D screenTexture = new Texture2D(width, height, TextureFormat.RGB24, false);

		 screenTexture.ReadPixels(new Rect(left, top, width, height), 0, 0);
		 screenTexture.Apply();
		 byte[] bytes = screenTexture.EncodeToJPG();
		Debug.Log ("PicBytesLength:" + bytes.Length);
		string filePath = Application.persistentDataPath+"/screen.png";
		// The encoded bytes go to a fixed path that the native share call receives, and each share
		// overwrites the file.
		System.IO.File.WriteAllBytes(filePath, bytes);
		CallAndroidMethod("ShareCurrentScreen",false,filePath);
	}
	
	
	/// <summary>
	/// Every native call goes through here. Offline it does nothing and returns null. Online it
	/// returns the string result only when hasResult is true, and null for void calls or when the
	/// native object is missing.
	/// </summary>
	private string CallAndroidMethod(string methodName,bool hasResult = false,params object[] args)
	{
		if(authLogin)
		{
			if(hasResult)
			{
				if(null != giraffeSdk)
				{
					return giraffeSdk.Call<string>(methodName, args);
				}
			}
			else {
				if(null != giraffeSdk)
				{
					giraffeSdk.Call(methodName, args);
				}
			}
		}
		return null;
	}
	    
    private AndroidJavaObject mGiraffeSdk;
    /// <summary>
    /// Looked up lazily on the current Unity activity. A failure is logged and leaves the field
    /// null, so the lookup is tried again on the next access.
    /// </summary>
    private AndroidJavaObject giraffeSdk{
    	get {
    		if(null == mGiraffeSdk) {
				try {
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
					mGiraffeSdk = jo.Get<AndroidJavaObject>("giraffeSDK");
				} catch (Exception e) {
					Debug.Log("giraffeSDK not found."+e.ToString());
				}
    		}
    		return mGiraffeSdk;
    	}
    }

	public void GotoFaceBook()
	{
		Debug.Log("GotoFaceBook");
		CallAndroidMethod ("GotoFaceBook");
	}

	
	/// <summary>
	/// Saves role id, VIP level, server and role details so showHelpFAQ can fill them when
	/// MyTeamInfo is gone; currentServer must be non-null.
	/// </summary>
	private void cacheHelpShift() {
		PlayerPrefs.SetString("helpshift_roleId",MyTeamInfo.Instance.id.ToString());
		PlayerPrefs.SetString("helpshift_vip",getVipLv(MyTeamInfo.Instance.recharge_buy_gold).ToString());
		PlayerPrefs.SetString("helpshift_server",Instance.currentServer.serverid.ToString());
		PlayerPrefs.SetString("helpshift_roleName",MyTeamInfo.Instance.name);
		PlayerPrefs.SetString("helpshift_level",MyTeamInfo.Instance.level.ToString());
	}
	/// <summary>
	/// Sends "roleId,vip,server,name,level", plus ",publishId" when publishId is positive, using
	/// live values when present and the cached ones otherwise.
	/// </summary>
	public void showHelpFAQ(int publishId = -1) {
		string roleId = MyTeamInfo.Instance!=null?MyTeamInfo.Instance.id.ToString() : PlayerPrefs.GetString("helpshift_roleId","0");
		string roleVip = MyTeamInfo.Instance!=null?getVipLv(MyTeamInfo.Instance.recharge_buy_gold).ToString():PlayerPrefs.GetString("helpshift_vip","0");
		string serverId = Instance.currentServer!=null?Instance.currentServer.serverid.ToString():PlayerPrefs.GetString("helpshift_server","0");
		string roleName = MyTeamInfo.Instance!=null?MyTeamInfo.Instance.name : PlayerPrefs.GetString("helpshift_roleName",string.Empty);
		string roleLevel = MyTeamInfo.Instance!=null? MyTeamInfo.Instance.level.ToString() : PlayerPrefs.GetString("helpshift_level","0");

		StringBuilder sb = new StringBuilder();
		sb.Append(roleId).Append(",");
		sb.Append(roleVip).Append(",");
		sb.Append(serverId).Append(",");
		sb.Append(roleName).Append(",");
		sb.Append(roleLevel);
		if(publishId > 0) {
			sb.Append(",").Append(publishId.ToString());
		}
		CallAndroidMethod("showHelpFAQ",false, sb.ToString());
	}
	
	/// <summary>
	/// Maps total recharge to a VIP tier by the highest threshold reached: 3000 gives 3, 59 gives
	/// 0, and anything from 1,000,000 up gives 13.
	/// </summary>
	private int getVipLv(long chargeNum) {
		if(chargeNum >= 1000000) { // 1,000,000
            return 13;
		} else if(chargeNum >= 600000) { // 600,000
            return 12;
		} else if(chargeNum >= 400000) { // 400,000
            return 11;
		} else if(chargeNum >= 250000) { // 250,000
            return 10;
		} else if(chargeNum >= 160000) { // 160,000
            return 9;
		} else if(chargeNum >= 100000) { // 100,000
            return 8;
		} else if(chargeNum >= 50000) { // 50,000
            return 7;
		} else if(chargeNum >= 25000) { // 25,000
            return 6;
		} else if(chargeNum >= 12000) { // 12,000
            return 5;
		} else if(chargeNum >= 5000) { // 5,000
            return 4;
		} else if(chargeNum >= 2000) { // 2,000
            return 3;
		} else if(chargeNum >= 750) { // 750
            return 2;
		} else if(chargeNum >= 60) { // 60
            return 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Offline the native call returns null, so this reports false.
	/// </summary>
	public bool CheckAudioRecordPermission()
	{
		string result = CallAndroidMethod("CheckAudioRecordPermission",true);
		return result == "true";
	}
	
	void Update() {
		// 监听返回按键
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// The back key does nothing until the scene is initialized.
			Stage stage = MainGame.Instance.curstage;
			if(!stage.IsSceneInited) { // scene没准备好
				return;
			}
			// In town the key first closes the top window, and the quit prompt appears only when
			// no window was closed. The other listed stages prompt at once, and unlisted stages
			// ignore the key.
			if(stage is TownStage) { // 主界面
				bool ret = UIManager.Instance.CloseTopWindow();
				if(!ret) {
					GameNotice.ShowNotice(581,delegate(object o) {
						Application.Quit();
					},null,null);
				}
			} else if(stage is CombatStage) { // 战斗界面
				GameNotice.ShowNotice(581,delegate(object o) {
					Application.Quit();
				},null,null);
			} else if(stage is LoginStage) { // 登录界面
				GameNotice.ShowNotice(581,delegate(object o) {
					Application.Quit();
				},null,null);
			} else if(stage is CreateRoleStage) { // 创建界面
				GameNotice.ShowNotice(581,delegate(object o) {
					Application.Quit();
				},null,null);
			}
		}
		
		// Any tap restores brightness to -1 and restarts the idle count.
		if(Input.GetMouseButtonDown(0))
		{
			SetBrightness(-1);
			mScreenNoTouchTime = 0;
		}
		
		if(mAutoDrakOpen && SCREENDRAKTIME != -1)
		{
			mScreenNoTouchTime += Time.deltaTime;
			// Example: with SCREENDRAKTIME 30, the first frame after more than 30 s idle dims the
			// screen, and SetBrightness ignores the repeated 0 on later frames.
			if(mScreenNoTouchTime > SCREENDRAKTIME)
			{
				SetBrightness(0);
			}
		}
	}

	/// <summary>
	/// Pausing or resuming undims the screen and resets the idle timer. The frame rate drops to 1
	/// while paused and is set to 35 on resume.
	/// </summary>
	private void OnApplicationPause(bool isPause)
	{
		SetBrightness(-1);
		mScreenNoTouchTime = 0;

		if(isPause) {
			Application.targetFrameRate = 1;
		} else {
			Application.targetFrameRate = 35;
		}
	}
	
	public bool canShowGoogleLogin()
	{
		return true;
	}
	
	public bool canShowGameCenterLogin()
	{
		return false;
	}

	
	public void ShareFBLink (string title,string des) {
		Debug.Log("ShareFBLink");
		CallAndroidMethod ("ShareFBLink",false,title,des);
	}
	
	/// <summary>
	/// Ids are comma-joined, and the data tag "help" marks the request kind.
	/// </summary>
	public void SendGameRequest(string message, List<string> idList)
	{
		string tempstr = string.Join(",", idList.ToArray());
		string data = "help";
		Debug.Log("SendGameRequest:"+tempstr);
		CallAndroidMethod("SendGameRequest",false,message,tempstr,data);
	}
	
	/// <summary>
	/// Same native call as SendGameRequest, with data "invite_" plus the role id.
	/// </summary>
	public void SendInviteRequest(string message, List<string> idList)
	{
		string tempstr = string.Join(",", idList.ToArray());
		string data = "invite_"+MyTeamInfo.Instance.id;
		Debug.Log("SendGameRequest:"+tempstr);
		CallAndroidMethod("SendGameRequest",false,message,tempstr,data);
	}
	
	public void DoFBLike ()
	{
		Debug.Log("DoFBLike");
		GotoFaceBook();
	}
	
	public void QueryFBFriend()
	{
		Debug.Log("QueryFBFriend");
		CallAndroidMethod("QueryFBFriend");
	}
	
	/// <summary>
	/// Comma-separated ids from the native side become a list for ActionFBRequestChange; empty
	/// input notifies nobody.
	/// </summary>
	void OnGetRequestFriend(string friendList)
	{
		Debuger.Log("OnGetRequestFriend:"+friendList, Debuger.EnableLog);
		if(string.IsNullOrEmpty(friendList))
		{
			return;
		}
		
		string[] strs = friendList.Split(new char[]{','});
		List<string> requestFriends = new List<string>(strs);
		
		if(null != ActionFBRequestChange)
		{
			ActionFBRequestChange(requestFriends);
		}
	}
	
	/// <summary>
	/// Replaces fbFriendList contents in place, so listeners holding the list see the new entries.
	/// Every element needs id, receipt, name, picurl and isgame, and only isgame "1" counts as
	/// playing. A missing key throws before listeners run and leaves the list partly refilled.
	/// </summary>
	void OnGetFBFriendJson(string jsonString)
	{
		Debuger.Log("OnGetFriendJson:"+jsonString, Debuger.EnableLog);
		if(string.IsNullOrEmpty(jsonString))
		{
			return;
		}
		
		ArrayList jsonArray = (ArrayList)XUPorterJSON.MiniJSON.jsonDecode(jsonString);
		
		fbFriendList.Clear();
		
		for (int i = 0; i < jsonArray.Count; i++)
		{
			Hashtable userInfo = (Hashtable)jsonArray[i];
			FaceBookFriend fbFriendInfo = new FaceBookFriend(); 
			fbFriendInfo.id = userInfo["id"].ToString();
			fbFriendInfo.receipt = userInfo["receipt"].ToString();
			fbFriendInfo.name = userInfo["name"].ToString();
			fbFriendInfo.picUrl = userInfo["picurl"].ToString();
			string isGame = userInfo["isgame"].ToString(); 
			fbFriendInfo.isGame = isGame =="1"? true : false;
			fbFriendList.Add(fbFriendInfo);
		}
		if(null != ActionFBFriendChange)
		{
			ActionFBFriendChange(fbFriendList);
		}
	}

}
