/*
 * An edit-mode singleton component that holds a table of localized text rows keyed by integer id,
 * supplied from outside through LoadExcelRowText. Most static helpers call CreateLanguageEditor
 * first, so they work before any instance exists; GetLanguage and HasExcelData instead answer
 * empty or false without one. AddLanguageText looks for a row with the same Chinese text and
 * otherwise appends a row after the last known one, advancing endExcelText. In play mode Awake
 * destroys the object; in edit mode it subscribes to UILabel creation notices, which OnDestroy
 * removes along with the loaded data.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class LanguageEditor : MonoBehaviour 
{
    //单例
      public static LanguageEditor instance;
    //---------excel data------//
      Dictionary<int, ExcelRowText> excelTexts = new Dictionary<int, ExcelRowText>();
      ExcelRowText endExcelText;
      bool hasExcelData = false;
      //---------excel data------//

      [SerializeField, HideInInspector] private LanguageType mCurLanguageType;

      /// <summary>
      /// Picks which language GetLanguage returns; the backing field is serialized but hidden, so
      /// the choice is saved with the component.
      /// </summary>
      public LanguageType curLanguageType
      {
          get
          {
              return mCurLanguageType;
          }
          set
          {
              mCurLanguageType = value;
          }
      }

      void Awake()
      {
          instance = this;
          // Unity defers Destroy to the end of the frame, so instance briefly points at this
          // object until OnDestroy clears it.
          if (Application.isPlaying)
          {
              Destroy(gameObject);
          }
          else
          {
              UILabel.createLabelNotif += OnCreateLabel;
          }
      }

      static void OnCreateLabel(UILabel label)
      {
      }

      void OnEnable()
      {
          instance = this;
          // Re-enabling keeps excelTexts but reports no data until LoadExcelRowText runs again.
          hasExcelData = false;
      }

      void OnDisable()
      {
          hasExcelData = false;
      }

        void Start() 
        {

        }

        void Update()
        {
        }

        void OnDestroy()
        {
            excelTexts.Clear();
            endExcelText = null;
            hasExcelData = false;
            // Instance is cleared before ResetLabelLanguage so the reset runs with no editor
            // present.
            instance = null;
            UILabel.createLabelNotif -= OnCreateLabel;
            ResetLabelLanguage();
        }

        public static void CreateLanguageEditor()
        {
            // AddComponent runs Awake at once, which assigns instance; in play mode the new object
            // then destroys itself.
            if (LanguageEditor.instance == null)
            {
                 GameObject go = new GameObject();
                 go.name = "LanguageEditor";
                 go.AddComponent<LanguageEditor>();
            }
        }
      public static void LoadExcelRowText(Dictionary<int, ExcelRowText> _excelRowtext,ExcelRowText _endExcelText)
      {
          CreateLanguageEditor();
          // Stores the caller's dictionary itself, so rows added later by AddLanguageText land in
          // that same dictionary.
          instance.excelTexts = _excelRowtext;
          instance.endExcelText = _endExcelText;
          instance.hasExcelData = true;
          ResetLabelLanguage();

      }
      
      public static Dictionary<int, ExcelRowText> GetExcelTexts()
      {
          CreateLanguageEditor();
          return instance.excelTexts;
      }

      /// <summary>
      /// 增加语言项，如果 指定的 文字 已经存在 则返回 对应的结构体
      /// excel 表格 增加对应行数 并且id 加1
      /// </summary>
      public static ExcelRowText AddLanguageText(string _text, out bool isNew)
      {
          CreateLanguageEditor();
          isNew = false;
          ExcelRowText excelText = null; 

          // Reuses an existing row when its Chinese text matches exactly, so the same text never
          // gets two ids.
          if (TryGetLanguageText(_text, out excelText))
          {
              isNew = false;
              return excelText;
          }
          else
          {
              excelText = new ExcelRowText();
              excelText.id = GetOnlyLanguageId();
              excelText.AddText(LanguageType.Chinese,_text);
              instance.excelTexts[excelText.id] = excelText;
              // Needs an end row from LoadExcelRowText; if the last row is 57, the new row gets 58
              // and becomes the end row.
              excelText.row = instance.endExcelText.row + 1;
              instance.endExcelText = excelText;
              isNew = true;
              return excelText;
          }
          

      }

      public static string GetLanguage(int _id)
      {
          // Unlike most helpers this does not create the editor; a missing instance, unknown id or
          // missing language all give an empty string.
          if (instance == null)
          {
              return string.Empty;
          }
          ExcelRowText _rowText = null;
          instance.excelTexts.TryGetValue(_id, out _rowText);
          if (_rowText != null)
          {
              return _rowText.GetLanguageText(instance.curLanguageType);
          }
          return string.Empty; 
      }

      /// <summary>
      /// 找出下一个未使用的 id。
      /// </summary>
      static int GetOnlyLanguageId()
      {
          // Takes the largest id plus one, without filling gaps: ids 1, 2 and 5 give 6, and an
          // empty table gives 1.
          int maxInt = 0;
          foreach (int id in instance.excelTexts.Keys)
          {
              if (id > maxInt)
              {
                  maxInt = id;
              }
          }
          return maxInt + 1;
      }

      public static bool HasExcelData()
      {
          if (instance == null)
          {
              return false;
          }
          return instance.hasExcelData;
      }

      /// <summary>
      /// 重置场景中所有的labe
      /// </summary>
      public static void ResetLabelLanguage()
      {
            // Only in edit mode, hands every UILabel among each panel's widgets to the same
            // handler used for creation notices.
            if (!Application.isPlaying)
            {
                for (int i = 0; i < UIPanel.list.Count; i++)
                {
                    for (int wi = 0; wi < UIPanel.list[i].widgets.Count; wi++)
                    {
                        UILabel _label = UIPanel.list[i].widgets[wi] as UILabel;
                        if (_label != null)
                        {
                            OnCreateLabel(_label);
                        }
                    }
                }
            }
          
    
      }

      public static void SelectOneself()
      {
          CreateLanguageEditor();
      }


      /// <summary>
      /// 查找是否存在 对应的中文。 如果存在则返回 对应Excel pack
      /// </summary>
      static bool TryGetLanguageText(string _text, out ExcelRowText excelText)
      {
          // Linear scan that returns the first match in the dictionary's enumeration order.
          excelText = null;
          foreach (KeyValuePair<int, ExcelRowText> pair in instance.excelTexts)
          {
              if (pair.Value.GetLanguageText(LanguageType.Chinese) == _text)
              {
                  excelText = pair.Value;
                  return true;
              }
          }
          return false;
      }

      /// <summary>
      /// One spreadsheet row: id is the lookup key, row is its position in the sheet.
      /// </summary>
      public class ExcelRowText
      {
          public int id;
          public int row;

          Dictionary<LanguageType, string> data = new Dictionary<LanguageType, string>();

          public void AddText(LanguageType _languagetype,string _text)
          {
              // Setting a language twice overwrites the earlier text.
              data[_languagetype] = _text;
          }

          public string GetLanguageText(LanguageType _languageType)
          {
              if (data.ContainsKey(_languageType))
              {
                  return data[_languageType];
              }
              return string.Empty;
          }

      }
}
