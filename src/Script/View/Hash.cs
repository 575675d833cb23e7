// Lists of widget names for TransContainer.Prepare.
public class Hash
{
    public static string[] Keyes(params string[] keys)
    {
        return keys;
    }
}
