/// <summary>
/// Pairs a sub-page index with its localized label.
/// </summary>
public class MallSubPageInfo
{
	public int subPageType;

	public string subPageName;

	public MallSubPageInfo(int _subpagetype, string _subpagename)
	{
		this.subPageType = _subpagetype;
		this.subPageName = _subpagename;
	}
}
