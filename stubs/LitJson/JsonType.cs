// Stand-in for LitJson's JsonType: the kinds of value a JsonData holds.
namespace LitJson
{
    public enum JsonType
    {
        None,
        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
