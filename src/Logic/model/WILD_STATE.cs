/// <summary>
/// 地块的要塞状态 (MapTileBase.fortress_type)
/// </summary>
public enum WILD_STATE
{
}
