/*
 * A list row for a scroll list of applying players. OnInit finds the name, level and vip child
 * widgets, and the bound Data is read as ServerNearPlayerData.
 */
using Message;
using UnityEngine;
using DraviLix;
public class ApplyPlayerDataUI : BetterScrollObject
{
    #region Field    
    private UILabel mLabName;
    private UILabel mLabLevel;
    private UISprite mSprVip;        
    #endregion
    #region Const Method
    public ApplyPlayerDataUI()
	{
	}
    #endregion
    #region Override Method

    protected override void OnInit()
	{
        mLabName = base.transform.Find("name").GetComponent<UILabel>();
        mLabLevel = base.transform.Find("level").GetComponent<UILabel>();
        mSprVip = base.transform.Find("vip").GetComponent<UISprite>();      
	} 
    /// <summary>
    /// Casts the bound Data. When nothing is bound it returns null, and the click handlers check
    /// for that.
    /// </summary>
    private ServerNearPlayerData nowInfo
    {
        get
        {
            if (Data != null)
            {
                return (ServerNearPlayerData)Data;                
            }
            return null;
        }
    }
    protected override void OnChange()
    {
        RefreshUI();
    }
    #endregion
    #region Private Method

    #endregion
    #region Public Method
    public void RefreshUI()
    {
            
    }
    /// <summary>
    /// 點擊同意
    /// </summary>
    public void OnClickAgress()
    {
        ServerNearPlayerData data = nowInfo;
        if (data != null)
        {
        }
    }
    /// <summary>
    /// 点击拒绝
    /// </summary>
    public void OnClickRefuse()
    {
        ServerNearPlayerData data = nowInfo;
        if (data != null)
        {
        }
    }
    #endregion
}
