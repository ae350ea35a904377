/// <summary>
/// 联网状态类
/// </summary>
public enum WifiState
{
	/// <summary>
	/// Implicit values: Net_Wifi 0, Net_Data 1, Net_None 2.
	/// </summary>
	Net_Wifi,
	Net_Data,
	Net_None
}
