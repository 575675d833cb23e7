/// <summary>
/// Data holder for one tip; the constructor sets id, type and weight to -1 and the text fields to
/// empty.
/// </summary>
public class TipDetail
{
    public int tipId;
	public string tipContent;
	public string tipName;
	public int tipType;
	public int tipWeight;
	public string type_icon;
	public int type_bgicon_index;
	public int msg_bgicon_index;
	public TipDetail ()
	{
		tipId = -1;
		tipContent = string.Empty;
		tipName = string.Empty;
		tipType = -1;
		tipWeight = -1;
	}
}
