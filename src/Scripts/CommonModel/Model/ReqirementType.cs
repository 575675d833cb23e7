/// <summary>
/// The type of a requirement (element 0 of a requirement in "r0"/"r1"), as DataUtil.ParseRequire tells them apart
/// </summary>
public enum ReqirementType
{
    Item = 0,
    Resource = 3,
    Building = 12,
    Research = 13
}
