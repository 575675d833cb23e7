/// <summary>
/// Steps of the novice guide, as GuideModel.GetCurGuidStep counts them
/// </summary>
public enum GUIDE_STEP
{
    STEP_14_NATIONJUDGETECH = 14
}
