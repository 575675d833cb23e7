/// <summary>
/// The type of a novice guide trigger ("type" of an op_game_data guide_trigger), as GuideModel.IsFinishWithPlayerData tells them apart
/// </summary>
public enum GuidType
{
    AddSpeedGuid,
    BarrackGuid,
    WallGuid
}
