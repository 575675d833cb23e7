/*
 * Drives a leaderboard window with two tabbed lists of rank categories (alliance and empire) and a
 * paged detail list of individual ranks. view_init binds the named controls, loads two row
 * prefabs, and sets up three virtualized lists and a tab button group. Each tab handler stores the
 * List<RankBrief> it receives and sizes its list, so SetRankItemValue fills rows on demand.
 * view__d_rank_item switches to the detail window and hands its table to view_get_detail.
 * view_get_detail stores the rows and total_page and picks the player or alliance row filler from
 * rank_class. Typed and requested page numbers are clamped against total_page before view_go_btn
 * broadcasts a page request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankView : WindowBaseView
{
    /// <summary>
    /// Shorthand for uit, the container through which every named control in this class is looked
    /// up.
    /// </summary>
    TransContainer controls { get { return uit; } }
    public override void view_init(Hashtable parameters)
    {
        this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        // This local array shadows the controls property inside view_init, but this.controls still
        // refers to the property.
        string[] controls = new string[]
        {
            "rank_type_window", "alliance_rank_type_list", "alliance_rank_type_item_list", "empire_rank_type_list", "empire_rank_type_item_list", "alliance_tab_btn", "empire_tab_btn", "rank_view_window", "back_btn", "m_last_refresh_time",
            "my_rank_desc", "my_rank_value_label", "my_rank_refresh_time", "my_rank_no", "my_rank_value", "my_note_desc", "my_note_label", "rank_content_list", "rank_content_item_list", "search_btn",
            "first_page_btn", "last_page_btn", "pre_page_btn", "next_page_btn", "go_btn", "page_num_bar", "page_num_label", "clear_btn", "search_input_label", "create_building_title",
            "normal_frame", "close_btn"
        };
        this.controls.Prepare(controls);
        // The cast throws InvalidCastException if a loaded asset exists but is not a GameObject.
        GameObject rankTypeItemPrefab = (GameObject)ResourceManager.Load(this.prefabPath + this.RankTypeItemPath);
        GameObject rankItemPrefab = (GameObject)ResourceManager.Load(this.prefabPath + this.RankItemPath);
        // Both category lists share one prefab and 130-unit rows. The detail list uses its own
        // prefab and 80-unit rows.
        this.alliance_rank_type_list.Init(this.controls["alliance_rank_type_list"].transform, this.controls["alliance_rank_type_item_list"].transform, rankTypeItemPrefab, this.RankTypeItemHeight, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        this.empire_rank_type_list.Init(this.controls["empire_rank_type_list"].transform, this.controls["empire_rank_type_item_list"].transform, rankTypeItemPrefab, this.RankTypeItemHeight, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        this.rank_item_list.Init(this.controls["rank_content_list"].transform, this.controls["rank_content_item_list"].transform, rankItemPrefab, this.RankItemHeight, 0f, 1, InstantianObjList.ScrollDirection.Vertical);
        // Only the category lists get a row filler here. rank_item_list gets its filler in
        // view_get_detail, because the filler depends on rank_class.
        this.alliance_rank_type_list.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetRankItemValue));
        this.empire_rank_type_list.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetRankItemValue));
        this.buttongroup.InitGroup();
        this.buttongroup.AddButtonInGroup(this.controls["alliance_tab_btn"].transform);
        this.buttongroup.AddButtonInGroup(this.controls["empire_tab_btn"].transform);
        // Clamps a typed page number as soon as input in the page bar finishes.
        this.controls["page_num_bar"].inputCallBack = new EventDelegate.Callback(this.InputOverCallBack);
    }

    public override IEnumerator view_open(Hashtable parameters)
    {
        // The root is activated before the tween plays, so the opening animation is visible.
        this.controls[this.m_trans].active = true;
        if (this.m_play_tween != null)
        {
            this.m_play_tween.Play(true);
        }
        // Both sub-windows and the frame stay hidden until a tab handler receives data.
        this.controls["rank_type_window"].active = false;
        this.controls["rank_view_window"].active = false;
        this.controls["normal_frame"].active = false;
        this.controls["normal_frame"]["black_water_rank_root"].active = false;
        // Opens on the empire tab. view_empire_tab_btn fills the view only when its table contains
        // rank_list.
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_empire_tab_btn"), new Hashtable());
        yield return false;
        yield break;
    }

    public override IEnumerator view_close(Hashtable parameters)
    {
        // With a tween, hiding is left to the reverse animation; without one, the root is
        // deactivated immediately.
        if (this.m_play_tween != null)
        {
            this.m_play_tween.Play(false);
        }
        else
        {
            this.controls[this.m_trans].active = false;
        }
        yield return false;
        yield break;
    }

    /// <summary>
    /// Same close behaviour as view_close, reached from the close button.
    /// </summary>
    private IEnumerator view_close_btn(Hashtable parameters)
    {
        if (this.m_play_tween != null)
        {
            this.m_play_tween.Play(false);
        }
        else
        {
            this.controls[this.m_trans].active = false;
        }
        yield return false;
        yield break;
    }

    private IEnumerator view_back_btn(Hashtable parameters)
    {
        // Resets the search and page fields before returning to a category list.
        this.ClearInput();
        this.controls["page_num_label"].text = string.Empty;
        this.controls["page_num_bar"].input.value = string.Empty;
        // The unboxing cast throws if rank_class is missing or not an int. A value of 1 selects
        // the alliance tab; any other value selects the empire tab.
        int rankClass = (int)parameters["rank_class"];
        if (rankClass == 1)
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_alliance_tab_btn"), new Hashtable());
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Rank", "action_empire_tab_btn"), new Hashtable());
        }
        yield return false;
        yield break;
    }

    private IEnumerator view_alliance_tab_btn(Hashtable parameters)
    {
        // Without rank_list, the windows and lists stay as they were.
        if (!parameters.ContainsKey("rank_list"))
        {
            yield break;
        }
        this.controls["rank_type_window"].active = true;
        this.controls["rank_view_window"].active = false;
        this.controls["normal_frame"].active = true;
        this.controls["normal_frame"]["black_water_rank_root"].active = false;
        this.buttongroup.ClickOnObject(this.controls["alliance_tab_btn"].transform, false);
        this.controls["alliance_rank_type_list"].active = true;
        this.controls["empire_rank_type_list"].active = false;
        // Replaces the single brief list that SetRankItemValue reads for both category lists. Only
        // the visible list therefore matches this data.
        this.m_rank_brief_list = (List<RankBrief>)parameters["rank_list"];
        this.controls["create_building_title"].text = DocmData.GetLabel(LabelEnum.Label_Condition);
        // Sizes the list by the brief count, so with 5 briefs SetRankItemValue is asked for
        // indexes into a 5-element list.
        this.alliance_rank_type_list.SetLayerMaxIdx(this.m_rank_brief_list.Count, false, false);
        yield return false;
        yield break;
    }

    private IEnumerator view_empire_tab_btn(Hashtable parameters)
    {
        if (!parameters.ContainsKey("rank_list"))
        {
            yield break;
        }
        this.controls["rank_type_window"].active = true;
        this.controls["rank_view_window"].active = false;
        this.controls["normal_frame"].active = true;
        this.controls["normal_frame"]["black_water_rank_root"].active = false;
        this.controls["alliance_rank_type_list"].active = false;
        this.controls["empire_rank_type_list"].active = true;
        this.buttongroup.ClickOnObject(this.controls["empire_tab_btn"].transform, false);
        this.m_rank_brief_list = (List<RankBrief>)parameters["rank_list"];
        this.controls["create_building_title"].text = DocmData.GetLabel(LabelEnum.Label_Condition);
        this.empire_rank_type_list.SetLayerMaxIdx(this.m_rank_brief_list.Count, false, false);
        yield return false;
        yield break;
    }

    private void SetRankItemValue(Transform item, int layerIdx)
    {
        // layerIdx must be below m_rank_brief_list.Count, otherwise the indexer throws
        // ArgumentOutOfRangeException.
        RankBrief rankBrief = this.m_rank_brief_list[layerIdx];
        // The row's name carries the rank type, encoded by Util.AddParam.
        item.name = Util.AddParam(rankBrief.rank.type) + "rank_item";
        this.controls[item]["item_might_num"].text = rankBrief.rank.score.ToString();
        this.controls[item]["item_rank_type"].text = rankBrief.typeName;
        // A brief with an empty or null player name is shown by its alliance name instead. Either
        // name is limited to 10 characters.
        if (rankBrief.rank.name == string.Empty || rankBrief.rank.name == null)
        {
            this.controls[item]["item_name"].text = UiUtil.ConstrainStringSafe(rankBrief.rank.alliancelName, 10);
        }
        else
        {
            this.controls[item]["item_name"].text = UiUtil.ConstrainStringSafe(rankBrief.rank.name, 10);
        }
    }

    private void ClearInput()
    {
        // Reattaches the page clamp and clears both the search label and the text in the search
        // input bar.
        this.controls["page_num_bar"].inputCallBack = new EventDelegate.Callback(this.InputOverCallBack);
        this.controls["search_input_label"].text = string.Empty;
        this.controls["rank_view_window"]["search_input"]["input"]["search_input_bar"].input.value = string.Empty;
    }

    private void view_get_detail(Hashtable parameters)
    {
        // Returns without changes when rank_detail is absent. The remaining unboxing casts throw
        // if rank_class, page, search_match or total_page is missing.
        if (!parameters.ContainsKey("rank_detail"))
        {
            return;
        }
        int rankClass = (int)parameters["rank_class"];
        int page = (int)parameters["page"];
        string searchMatch = (string)parameters["search_match"];
        this.total_page = (int)parameters["total_page"];
        RankDetail rankDetail = (RankDetail)parameters["rank_detail"];
        // top100s becomes the row source for both detail fillers.
        this.m_rank_list = rankDetail.top100s;
        // The refresh time is written to two controls, once formatted by SecToString and once by
        // GetTimeString.
        this.controls["m_last_refresh_time"].text = Util.SecToString(rankDetail.updateTime);
        this.controls["my_rank_no"].text = rankDetail.myRank.rank.ToString();
        this.controls["my_rank_value"].text = rankDetail.myRank.score.ToString();
        this.controls["my_note_desc"].text = rankDetail.tips;
        this.controls["page_num_label"].text = page.ToString();
        this.controls["search_input_label"].text = searchMatch;
        // Echoes the search text from the table back into the input field, so it matches the
        // returned results.
        this.controls["rank_view_window"]["search_input"]["input"]["search_input_bar"].input.value = searchMatch;
        this.controls["rank_view_window"]["rank_result_view"]["rank_list_view"]["title_bar"]["might_label"].text = rankDetail.type;
        this.controls["rank_view_window"]["my_rank"]["m_last_refresh_time"].text = Util.GetTimeString(rankDetail.updateTime);
        this.controls["create_building_title"].text = rankDetail.type;
        // rank_class 0 uses the player layout; any other value uses the alliance layout. The
        // filler is set before SetLayerMaxIdx so that rows are built with the matching layout.
        if (rankClass == 0)
        {
            this.rank_item_list.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetPlayerSearchItemValue));
            this.rank_item_list.SetLayerMaxIdx(this.m_rank_list.Count, true, false);
        }
        else
        {
            this.rank_item_list.SetDynamic(new InstantianObjList.OnInitializeItem(this.SetAllianceSearchItemValue));
            this.rank_item_list.SetLayerMaxIdx(this.m_rank_list.Count, true, false);
        }
    }

    private void SetAllianceSearchItemValue(Transform item, int layerIdx)
    {
        // One prefab serves both layouts; each filler shows its own sub-root and hides the other.
        this.controls[item]["player_rank"].active = false;
        this.controls[item]["alliance_rank"].active = true;
        Rank rank = this.m_rank_list[layerIdx];
        // The row name encodes the alliance id, while SetPlayerSearchItemValue encodes the player
        // id.
        item.name = Util.AddParam(rank.allianceId) + "alliance";
        this.controls[item]["item_might"].text = rank.score.ToString();
        // Alliance names are limited to 10 characters; the player filler below writes names
        // unshortened.
        this.controls[item]["item_name"].text = UiUtil.ConstrainStringSafe(rank.alliancelName, 10);
        this.controls[item]["item_no"].text = rank.rank.ToString();
    }

    private void SetPlayerSearchItemValue(Transform item, int layerIdx)
    {
        this.controls[item]["alliance_rank"].active = false;
        this.controls[item]["player_rank"].active = true;
        Rank rank = this.m_rank_list[layerIdx];
        item.name = Util.AddParam(rank.id) + "player";
        this.controls[item]["item_alliance"].text = rank.alliancelName;
        this.controls[item]["item_might__1"].text = rank.score.ToString();
        this.controls[item]["item_name__1"].text = rank.name;
        this.controls[item]["item_no__1"].text = rank.rank.ToString();
    }

    private void SetErrorWindow()
    {
        // Broadcasts an error popup with status 0 and the alias-not-exist text.
        string errorDesc = DocmData.GetErrorDesc(ErrorCode.Error_Alias_NotExist);
        int num = 0;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("status", num);
        hashtable.Add("content", errorDesc);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
    }

    private IEnumerator view_search_btn(Hashtable parameters)
    {
        yield return false;
        yield break;
    }

    private IEnumerator view_clear_btn(Hashtable parameters)
    {
        yield return false;
        yield break;
    }

    private void InputOverCallBack()
    {
        int num;
        // Text that fails to parse leaves num at 0, which becomes 1. For example, with total_page
        // 7, "abc" becomes "1" and "12" becomes "7".
        int.TryParse(UIInput.current.value, out num);
        if (num == 0)
        {
            num = 1;
        }
        if (num > this.total_page)
        {
            num = this.total_page;
        }
        // Writes the clamped number back, so the field shows the page that will be used.
        UIInput.current.value = num.ToString();
    }

    private IEnumerator view_go_btn(Hashtable parameters)
    {
        // int.Parse throws FormatException if the label is empty or not numeric.
        int num = int.Parse(this.controls["page_num_label"].text);
        // The upper clamp runs first, so a total_page of 0 still produces page 1. For example,
        // with total_page 7, a label of "9" requests page 7.
        if (num > this.total_page)
        {
            num = this.total_page;
        }
        if (num < 1)
        {
            num = 1;
        }
        Hashtable hashtable = new Hashtable();
        hashtable.Add("page", num);
        // Only the page number is sent; the request carries no rank type or search text.
        MsgManager.Broadcast(MsgHelper.Action("Rank", "action_get_detail"), hashtable);
        yield return false;
        yield break;
    }

    private IEnumerator view__d_rank_item(Hashtable parameters)
    {
        // Without rank_detail, the category window stays visible.
        if (!parameters.ContainsKey("rank_detail"))
        {
            yield break;
        }
        this.controls["rank_type_window"].active = false;
        this.controls["rank_view_window"].active = true;
        // Clears the old search text before the page fields and detail data are written.
        this.ClearInput();
        int page = (int)parameters["page"];
        this.controls["page_num_label"].text = page.ToString();
        this.controls["page_num_bar"].input.value = page.ToString();
        // Search input is filtered character by character through Util.OnValidate.
        this.controls["search_input_bar"].input.onValidate = new UIInput.OnValidate(Util.OnValidate);
        // Reuses the same table, so it must also carry rank_class, search_match and total_page.
        this.view_get_detail(parameters);
        yield return false;
        yield break;
    }

    public RankView()
    {
    }

    /// <summary>
    /// Stays null when the root has no UIPlayTween, in which case open and close toggle the root
    /// directly.
    /// </summary>
    private UIPlayTween m_play_tween;

    /// <summary>
    /// Set only by view_get_detail and 0 before the first detail arrives. Both page clamps depend
    /// on it.
    /// </summary>
    private int total_page;

    private string RankTypeItemPath = "leaderboard_rank_type_item";

    private string RankItemPath = "leaderboard_rank_item";

    /// <summary>
    /// The alliance and empire category lists share m_rank_brief_list and SetRankItemValue.
    /// </summary>
    private InstantianObjList alliance_rank_type_list = new InstantianObjList();

    private InstantianObjList empire_rank_type_list = new InstantianObjList();

    private InstantianObjList rank_item_list = new InstantianObjList();

    private float RankTypeItemHeight = 130f;

    private float RankItemHeight = 80f;

    /// <summary>
    /// Holds the briefs of whichever category tab was opened last.
    /// </summary>
    private List<RankBrief> m_rank_brief_list = new List<RankBrief>();

    /// <summary>
    /// The top100s rows of the last detail; both detail fillers index into it.
    /// </summary>
    private List<Rank> m_rank_list = new List<Rank>();

    /// <summary>
    /// Keeps the alliance and empire tab buttons in one selection group.
    /// </summary>
    private ButtonGroup buttongroup = new ButtonGroup();
}
