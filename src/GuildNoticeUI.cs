/*
 * Holds the sprite on _tr itself, the label from its "name" child, and a separate center
 * transform.
 */
using UnityEngine;

internal class GuildNoticeUI {
    public UISprite flagSpr;
    public UILabel nameLab;
    public Transform centerTr;

	public GuildNoticeUI( Transform _tr, Transform _center )
	{
        flagSpr = _tr.GetComponent <UISprite>();
        nameLab = _tr.Find("name").GetComponent <UILabel>();
        centerTr = _center;
	}
}
