/*
 * Models client version numbers. VersionIdInfo holds a binary id and a resource id, parses them
 * from "binary.res" text, and compares a local version with a remote one in Check. Combine merges
 * the version shipped with the app into the local one and stores the shipped version in the static
 * binaryResId. CacheBinaryVersionId saves that value to PlayerPrefs, so a later Combine can tell
 * whether the shipped version changed. VersionNumInfo carries a download entry's URL, version and
 * size.
 */
using UnityEngine;

public class VersionNumInfo {
	public string shortUrl;
	public int version;
	public float size;
	public bool islocal = false;
	
	/// <summary>
	/// Copies the URL, version and size; islocal is not copied and stays false.
	/// </summary>
	public VersionNumInfo(VersionNumInfo _versionNumInfo)
	{
		shortUrl = _versionNumInfo.shortUrl;
		version = _versionNumInfo.version;
		size = _versionNumInfo.size;
	}

    public VersionNumInfo()
    {
    }
}

public class VersionIdInfo
{
    public static string binaryResId;

    string mDisplayStr;
    int mBinaryId;
    int mResId;

    public int binaryId
    {
        get { return mBinaryId; }
        set
        {
            mBinaryId = value;
            // The display form is "0.binary.res", e.g. 3 and 7 give "0.3.7", or empty while
            // binaryId is negative; both setters rebuild it.
            mDisplayStr = binaryId < 0 ? string.Empty : ("0." + binaryId.ToString() + "." + resId.ToString());
        }
    }

    public int resId
    {
        get { return mResId; }
        set
        {
            mResId = value;
            mDisplayStr = binaryId < 0 ? string.Empty : ("0." + binaryId.ToString() + "." + resId.ToString());
        }
    }

    public VersionIdInfo() { }

    public VersionIdInfo(int binaryId, int resId)
    {
        this.binaryId = binaryId;
        this.resId = resId;
    }

    public void Parse(string versionStr)
    {
        if (!string.IsNullOrEmpty(versionStr))
        {
            try
            {
                // E.g. "3.7" gives binaryId 3 and resId 7; bad input is logged and can leave
                // binaryId updated while resId is unchanged.
                var tokens = versionStr.Split('.');
                binaryId = int.Parse(tokens[0]);
                resId = int.Parse(tokens[1]);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("VesionIdInfo Parse Error:" + ex.ToString());
            }
        }
    }

    public VersionResult Check(VersionIdInfo versionId)
    {
        Debug.Log("CheckVersion:" + this.ToString() + " vs " + versionId.ToString());

        // A negative remote id returns Error before any comparison, and a binary mismatch is
        // reported ahead of a resource mismatch.
        if (versionId.binaryId < 0 || versionId.resId < 0)
        {
            return VersionResult.Error;
        }

        if (this.binaryId != versionId.binaryId)
        {
            return VersionResult.BinaryUpdate;
        }

        if (this.resId != versionId.resId)
        {
            return VersionResult.ResUpdate;
        }

        return VersionResult.NoUpdate;
    }

    public void Combine(VersionIdInfo binaryVersionId)
    {
        VersionIdInfo.binaryResId = binaryVersionId.ToString();
        Debug.Log("CombineVersion:" + this.ToString() + " vs " + binaryVersionId.ToString());
        if (this.binaryId < 0)      // 本地资源无
        {
            this.binaryId = binaryVersionId.binaryId;
            this.resId = binaryVersionId.resId;
        }
        else
        {
            if (this.binaryId == binaryVersionId.binaryId)
            { // 当和大版本号相同时
                if (binaryVersionId.resId < 0)       // 从内置目录读取没有
                {
                    // The negative built-in resId is taken only when the cached shipped version
                    // differs from the current one.
                    string cacheResId = PlayerPrefs.HasKey("cacheBinaryResId") ? PlayerPrefs.GetString("cacheBinaryResId") : string.Empty;
                    if (cacheResId != VersionIdInfo.binaryResId)
                    {
                        this.resId = binaryVersionId.resId;     // 用内置目录的版本号
                    }
                }
                else
                {
                    // E.g. local 3.5 and built-in 3.8 give 3.8.
                    this.resId = (int)System.Math.Max(this.resId, binaryVersionId.resId);      // 都有信息
                }
            }
            else
            {     // 内置大版本号和本地不同，使用内置大版本号
                this.binaryId = binaryVersionId.binaryId;
                this.resId = binaryVersionId.resId;
            }
        }
    }

    public static void CacheBinaryVersionId()
    {
        PlayerPrefs.SetString("cacheBinaryResId", VersionIdInfo.binaryResId);
    }

    public override string ToString()
    {
        return binaryId + "." + resId;
    }

    public string ToDisplayString()
    {
        return mDisplayStr;
    }
}
