/*
 * Displays one guild event log entry in a scrolling list. OnChange calls RefreshUI, which formats
 * the notice text from the entry's parameter string, shows the event type title and prints the
 * timestamp. Activity events are given special handling so the activity's localized name is shown
 * in place of a raw id.
 */
using UnityEngine;

public class GuildEventItemUI : BetterScrollObject {

	#region SERIALIZE
	public UILabel mLabEventDes;

	public UILabel mLabEventType;

	public UILabel mLabEventTime;

	#endregion

	#region Setup
	protected override void OnInit ()
	{}
	
	public GuildEventItemData eventData
	{
		get
		{
			if (Data != null)
			{
				return Data as GuildEventItemData;
			}
			
			return null;
		}
	}
	
	#endregion
	
	protected override void OnChange ()
	{
		RefreshUI();
	}
	
	public void RefreshUI()
	{
		GuildEventItemData data = eventData;
		if (data != null)
		{
			GameNoticeData notice = LoaderManager.Instance.GetConfigData <GameNoticeData>(data.eventId);

			if( notice != null)
			{
				string[] _params = data.param.Split(',');

				// Example: a param of "activity_a_b_7,120" gives activity config 7 from the fourth
				// underscore part, with "120" as the second format argument.
				string[] str = _params[0].Split ('_');
				if( str[0] == "activity" )
				{
					GuildActivitiesData actData = LoaderManager.Instance.GetConfigData<GuildActivitiesData>( int.Parse( str[3] ) );
					mLabEventDes.text = string.Format( notice.info, LanguageManager.Instance.GetLanguage(actData.nameLid)  , _params[1] );
				}
				else
				{
					// Other events pass all server parameters from the whole param string to the
					// format call.
					mLabEventDes.text = string.Format( notice.info, GameUtils.GetServerParamList(data.param).ToArray() );
				}
			}

			GameNoticeData nData = LoaderManager.Instance.GetConfigData <GameNoticeData>(data.eventId);
			if(nData != null)
			{
				mLabEventType.text = LanguageManager.Instance.GetLanguage(nData.guildTitle);
			}

			// Prints the time as year/month/day, two spaces, then hour:minute:second, with each
			// field after the year padded to two digits.
			mLabEventTime.text = data.dateTime.Year.ToString() + "/" + data.dateTime.Month.ToString("00")
				+ "/" + data.dateTime.Day.ToString("00") + "  " + data.dateTime.Hour.ToString("00")
				+ ":" + data.dateTime.Minute.ToString("00") + ":" + data.dateTime.Second.ToString("00") ;
		}
	}
	
	#region Button Function
	public void OnClickOk()
	{}
	
	public void OnClickCancel()
	{}
	#endregion
}
