/// <summary>
/// Texts of the windows: the keys of op_doc_data's "label" part that the views name
/// </summary>
public class Doc
{
    public enum DLABEL_ID
    {
        HELP_NORMAL_PANEL_TITLE = 11036,
        CHEST_BUY_OWN_NUM = 17016,
        CHEST_BUY_REQUIRE_NUM = 17017
    }
}
