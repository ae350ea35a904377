/*
 * Holds one notice's id, text, name, chat info and parameters; its config row is looked up by id
 * on every access.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnnuonceNotice {
    public int id;
    public string info;
    public string name;
    public ChatInfo chatInfo;
    public List<string> paramList;
    public string originParam;
    public float textX;

    public GameNoticeData mGameNoticeData {
        get { 
            return LoaderManager.Instance.GetConfigData<GameNoticeData>(id);
        }
    }
}
