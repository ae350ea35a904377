/*
 * Sparse map from WinAttributeType to int, where a missing key reads as 0. It supports whole-set
 * copy, add, subtract and scaling, per-key get/set/add/sub, and operators that return new sets
 * without touching their operands. The scaling methods loop over a snapshot copy because they
 * write back into the dictionary. They change only positive entries, leaving zero and negative
 * values as they are.
 */
using System.Collections.Generic;

namespace DraviLix {
    public class WinAttributeSet {
        Dictionary<WinAttributeType, int> mDicWinAttribute = new Dictionary<WinAttributeType, int>();

        public WinAttributeSet() { }

        /// <summary>
        /// Copies every entry of _set. Unlike SetAttributeSet, a null argument makes the foreach
        /// throw NullReferenceException.
        /// </summary>
        public WinAttributeSet(WinAttributeSet _set) {
            foreach (var iter in _set) {
                SetAttributeValue(iter.Key, iter.Value);
            }
        }

        /// <summary>
        /// A public GetEnumerator lets foreach run over the set directly, yielding key/value pairs
        /// from the live dictionary.
        /// </summary>
        public Dictionary<WinAttributeType, int>.Enumerator GetEnumerator() {
            return mDicWinAttribute.GetEnumerator();
        }

        /// <summary>
        /// Clears first, so a null _set leaves this set empty.
        /// </summary>
        public void SetAttributeSet(WinAttributeSet _set) {
            Clear();
            if (_set != null) {
                foreach (var iter in _set) {
                    SetAttributeValue(iter.Key, iter.Value);
                }
            }
        }

        /// <summary>
        /// Null is ignored; keys missing here are added with the incoming value.
        /// </summary>
        public void AddAttributeSet(WinAttributeSet _set) {
            if (_set != null) {
                foreach (var iter in _set) {
                    AddAttributeValue(iter.Key, iter.Value);
                }
            }
        }

        /// <summary>
        /// Keys missing here are stored negated. For example, an empty set minus {atk: 5} gives
        /// {atk: -5}.
        /// </summary>
        public void SubAttributeSet(WinAttributeSet _set) {
            if (_set != null) {
                foreach (var iter in _set) {
                    SubAttributeValue(iter.Key, iter.Value);
                }
            }
        }

        public void Multiply(int _value) {
            var tempDic = new Dictionary<WinAttributeType, int>(mDicWinAttribute);
            foreach (var iter in tempDic) {
                if (iter.Value > 0) SetAttributeValue(iter.Key, iter.Value * _value);
            }
        }

        /// <summary>
        /// Truncating integer division. If any entry is positive, a _value of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public void Divide(int _value) {
            var tempDic = new Dictionary<WinAttributeType, int>(mDicWinAttribute);
            foreach (var iter in tempDic) {
                if (iter.Value > 0) SetAttributeValue(iter.Key, iter.Value / _value);
            }
        }

        /// <summary>
        /// The product is computed in long before dividing. For example, 1500 with _mul 3 and _div
        /// 2 gives 2250.
        /// </summary>
        public void Multiply2(int _mul, int _div) {
            var tempDic = new Dictionary<WinAttributeType, int>(mDicWinAttribute);
            foreach (var iter in tempDic) {
                if (iter.Value > 0) SetAttributeValue(iter.Key, (int)((long)iter.Value * _mul / _div));
            }
        }

        /// <summary>
        /// Scales each positive entry by (_rate + addrate) / _rate when _set holds a positive
        /// addrate for that key. Keys present only in _set are ignored.
        /// </summary>
        public void AddAttributeRate(WinAttributeSet _set, int _rate) {
            var tempDic = new Dictionary<WinAttributeType, int>(mDicWinAttribute);
            foreach (var iter in tempDic) {
                if (iter.Value <= 0) {
                    continue;
                }
                var addrate = _set.GetAttributeValue(iter.Key);
                if (addrate <= 0) {
                    continue;
                }
                // For example, with _rate 10000, a value of 200 and addrate 2500: 200 * 12500 /
                // 10000 = 250.
                SetAttributeValue(iter.Key, (int)(iter.Value * (long)(_rate + addrate) / _rate));
            }
        }

        /// <summary>
        /// 设置属性值并返回属性之前是否存在
        /// </summary>
        public bool SetAttributeValue(WinAttributeType _attr, int _val) {
            int oldValue;
            if (mDicWinAttribute.TryGetValue(_attr, out oldValue)) {
                mDicWinAttribute[_attr] = _val;
            } else {
                oldValue = 0;
                mDicWinAttribute.Add(_attr, _val);
            }
            return !(oldValue == _val);
        }

        /// <summary>
        /// Absent keys and stored zeros read the same.
        /// </summary>
        public int GetAttributeValue(WinAttributeType _attr) {
            int val;
            if (mDicWinAttribute.TryGetValue(_attr, out val)) {
                return val;
            }
            return 0;
        }

        /// <summary>
        /// A zero delta is skipped, so no key is created for it.
        /// </summary>
        public void AddAttributeValue(WinAttributeType _attr, int _addval) {
            if (_addval == 0) {
                return;
            }
            int val;
            if (mDicWinAttribute.TryGetValue(_attr, out val)) {
                mDicWinAttribute[_attr] = val + _addval;
            } else {
                mDicWinAttribute.Add(_attr, _addval);
            }
        }

        public void SubAttributeValue(WinAttributeType _attr, int _subval) {
            if (_subval == 0) {
                return;
            }
            int val;
            if (mDicWinAttribute.TryGetValue(_attr, out val)) {
                mDicWinAttribute[_attr] = val - _subval;
            } else {
                mDicWinAttribute.Add(_attr, -_subval);
            }
        }

        public void Clear() {
            mDicWinAttribute.Clear();
        }

        /// <summary>
        /// Counts stored keys, including any zero values stored through SetAttributeValue.
        /// </summary>
        public int Count() {
            return mDicWinAttribute.Count;
        }

        /// <summary>
        /// Copies _a, so _a must be non-null; a null _b adds nothing.
        /// </summary>
        public static WinAttributeSet operator +(WinAttributeSet _a, WinAttributeSet _b) {
            var a = new WinAttributeSet(_a);
            a.AddAttributeSet(_b);
            return a;
        }

        public static WinAttributeSet operator -(WinAttributeSet _a, WinAttributeSet _b) {
            var a = new WinAttributeSet(_a);
            a.SubAttributeSet(_b);
            return a;
        }

        public static WinAttributeSet operator *(WinAttributeSet _a, int _value) {
            var a = new WinAttributeSet(_a);
            a.Multiply(_value);
            return a;
        }

        public static WinAttributeSet operator /(WinAttributeSet _a, int _value) {
            var a = new WinAttributeSet(_a);
            a.Divide(_value);
            return a;
        }
    }
}
