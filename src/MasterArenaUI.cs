/*
 * Shows the town reminder for the arena reward box: RefreshUI asks ArenaManager which box type to
 * show, and type zero turns the per-frame label update off. Update writes a countdown or a
 * language string, and a click shows a notice whose callback opens ArenaWindow.
 */
using System;
using ProtoBuf;
using UnityEngine;

public class MasterArenaUI : MonoBehaviour
{
    public Transform tr;
    public UISprite icon;
    public Transform cdTr;
    public UILabel cdLab;

    private bool flag = false;
    private string[] iconPaths = { "jinbaoxiang1", "yinbaoxiang1", "tongbaoxiang1" };
    private ArenaAwardType mType;
    private int cd;

    void Awake()
    {
    }

    public void RefreshUI()
    {
        if ((int)ArenaManager.Instance.TownShowAward() != 0)
        {
            mType = ArenaManager.Instance.TownShowAward();
            // Box types are 1-based: type 1 reads mListBoxCD[0] and the first name in iconPaths,
            // so both lists must follow the enum order.
            cd = ArenaManager.Instance.mListBoxCD[(int)mType - 1];
            icon.spriteName = iconPaths[(int)mType - 1];
            flag = true;
        }
        else
            flag = false;
    }

    void Update()
    {
        if (!flag)
            return;
        if (cd - GameTime.CurrentTime > 0)
            cdLab.text = GameUtils.FormatSecondToCDTime(cd);
        else
            cdLab.text = LanguageManager.Instance.GetLanguage(4557);
    }

    public void OnClickArenaBoxReminder()
    {
        System.Action<object> BoxDescribe = a =>
        {
            UIManager.Instance.OpenWindow<ArenaWindow>();
        };

        // Notice 558 is shown once the box time has been reached, 559 while it is still ahead.
        if (ArenaManager.Instance.mListBoxCD[(int)mType - 1] - GameTime.CurrentTime <= 0)
            GameNotice.ShowNotice(558, BoxDescribe);
        else
            GameNotice.ShowNotice(559, BoxDescribe);
    }
}
