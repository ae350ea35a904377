/*
 * Serializable PK state with three values numbered 0 to 2.
 */
using System;

namespace DraviLix
{
    [Serializable]
    public enum PkState
    {
        heping=0,
        shalu=1,
        baohu=2,
    }
}
