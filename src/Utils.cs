/*
 * Stateless static helpers, most of them extension methods, for Unity scene objects and config
 * strings. The Transform helpers edit one axis at a time, switch objects on and off without
 * failing on null, and reparent with a reset of local values. Other helpers walk whole hierarchies
 * to set layer, renderer visibility, grey state, alpha or tweens. FindChildTrans resolves a path
 * and can step through scroll views by index. The string helpers split on WinUtils separator
 * arrays or on separator chars the caller passes; some skip tokens they cannot parse and others
 * throw on them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DraviLix;
using System.Globalization;

/// <summary>
///  公共工具类
/// </summary>
public static class Utils {
    /// <summary>
    /// Returns false for null or empty text and for text containing any of the six listed
    /// characters; any other non-empty text returns true.
    /// </summary>
    public static bool IsSpecialChat(string _name) {
        if(string.IsNullOrEmpty(_name)) {
            return false;
        }
        if(_name.Contains(',') || _name.Contains('#') || _name.Contains('<') || _name.Contains('>') || 
            _name.Contains('&') || _name.Contains('%')) { 
            return false;
        }
        return true;
    }

    public static string ColorToString(Color _color) {
        // Each channel is clamped to 0..1, scaled by 255 and truncated, then written as two
        // lowercase hex digits; alpha is dropped. For example, r=1, g=0.5, b=0 gives 255, 127
        // (from 127.5) and 0, which is "ff7f00".
        return ((int)(Mathf.Clamp(_color.r, 0f, 1f) * 255f)).ToString("x2") +
                ((int)(Mathf.Clamp(_color.g, 0f, 1f) * 255f)).ToString("x2") +
                ((int)(Mathf.Clamp(_color.b, 0f, 1f) * 255f)).ToString("x2");
    }

    public static T GetUIWidget<T>(Transform _tr, string _path) where T : Component
    {
        // The path is resolved relative to _tr. The result is null both when no child matches and
        // when the child has no T component.
        Transform tr = _tr.Find(_path);
        if (tr != null)
        {
            return tr.GetComponent<T>();
        }
        return null;
    }

    public static T GetOrAddComponent<T>(this GameObject _go) where T : Component
    {
        T t = _go.GetComponent<T>();
        if (t == null)
        {
            t = _go.AddComponent<T>();
        }
        return t;
    }

    /* ------ Position, Rotation and Scale ------- */

    public static void SetPositionX(this Transform _t, float _newX)
    {
        // Transform.position returns a struct copy, so setting one axis means building and
        // assigning a whole new vector; every Set* helper below follows the same pattern.
        _t.position = new Vector3(_newX, _t.position.y, _t.position.z);
    }

    public static void SetPositionY(this Transform _t, float _newY)
    {
        _t.position = new Vector3(_t.position.x, _newY, _t.position.z);
    }

    public static void SetPositionZ(this Transform _t, float _newZ)
    {
        _t.position = new Vector3(_t.position.x, _t.position.y, _newZ);
    }

    public static float GetPositionX(this Transform _t)
    {
        return _t.position.x;
    }

    public static float GetPositionY(this Transform _t)
    {
        return _t.position.y;
    }

    public static float GetPositionZ(this Transform _t)
    {
        return _t.position.z;
    }

    public static void SetLocalPositionX(this Transform _t, float _newX)
    {
        _t.localPosition = new Vector3(_newX, _t.localPosition.y, _t.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform _t, float _newY)
    {
        _t.localPosition = new Vector3(_t.localPosition.x, _newY, _t.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform _t, float _newZ)
    {
        _t.localPosition = new Vector3(_t.localPosition.x, _t.localPosition.y, _newZ);
    }

    public static void SetLocalRotateX(this Transform _t, float _newX)
    {
        // These rotation helpers overwrite one raw quaternion component, not an Euler angle, and
        // the result is assigned without being normalised.
        _t.localRotation = new Quaternion(_newX, _t.localRotation.y, _t.localRotation.z, _t.localRotation.w);
    }

    public static void SetLocalRotateY(this Transform _t, float _newY)
    {
        _t.localRotation = new Quaternion(_t.localRotation.x, _newY, _t.localRotation.z, _t.localRotation.w);
    }

    public static void SetLocalRotateZ(this Transform _t, float _newZ)
    {
        _t.localRotation = new Quaternion(_t.localRotation.x, _t.localRotation.y, _newZ, _t.localRotation.w);
    }

    public static void SetLocalRotateW(this Transform _t, float _newW)
    {
        _t.localRotation = new Quaternion(_t.localRotation.x, _t.localRotation.y, _t.localRotation.z, _newW);
    }

    public static void SetLocalScaleX(this Transform _t, float _newX)
    {
        _t.localScale = new Vector3(_newX, _t.localScale.y, _t.localScale.z);
    }

    public static void SetLocalScaleY(this Transform _t, float _newY)
    {
        _t.localScale = new Vector3(_t.localScale.x, _newY, _t.localScale.z);
    }

    public static void SetLocalScaleZ(this Transform _t, float _newZ)
    {
        _t.localScale = new Vector3(_t.localScale.x, _t.localScale.y, _newZ);
    }

    public static float GetLocalPositionX(this Transform _t)
    {
        return _t.localPosition.x;
    }

    public static float GetLocalPositionY(this Transform _t)
    {
        return _t.localPosition.y;
    }

    public static float GetLocalPositionZ(this Transform _t)
    {
        return _t.localPosition.z;
    }

    public static Vector3 GetOffPosition(this Transform _t, Transform _target)
    {
        // Adds the localPosition of this transform and of each ancestor, stopping before _target.
        // Parent rotation and scale are ignored. If _target is not an ancestor, the walk goes up
        // to the root. Example: own (1,0,0) plus parent (2,0,0), with _target as the grandparent,
        // gives (3,0,0).
        Vector3 pos = _t.localPosition;
        Transform curTr = _t.parent;
        while(curTr != null && curTr != _target)
        {
            pos += curTr.localPosition;
            curTr = curTr.parent;
        }

        return pos;
    }
    /* ------ Position, Rotation and Scale End ------- */

    /* ------ Transform and GameObject ------- */
    public static void SetActive(this Transform _t, bool _active) {
        if(_t != null) {
            _t.gameObject.SetActive(_active);
        }
    }

    public static void SetChildrenActive(this Transform _t, bool _active) {
        if(_t != null) {
            // Only direct children are switched; deeper descendants keep their own activeSelf.
            for(int i = 0; i < _t.childCount; ++i) {
                _t.GetChild(i).gameObject.SetActive(_active);
            }
        }
    }

    public static void SwitchActive(this Transform _t) {
        if(_t != null) {
            // Toggles activeSelf, so an object hidden only by an inactive parent still flips its
            // own flag.
            _t.gameObject.SetActive(!_t.gameObject.activeSelf);
        }
    }

    public static Transform FindChildTrans(this Transform _t, string _path,out bool isScroll) {
        isScroll = false;
        if(_t != null) {
            // Empty segments are dropped, so doubled or trailing separators are ignored. isScroll
            // ends true if any segment was resolved through a scroll view.
            string[] defineName = _path.Split(WinUtils.defineSlashSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            Transform tmpTr = _t;
            for(var i = 0; i < defineName.Length; ++i) {
                var scroll = tmpTr.GetComponent<BetterScrollView>();
                var idNameLength = defineName[i].Length;
                // A segment is treated as a scroll-view index only if the current node has a
                // BetterScrollView and the segment ends in a digit. In that case, the text before
                // the trailing one or two digits is ignored. For example, "item7" gives index 7,
                // "item12" gives 12 and "a123" gives 23.
                if(scroll != null && idNameLength > 0 && char.IsDigit(defineName[i][idNameLength-1])) {
                    // Two-digit indices are read at any level when the segment has at least two
                    // characters.
                    if(idNameLength > 1 && char.IsDigit(defineName[i][idNameLength-2])) {
                        tmpTr = scroll.GetTransByIndex(int.Parse(defineName[i].Substring(idNameLength-2, 2)));
                    } else {
                        tmpTr = scroll.GetTransByIndex(int.Parse(defineName[i][idNameLength-1].ToString()));
                    }
                    isScroll = true;
                }else {
                    tmpTr = tmpTr.Find(defineName[i]);
                }
                // Any segment that does not resolve ends the search with null, so callers cannot
                // tell which level failed.
                if(tmpTr == null) {
                    return null;
                }
            }
            return tmpTr;
        }
        return null;
    }

    public static void SetTransParent(this GameObject _go, Transform _par) {
        if(_go != null) {
            SetTransParent(_go.transform, _par);
        }
    }

    public static void SetTransParent(this Transform _tr, Transform _par) {
        if(_tr != null) {
            // Assigning parent keeps the world pose, so local position, rotation and scale are
            // reset afterwards. This places the child exactly at the parent's origin with unit
            // scale. A null _par moves the object to the scene root and then applies the same
            // reset.
            _tr.parent = _par;
            _tr.localPosition = Vector3.zero;
            _tr.localRotation = Quaternion.identity;
            _tr.localScale = Vector3.one;
        }
    }

    public static void SetTransParent(this GameObject _go, GameObject _pargo) {
        // When the parent GameObject is null, nothing is done at all, unlike the Transform
        // overload, which detaches the object.
        if(_pargo != null) {
            SetTransParent(_go, _pargo.transform);
        }
    }

    public static void SetTransParent(this Transform _tr, GameObject _pargo) {
        if(_pargo != null) {
            SetTransParent(_tr, _pargo.transform);
        }
    }

    /* ------ UI Control methods ------ */
    public static void SetActive(this UIWidget _widget, bool _active) {
        if(_widget != null) {
            _widget.gameObject.SetActive(_active);
        }
    }
    /* ------ UI Control methods End ------ */

    /* ------ Layer Control methods ------ */
    public static void SetLayer(GameObject _obj, int _layer) {
        if(_obj == null) {
            return;
        }

        // The true argument includes inactive descendants, and the result also contains _obj's own
        // transform, so the root changes layer too.
        Transform[] trs = _obj.GetComponentsInChildren<Transform>(true);
        for(int i = 0; i < trs.Length; ++i) {
            trs[i].gameObject.layer = _layer;
        }
    }

    public static void SetRender(GameObject _obj, bool _show) {
        if(_obj == null) {
            return;
        }

        // Only Renderer.enabled changes; the GameObjects stay active, so their scripts keep
        // running.
        Renderer[] render = _obj.GetComponentsInChildren<Renderer>(true);
        for(int i = 0; i < render.Length; ++i) {
            render[i].enabled = _show;
        }
    }

    public static void ClearChildList(this UIGrid _gird) {
        if(_gird!=null) {
            List <Transform> list = _gird.GetChildList();
            foreach (Transform item in list)
            {
                // Destroys the objects in the list returned by GetChildList immediately, so the
                // grid's transforms are gone before this call returns.
                GameObject.DestroyImmediate(item.gameObject);
            }
        }
    }

    public static void DestroyAllChild(Transform _tr) {
        if(_tr == null) {
            return;
        }

        // Iterates from the last child backwards. Outside play mode DestroyImmediate removes each
        // child at once, and counting down keeps the remaining indices valid. In play mode Destroy
        // is deferred to the end of the frame.
        for(int i = _tr.childCount - 1; i >= 0; --i) {
            if(Application.isPlaying) {
                GameObject.Destroy(_tr.GetChild(i).gameObject);
            }
            else {
                GameObject.DestroyImmediate(_tr.GetChild(i).gameObject);
            }
        }
    }
    /* ------ Layer Control methods End ------ */

    public static void SetGrey(this Transform transform, bool _grey) {
        if(transform==null) {
            return;
        }
        // GetComponentsInChildren is called without includeInactive here, so components on
        // inactive objects keep their current grey state.
        UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].SetGrey(_grey);
        }
        UILabel[] labels = transform.GetComponentsInChildren<UILabel>();
        for (int j = 0; j < labels.Length; j++)
        {
            labels[j].SetGrey(_grey);
        }
        UITexture[] textures = transform.GetComponentsInChildren<UITexture>();
        for (int k = 0; k < textures.Length; k++)
        {
            textures[k].SetGrey(_grey);
        }
        UIButton[] buttons = transform.GetComponentsInChildren<UIButton>();
        for (int h = 0; h < buttons.Length; h++)
        {
            buttons[h].SetGrey(_grey);
        }
    }

    public static void SetAlpa(this Transform transform, float _al) {
        if(transform != null) {
            // Like SetGrey, this reaches only active widgets, including one on the root itself.
            UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
            foreach(UIWidget widget in widgets) {
                widget.alpha = _al;
            }
        }
    }

    public static void RePlayForward(this Transform transform)
    {
        // Includes tweeners on inactive objects. Each one is rewound before PlayForward so it
        // restarts from its start value. A null transform throws.
        UITweener[] uitweeners = transform.GetComponentsInChildren<UITweener>(true);
        foreach (UITweener tweener in uitweeners)
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    public static List<int> GetIntListByComma(string _data) {
        int repeattime;
        List<int> list = new List<int>();
        if(!string.IsNullOrEmpty(_data)) {
            string[] _arr = _data.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string item in _arr) {
                // Tokens that TryParse rejects are skipped silently. For example, tokens "1", "x"
                // and "3" give [1, 3].
                if(int.TryParse(item,out repeattime))
                {
                    list.Add(int.Parse(item));
                }
            }
        }
        return list;
    }

    public static List<string> GetStringListByComma(string _data) {
        List<string> list = new List<string>();
        if(!string.IsNullOrEmpty(_data)) {
            // Tokens are kept as they are, with no trimming; only empty ones are removed.
            string[] _arr = _data.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string item in _arr)
            {
                list.Add(item);
            }
        }
        return list;
    }

    public static string ToStr<T>(List<T> _list, char _c = ',')
    {
        // A null or empty list gives an empty string; otherwise items are joined with _c and
        // nothing is added at either end.
        string str = string.Empty;
        if (_list != null)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (i != 0)
                {
                    str += _c;
                }
                str += _list[i].ToString();
            }
        }
        return str;
    }


    public static List<long> GetLongListByComma(string _data)
    {
        List<long> list = new List<long>();
        if (!string.IsNullOrEmpty(_data))
        {
            string[] _arr = _data.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in _arr)
            {
                // Unlike GetIntListByComma, any bad token makes long.Parse throw. It also parses
                // with the current culture.
                list.Add(long.Parse(item));
            }
        }
        return list;
    }

    public static List<float> GeFloatListByComma(string _data)
    {
        List<float> list = new List<float>();
        if (!string.IsNullOrEmpty(_data))
        {
            string[] _arr = _data.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(var item in _arr)
            {
                // InvariantCulture makes "1.5" parse the same way whatever the device locale; a
                // bad token throws.
                list.Add(float.Parse(item, CultureInfo.InvariantCulture));
            }
        }
        return list;
    }

    //by list<int,long..> get string  8,7,63
    public static string GetStringByList<T>(List<T> _list, char _splitchar = ','){
        // The separator is added only once the built string is non-empty. Items whose ToString is
        // empty are therefore dropped without extra separators: ["", "a"] gives "a".
        if (_list == null || _list.Count == 0)
        {
            return string.Empty;
        }
        else {
            string _retstr = string.Empty;
            foreach (var item in _list)
            {
                if (_retstr != string.Empty)
                {
                    _retstr += _splitchar;
                }
                _retstr += item.ToString();
            }
            return _retstr;
        }
    }

    public static Dictionary<string, string> GetStringDic(string _data, char _splitchar1 = ';', char _splitchar2 = ',')
    {//,string 转换为 dic
        Dictionary<string, string> _retDic = new Dictionary<string, string>();
        if(!string.IsNullOrEmpty(_data))
        {
            // "a,1;b,2" gives {a:1, b:2}. Pairs with fewer than two parts are skipped, parts after
            // the second are ignored, and a repeated key keeps its last value.
            string[] strArray = _data.Split(new char[] { _splitchar1}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string one in strArray)
            {
                string[] subArray = one.Split(new char[]{_splitchar2},System.StringSplitOptions.RemoveEmptyEntries);
                if(subArray != null && subArray.Length >= 2)
                {
                    _retDic[subArray[0]] = subArray[1];
                }
            }
        }
        return _retDic;
    }

    public static Dictionary<int,int> GetIntDic(string _data, char _splitchar1 = ';', char _splitchar2=',')
    {//转换int dic
        Dictionary<int, int> _retDic = new Dictionary<int, int>();
        if(!string.IsNullOrEmpty(_data))
        {
            string[] strArray = _data.Split(new char[] { _splitchar1},System.StringSplitOptions.RemoveEmptyEntries);
            foreach(string one in strArray)
            {
                string[] oneArray = one.Split(new char[] { _splitchar2}, System.StringSplitOptions.RemoveEmptyEntries);
                if(oneArray != null && oneArray.Length >=2)
                {
                    // Same format as GetStringDic, but int.Parse throws on any non-numeric key or
                    // value.
                    _retDic[int.Parse(oneArray[0])] = int.Parse(oneArray[1]);
                }
            }
        }
        return _retDic;
    }

    public static Vector3 GetPositonByString(string _str)
    {
        // Parts beyond the third are ignored. Fewer than three parts logs an error and returns
        // Vector3.zero. A null _str throws.
        string[] strArray = _str.Split(WinUtils.defineCommaSplitChar, System.StringSplitOptions.RemoveEmptyEntries);
        if(strArray.Length >= 3)
        {
            return new Vector3(float.Parse(strArray[0], CultureInfo.InvariantCulture), float.Parse(strArray[1], CultureInfo.InvariantCulture), float.Parse(strArray[2], CultureInfo.InvariantCulture));
        }
        else {
            Debuger.LogError("position is error " + _str, 0);
            return Vector3.zero;
        }
    }

    public static void AddItemToList<T>(List<T> _source, List<T> _des)
    {
        foreach (T item in _source)
        {
            _des.Add(item);
        }
    }

    public static Vector3 GetPositionInScreen(Vector3 _pos,float _width, float _height)
    {
        // Both halves use integer division before conversion to float, so a 1081-pixel width gives
        // 540. The origin is the screen centre with y up. The box hangs right and down from _pos,
        // and only its right and bottom edges are pulled back inside. Example: on 1920x1080, _pos
        // (900,-500) with size 200x100 becomes (760,-440).
        float halfwidth = Screen.width / 2;
        float halfheight = - Screen.height / 2;
        Vector3 pos = _pos;
        if(_pos.x + _width > halfwidth)
        {
            pos.x = halfwidth - _width;
        }
        if(_pos.y - _height < halfheight)
        {
            pos.y = halfheight + _height;
        }
        return pos;
    }

    public static Transform FindTrans(Transform _tr, string _name)
    {
        if(_tr != null)
        {
            Transform[] trans = _tr.GetComponentsInChildren<Transform>(true);
            foreach(Transform one in trans)
            {
                if(one.name == _name)
                {
                    return one;
                }
            }
        }
        return null;
    }

    public static float GetPerLocation(float _len, int _idx , int _count)
    {
        if(_count <= 1)
        {
            return 0;
        }
        // Spreads _count points evenly across _len, centred on 0. For example, with _len 10 and
        // _count 3, indices 0, 1 and 2 give -5, 0 and 5.
        float _res = _len/(_count - 1) * _idx - _len/2;
        return _res;
    }

    public static Vector3 GetPositionOnNavMeshPath(NavMeshPath _p, float _dis)
    {
        // Walks corners from the path's end backwards and returns the point _dis back along the
        // path. Example: corners at x=0, 10 and 14 with _dis 6 use 4 on the last segment, then
        // lerp 2/10 of the way from 10 toward 0, giving x=8. If _dis is longer than the path or
        // there are fewer than two corners, the result is Vector3.zero.
        for(int i = _p.corners.Length - 1; i > 0; i--)
        {
            float _len = Vector3.Distance(_p.corners[i], _p.corners[i - 1]);
            if(_len >= _dis)
            {
                return Vector3.Lerp(_p.corners[i], _p.corners[i - 1], _dis/_len);
            }
            _dis -= _len;
        }
        return Vector3.zero;
    }

    public static Vector3 GetPositionOnNavMeshByDistance(Vector3 _pos,float _dis)
    {
        Vector3 _nexpos = _pos;
        // The int overload of Random.Range returns an integer from 0 to 359. Sin and Cos of that
        // value give an offset of exactly _dis in the XZ plane.
        float _rad = UnityEngine.Random.Range(0, 360);
        _nexpos.x += _dis * Mathf.Sin(_rad);
        _nexpos.z += _dis * Mathf.Cos(_rad);
        NavMeshHit _hitPos;
        // Snaps to the navmesh within 10 units using area mask 255, which covers the lower eight
        // areas. If nothing is found, the unmoved input is returned.
        if(NavMesh.SamplePosition(_nexpos, out _hitPos,10f, 255))
        {
            return _hitPos.position;
        }
        return _pos;
    }

    public static Vector3 GetPositionOnNavMesh(Vector3 _pos)
    {
        NavMeshHit _hitPos;
        // Uses the same fallback with a wider 20-unit search radius.
        if(NavMesh.SamplePosition(_pos, out _hitPos, 20f, 255))
        {
            return _hitPos.position;
        }
        return _pos;
    }

    public static string GetNumberStr(int _val)
    {
        // Zero is shown as "+0"; negative numbers keep their own minus sign.
        if(_val >= 0)
        {
            return "+" + _val;
        }
        return _val.ToString();
    }

    public static T GetParentComponent<T>(this Transform _tr) where T :Component
    {
        T _res = null;
        // Checks this transform first, then each ancestor; returns null if nothing up to the root
        // has T.
        while(_tr != null)
        {
            _res = _tr.GetComponent<T>();
            if(_res != null)
            {
                break;
            }
            _tr = _tr.parent;
        }
        return _res;
    }

    public static void AbortThread(this System.Threading.Thread thread) {
        thread.Abort();
    }

    public static bool IsEquipPosition(Vector3 _a, Vector3 _b)
    {
        // Uses the XZ Manhattan distance with y ignored. (0,0,0) and (1,5,0.4) give 1.4, which
        // counts as the same position.
        return Math.Abs(_a.x-_b.x) + Math.Abs(_a.z-_b.z) < 1.5f;
    }

    public static  float GetDistanceXZ(Vector3 _a, Vector3 _b)
    {
        // Returns a Manhattan sum, not a Euclidean length: an offset of (3, 4) gives 7, not 5.
        return Math.Abs(_a.x - _b.x) + Math.Abs(_a.z- _b.z);
    }

    public static string GetUnSpaceString(string _str)
    {
        // Spaces become the ‘ character and GetSpaceString turns them back. Text that already
        // contains ‘ does not round-trip, because those characters come back as spaces.
        return _str.Replace(" ", "‘");
    }

    public static string GetSpaceString(string _str)
    {
        return _str.Replace("‘"," ");
    }

    //设置状态位
    public static void SetBitFlag(ref long flag, int nSet)
    {
        // Sets bit nSet: flag 0 with nSet 3 becomes 8. A long shift uses only the low six bits of
        // the count, so nSet 64 sets bit 0.
        long index = 1;
        flag = flag | (index << nSet);
    }

    //检测状态位
    public static bool HasBitFlag(long flag, int nSet)
    {
        // Tests the same bit that SetBitFlag sets for the same nSet.
        long index = 1;
        return (flag & (index << (int)nSet)) != 0;
    }

}
