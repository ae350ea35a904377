/*
 * Shows one NPC choice with its level, exp, tip text, a recommended-level flag and a rendered
 * model preview, and on click sends the player toward a map chosen from the entry's level ranges.
 * SetUI has to run before OnClickBtn, which does nothing without data and activity info. Revert
 * releases the render camera and is also called by the owning window.
 */
using UnityEngine;
using DraviLix;
using System.Collections.Generic;
using System;

   public class NpcSelectUI : MonoBehaviour
   {
       public UITexture mTexPreview;
       RenderCamera mRenderCamera;
       public UILabel mLabLevel;
       public UILabel mLabExp;
       public Transform mTrFlag;
       public UILabel mLabDes;
       npcSelectData mData;
       ActivityInfo mActivityInfo;

       void Awake()
       {

       }

       public void SetUI(npcSelectData _data, ActivityInfo _actInfo )
       {
           mData = _data;
           mActivityInfo = _actInfo;
        // A null entry hides this slot and leaves its labels unchanged.
        Utils.SetActive ( transform, !(_data == null ) ) ;
        if (_data == null)
           {
               return;
           }
       
           mLabLevel.text = GameUtils.GetNoCareerShowLevel(_data.showLevel);
           mLabExp.text = _data.showExp.ToString();
           mLabDes.text = _data.showTips > 0 ? LanguageManager.Instance.GetLanguage(_data.showTips) : string.Empty;
        // The flag shows when the team level lies within the recommended min and max, inclusive.
        // For example, level 30 with range 25–35 shows it.
        Utils.SetActive ( mTrFlag, !( MyTeamInfo.Instance.level > _data.recammendMaxLevel || MyTeamInfo.Instance.level < _data.recammendMinLevel ) ) ;
        // Releasing the old camera before creating a new one keeps one camera per slot across
        // repeated SetUI calls.
        Revert();
           NpcInfo info = NpcInfo.NewNPCInfo(_data.npcid);
           if (mRenderCamera == null)
           {
               mRenderCamera = RenderCameraManager.CreateRenderCamera();
           }
           mTexPreview.mainTexture = mRenderCamera.CreateTexture(768, 768, LayerManager.previewLayer, info, RenderTextureType.npc,string.Empty);
       }

       public void Revert()
       {
           if (mRenderCamera != null)
           {
               mTexPreview.mainTexture = null;
               RenderCameraManager.ReleaseRenderCamera(mRenderCamera);
               mRenderCamera = null;
           }
       }

       public void OnClickBtn()
       {
           if (mData == null || mActivityInfo == null)
               return;
           if (GetMapId() == 0)
           {
               return;
           }
           LevelInfo selectlevleInfo = LevelManager.Instance.GetLevelInfo(GetMapId());
           LevelInfo curLevelInfo = MainGame.Instance.GetCurLevelInfo();
           // If the player is already on the chosen map, notice 179 shows and both windows stay
           // open. Otherwise the finder heads to the map's born position, and the finder's
           // callback shows the activity's notice if ShowNoticesId is positive.
           if (curLevelInfo != selectlevleInfo)
           {
               Action<object> callback = delegate(object o)
               {
                   if (mActivityInfo.ShowNoticesId > 0)
                   {
                       GameNotice.ShowNotice(mActivityInfo.ShowNoticesId);
                   }
               };
               FinderInfo info = LevelManager.Instance.GoFinder(selectlevleInfo, selectlevleInfo.bornPos,callback);
               if(info != null)
               {
                   info.finderFrom = FinderInfo.FinderFrom.normal;
               }
           }
           else
           {
               GameNotice.ShowNotice(179);
               return;
           }
           UIManager.Instance.CloseWindow<NpcSelectWindow>();
           UIManager.Instance.CloseWindow<ActivityWindow>();
       }

       /// <summary>
       /// Reads mData.level as groups split by the semicolon split char, each split by the comma
       /// split char into min level, max level and map ID. The first group whose range holds the
       /// team level wins; for example, groups (1,30,101) and (31,60,102) at level 40 give 102.
       /// Groups with fewer than three parts are skipped. With no matching range, a random parsed
       /// ID is returned, or 0 when none parse.
       /// </summary>
       private int GetMapId()
       {
           if (mData == null)
           {
               return 0;
           }
           List<int> _listleveID = new List<int>();
           string[] _listlevel = mData.level.Split(DraviLix.WinUtils.defineSemicolonSplitChar, StringSplitOptions.RemoveEmptyEntries);
           foreach (string level in _listlevel)
           {
               string[] _tem = level.Split(DraviLix.WinUtils.defineCommaSplitChar, StringSplitOptions.RemoveEmptyEntries);
               if (_tem.Length >= 3)
               {
                   _listleveID.Add(int.Parse(_tem[2]));
                   if (MyTeamInfo.Instance.level >= int.Parse(_tem[0]) && MyTeamInfo.Instance.level <= int.Parse(_tem[1]))
                   {
                       return int.Parse(_tem[2]);
                   }
               }
           }
           if (_listleveID.Count == 0)
           {
               return 0;
           }
           int index = UnityEngine.Random.Range(0, _listleveID.Count);
           return _listleveID[index];
       }
   }
