/*
 * Serializable activity prompt kinds; the one member starts at 1, not 0.
 */
using System;
using UnityEngine;
using System.Security.Cryptography;

namespace DraviLix
{
    /// <summary>
    /// 活动提示类型
    /// </summary>
    [System.Serializable]
    public enum ActivityBreif
    {
        worldbossaward = 1 ,//世界boss领取奖励
    }
}
