/*
 * Runs a multi-step march setup window. The player chooses a source base, then a hero, then troop
 * counts, and then a final step that depends on the march type: build requirements, a base to move
 * to, resources to carry, or march items. Button handlers check the current step. If a check fails
 * they open an error dialog through MsgManager; otherwise they broadcast the next MarchSelect
 * action, and the view_select_* handlers switch the tab and fill that step's rows from the param
 * table they receive. Picks, the troop and resource count tables and the remembered selected row
 * all persist across steps until the window closes, so going back keeps earlier choices. Troop and
 * resource rows keep a slider and a text input in step, and each accepted change re-sums the
 * totals shown in the footer labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;
/// <summary>
/// The _type field, read from the open params, picks the branch at several steps. Type 0 leads from
/// troops to build requirements, 3 to a base to move to, and 4 to resource selection. Type 6 skips
/// the hero step. Type 1 shows scout counts and hides the transport total. Any other value goes
/// from troops straight to the item step.
/// </summary>
public class MarchSelectView : WindowBaseView {
    /// <summary>
    /// Shorthand for the base class's uit container; indexing it by a name or by a row Transform
    /// reaches the child widgets used throughout.
    /// </summary>
    TransContainer _child { get { return uit; } }
    /// <summary>
    /// Row lists, one per step; each is bound in view_init to its panel, list root, row prefab and
    /// spacing.
    /// </summary>
    private InstantianObjList _base_list = new InstantianObjList ();
    private InstantianObjList _hero_list = new InstantianObjList ();
    private InstantianObjList _troop_list = new InstantianObjList ();
    private InstantianObjList _resource_list = new InstantianObjList ();
    private InstantianObjList _item_list = new InstantianObjList ();
    private InstantianObjList _move_base_list = new InstantianObjList ();
    private InstantianObjList _build_base_item_list = new InstantianObjList ();
    /// <summary>
    /// Every step root is registered here in view_init, and each view_select_* handler passes its
    /// own root to SetTab.
    /// </summary>
    private TabGroup _tabs = new TabGroup ();

    private UIPlayTween _tween;

    /// <summary>
    /// Row transforms filled by GopInstantiate; the troop step and the resource step both write
    /// into this same list, so after the resource step it holds resource rows.
    /// </summary>
    private List<Transform>	_troop_node_list = new List<Transform>();
    
    /// <summary>
    /// Ids of the current picks, compared with each row's BaseId or heroId when rows are drawn; a
    /// base of -1 or a hero of 0 blocks the matching next button.
    /// </summary>
    private int 	_selected_base;
    private int 	_selected_hero;
    /// <summary>
    /// Running totals, not ids: _selected_troop is the sum of the counts in _march_troop_hash, and
    /// _selected_resource is the sum of _march_resource_hash for transport, or the load capacity of
    /// the chosen troops for the other non-scout types (see SetTroopMax).
    /// </summary>
    private int 	_selected_troop;
    private int 	_selected_resource;
    private int 	_selected_move_base;

    /// <summary>
    /// Set by view_select_move_base; false swaps the base list for the level requirement texts.
    /// </summary>
    private bool 	_can_move;

    /// <summary>
    /// Read from param["type"] in view_open and not changed anywhere else.
    /// </summary>
    private int 	_type;

    /// <summary>
    /// Upper bound for the troop total, from param["troop_max_num"]; going above it turns the total
    /// red and blocks the troop next button.
    /// </summary>
    private long	_max_troop_num;
    /// <summary>
    /// Upper bound for the resource total; for type 4 SetTroopMax recomputes it from the troop
    /// picks, and the resource step then overwrites it with load_max_num.
    /// </summary>
    private int 	_max_load_num;
    /// <summary>
    /// The row whose select marker is on, shared by the base, hero and move-base lists; the click
    /// handlers turn its marker off when another row is picked.
    /// </summary>
    private Transform 	_selected_item_node;
    
    private List<TroopBrief> _march_troop_list = new List<TroopBrief>();
    /// <summary>
    /// _march_troop_hash maps troopId to the chosen count and _march_resource_hash maps resourceId
    /// to the chosen amount, both as boxed ints; they are seeded with zeros when empty and cleared
    /// on close.
    /// </summary>
    private Hashtable 	_march_troop_hash = new Hashtable();
    private Hashtable 	_march_resource_hash = new Hashtable();
    private List<Resource> _transportable_resource_list = new List<Resource>();
	/// <summary>
	/// Data source for the item step rows, read by index in SetItemInfo.
	/// </summary>
	private List<Item> _march_item_list = new List<Item>();
    /// <summary>
    /// Requirement rows for the build step and their gem prices; SetBuildBaseItemInfo reads
    /// _build_prices at the same index as Requirements, so the two lists must line up.
    /// </summary>
    private CheckRequirement _check_requirement = new CheckRequirement();
    private List<int> _build_prices = new List<int>();


    public MarchSelectView () {
    }
    
    /// <summary>
    /// Caches the named widgets, loads each row prefab from prefabPath and binds the row lists,
    /// then registers the tab roots. It must run before any view_select_* handler, since those rely
    /// on the lists and tabs set up here.
    /// </summary>
    public override void view_init (Hashtable param) 
	{
		base.view_init (param);

		_child.Prepare (new string[] {
			"march_select_base_root",
			"march_select_resource_root",
			"march_select_troop_root",
			"march_select_item_root",
			"march_select_move_base_root",
			"march_select_build_base_item_root",
			"march_time_total_root",
			"march_trans_total_root",
			"march_troops_total_root",

			"select_base_panel",
			"select_hero_panel",
			"select_resource_panel",
			"select_move_base_panel",
			"select_troop_panel",
			"select_item_panel",
			"select_build_base_item_panel",
			"assign_hero_title",
			"march_time_spend_total",
			"march_trans_total",
			"march_troops_total"
		});

		_tween       = m_trans.GetComponent<UIPlayTween> ();

		// Base and move-base rows are 130 units apart; the spacing drops to 120 for the hero list
		// and every list after it.
		int spacing = 130;
		string item_name;
		GameObject item;
		item_name = "select_base_list_item";
		item = (GameObject)ResourceManager.Load (prefabPath + item_name);
		_base_list.Init (_child ["select_base_panel"].transform,
		                 _child ["select_base_panel"] ["select_base_list"].transform,
		                 item, 
		                 spacing, 0);

		item_name = "select_move_base_list_item";
		item = (GameObject)ResourceManager.Load (prefabPath + item_name);
		_move_base_list.Init (_child ["select_move_base_panel"].transform,
		                      _child ["select_move_base_panel"] ["select_move_base_list"].transform,
		                      item, 
		                      spacing, 0);

		spacing = 120;
		item_name = "select_hero_list_item";
		item = (GameObject)ResourceManager.Load (prefabPath + item_name);
		_hero_list.Init (_child ["select_hero_panel"].transform, 
						 _child ["select_hero_panel"]["select_hero_list"].transform, 
		                 item, 
		                 spacing, 0);

		item_name = "select_troop_list_item";
		item = (GameObject)ResourceManager.Load (prefabPath + item_name);
		_troop_list.Init (_child ["select_troop_panel"].transform, 
		                  _child ["select_troop_panel"]["select_troop_list"].transform, 
		                  item, 
		                  spacing, 0);

		// The resource list is bound with the troop row prefab loaded just above, so resource rows
		// carry the same slider, input and max widgets that SetResourceInfo and the resource
		// callbacks use.
		_resource_list.Init (_child ["select_resource_panel"].transform, 
		                     _child ["select_resource_panel"]["select_resource_list"].transform, 
		                     item, 
		                     spacing, 0);


		item_name = "select_item_list_item";
		item = (GameObject)ResourceManager.Load (prefabPath + item_name);
		_item_list.Init (_child ["select_item_panel"].transform,
						_child ["select_item_panel"]["select_item_list"].transform, 
		                item, 
		                spacing, 0);
        // The item list fills rows on demand: SetItemInfo gets each row and its index, and
        // view_select_item only sets the row count.
        _item_list.SetDynamic(SetItemInfo);

        item_name = "select_build_base_item_list_item";
        item = (GameObject)ResourceManager.Load(prefabPath + item_name);
        _build_base_item_list.Init(_child["select_build_base_item_panel"].transform,  
                        _child["select_build_base_item_panel"]["select_build_base_item_list"].transform,
                        item,
                        spacing, 0);
        // The build requirement list works the same way, through SetBuildBaseItemInfo and the row
        // count set in view_select_build_base_item.
        _build_base_item_list.SetDynamic(SetBuildBaseItemInfo);

        _tabs.AddTab (_child ["march_select_base_root"].transform);
        _tabs.AddTab (_child ["march_select_hero_root"].transform);
        _tabs.AddTab (_child ["march_select_resource_root"].transform);
        _tabs.AddTab (_child ["march_select_troop_root"].transform);
        _tabs.AddTab (_child ["march_select_item_root"].transform);
        _tabs.AddTab (_child ["march_select_move_base_root"].transform);
        _tabs.AddTab (_child ["march_select_build_base_item_root"].transform);
    }
    
    /// <summary>
    /// Shows the window, reads the march type, resets the troop total, resource total and load cap,
    /// then requests the base step. The base and hero ids are not reset here because
    /// view_select_base and view_select_hero set them from their params.
    /// </summary>
    public override IEnumerator view_open (Hashtable param)
	{
		_child [m_trans].active = true;

		if (_tween != null)
			_tween.Play (true);
		
		_type 		 = (int)param ["type"];
		// Only for the vanguard type (6) is the remembered selected row dropped on open.
		if (_type == 6)
			_selected_item_node = null;

        _selected_troop = 0;
        _selected_resource = 0;
		_max_load_num 	 = 0;

		MsgManager.Broadcast (MsgHelper.Action ("MarchSelect", "action_select_base"), null);



		yield break;
	}

    /// <summary>
    /// Reverses the tween, lets the base class clear its params and empties both count tables, so
    /// the next visit seeds them afresh in view_select_troop and view_select_resource.
    /// </summary>
    public override IEnumerator view_close (Hashtable param)
	{
		if (_tween != null)
			_tween.Play (false);
		
		ClearParam ();
        _march_troop_hash.Clear();
        _march_resource_hash.Clear();

		yield break;
	}

    /// <summary>
    /// 关闭按钮回调
    /// </summary>
    /// <param name="param">Parameter.</param>
    private void view_close_btn (Hashtable param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("MarchSelect", "action_close"), null);
	}
    
    /// <summary>
    /// 基地选择回调
    /// </summary>
    /// <param name="param">Parameter.</param>
    private void view_base_next_btn (Hashtable param)
	{
		if (_selected_base == -1) {
			Hashtable hash = new Hashtable();
			
			hash.Add ("content", DocmData.GetErrorDesc (10097));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
            return;
		}

        Hashtable next_param = new Hashtable();
        if (_type == 6)
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), next_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_hero"), next_param);
        }
	}

	private void view_hero_next_btn (Hashtable param)
	{
		// A hero id of 0 counts as no hero and stops at error 10013.
		if (_selected_hero == 0) {
			Hashtable hash = new Hashtable ();

			hash.Add ("content", DocmData.GetErrorDesc (10013));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);

			return;
		}

        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), null);
    }

    /// <summary>
    /// Back buttons send re_pos = false; the receiving view_select_* handler forwards it to its row
    /// list in place of its default of true.
    /// </summary>
    private void view_hero_back_btn(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_base"), hash);
    }

    /// <summary>
    /// Checks run in order. A zero total stops at error 10009. A total above _max_troop_num stops
    /// at 10107 or 10016, depending on whether the highest level of building type 9 equals basic
    /// factor 20. Example: picks of 300 and 250 give 550, and with a max of 500 the step is
    /// blocked.
    /// </summary>
    private void view_troop_next_btn(Hashtable param)
	{
        Hashtable hash = new Hashtable ();
		if (_selected_troop == 0) {

			hash.Add ("content", DocmData.GetErrorDesc (10009));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);

			return;
		}

		if (_selected_troop > _max_troop_num) {
			if (BuildingModel.GetMaxLevelInAll (9) == GameData.GetBasicFactor (20)) {
				hash.Add ("content", DocmData.GetErrorDesc (10107));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			} else {
				hash.Add ("content", DocmData.GetErrorDesc (10016));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			}
			
			return;
		}

        // The table itself goes into the param, not a copy, so later changes to the picks show
        // through it.
        hash.Add("troop_hash", _march_troop_hash);
        // Type 0 goes to build requirements, 3 to the move-base list, 4 to resources, and every
        // other type to the item step.
        switch (_type)
		{
		case 0: //建造
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_build_base_item"), hash);
            break;
		case 3: //迁移
            MsgManager.Broadcast (MsgHelper.Action ("MarchSelect", "action_select_move_base"), hash);
			break;
		case 4: //运输
            MsgManager.Broadcast (MsgHelper.Action ("MarchSelect", "action_select_resource"), hash);
			break;

		default:
			MsgManager.Broadcast (MsgHelper.Action ("MarchSelect", "action_select_item"), hash);
			break;
		}
	}

	/// <summary>
	/// Mirrors view_base_next_btn: type 6 skipped the hero step, so going back leads to the base
	/// list.
	/// </summary>
	private void view_troop_back_btn (Hashtable param)
	{
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        if (_type == 6)
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_base"), hash);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_hero"), hash);
        }
	}

	/// <summary>
	/// Reads march_available from the button param. Checks run as: nothing picked (10031), total
	/// above _max_load_num (10005), then availability code 2 with the same building-level switch as
	/// the troop step. Example: with a load cap of 1000, amounts of 600 and 500 sum to 1100 and
	/// stop at 10005.
	/// </summary>
	private void view_resource_next_btn (Hashtable param)
	{
		int available = (int)param ["march_available"];
		Hashtable hash = new Hashtable ();
		
		if (_selected_resource == 0) {
			hash.Add ("content", DocmData.GetErrorDesc (10031));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);

            return;
		}

		if (_selected_resource > _max_load_num) {
			hash.Add ("content", DocmData.GetErrorDesc (10005));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);

            return;
		}

		if (available == 2) {
			if (BuildingModel.GetMaxLevelInAll (9) == GameData.GetBasicFactor (20)) {
				hash.Add ("content", DocmData.GetErrorDesc (10108));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			} else {
				hash.Add ("content", DocmData.GetErrorDesc (10004));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			}

			return;
		}

		// On success the live resource table is sent with the transport action.
		hash.Add ("resource_hash", _march_resource_hash);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_transport"), hash);
    }

    private void view_resource_back_btn(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), hash);
    }

    /// <summary>
    /// The move-base step does no checks of its own and always proceeds to items.
    /// </summary>
    private void view_move_base_next_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_item"), null);
    }

    private void view_move_base_back_btn(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), hash);
    }

    /// <summary>
    /// Acts on the availability code from the param; codes with no case in the switch do nothing.
    /// </summary>
    private void view_item_next_btn (Hashtable param)
	{
		int available = (int)param ["march_available"];
		Hashtable hash = new Hashtable ();

		switch(available)
		{
		case 6: //盟友城市不存在
			hash.Add ("content", DocmData.GetErrorDesc (20016));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			break;

		case 2: //矿点已满
			if (BuildingModel.GetMaxLevelInAll (9) == GameData.GetBasicFactor (20)) {
				hash.Add ("content", DocmData.GetErrorDesc (10108));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			} else {
				hash.Add ("content", DocmData.GetErrorDesc (10004));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			}
			break;

		case 1: //矿点没有占领
			// For every type but 6 the player must confirm through a dialog whose confirm action
			// is the march itself; type 6 marches without asking.
			if(_type != 6)  //非先锋行军
			{
				hash.Add ("content", DocmData.GetErrorDesc (20025));
				hash.Add ("status", 1);
				hash.Add ("confirm", MsgHelper.Action ("MarchSelect", "action_march"));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), hash);
			}
			else
			{
				MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_march"), null);
			}
			break;

		case 0: //可以行军
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_march"), null);
            break;
		}
	}
    
    /// <summary>
    /// Back from items returns to the move-base list for type 3, which reached items through it,
    /// and to troops otherwise.
    /// </summary>
    private void view_item_back_btn(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);

        if (_type == 3)
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_move_base"), hash);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), hash);
        }
    }

    /// <summary>
    /// Same dispatch as the item step, but adds the build-only codes 3, 4 and 5 and ends in
    /// action_build; code 1 asks for confirmation with action_build as the confirm action.
    /// </summary>
    private void view_build_btn(Hashtable param)
    {
        int available = (int)param["march_available"];
        Hashtable hash = new Hashtable();
        switch (available)
        {
            case 6: //盟友城市不存在

                hash.Add("content", DocmData.GetErrorDesc(20016));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                break;

            case 5: //需要取得联盟同意
                hash.Add("content", DocmData.GetErrorDesc(10098));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                break;

            case 4: //科技影响
                hash.Add("content", DocmData.GetErrorDesc(10099));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                break;

            case 1: //矿点没有占领
                hash.Add("content", DocmData.GetErrorDesc(20025));
                hash.Add("status", 1);
                hash.Add("confirm", MsgHelper.Action("MarchSelect", "action_build"));
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                break;

            case 3: //建造数量达到上限
                // Code 3 picks between two messages according to MarchModel.BaseReachedTheMax.
                if (MarchModel.BaseReachedTheMax())
                {
                    hash.Add("content", DocmData.GetErrorDesc(10101));
                }
                else
                {
                    hash.Add("content", DocmData.GetErrorDesc(10100));
                }
                MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                break;

            case 2: //矿点已满
                if (BuildingModel.GetMaxLevelInAll(9) == GameData.GetBasicFactor(20))
                {
                    hash.Add("content", DocmData.GetErrorDesc(10108));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                }
                else
                {
                    hash.Add("content", DocmData.GetErrorDesc(10004));
                    MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
                }
                break;

            case 0: //可以行军
                MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_build"), null);
                break;
        }
    }

    private void view_build_base_back_btn(Hashtable param)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", false);

        MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_select_troop"), hash);
    }

    /// <summary>
    /// Expects the param keys selected_base and list, and optionally re_pos, which defaults to
    /// true. An empty list shows the no-base tip, hides the panel and returns before any rows are
    /// touched. The build tip is turned off for every type except 0, which leaves it as it was.
    /// </summary>
    private void view_select_base (Hashtable param)
	{
		_tabs.SetTab (_child ["march_select_base_root"].transform);
		_child ["assign_hero_title"].text = DocmData.GetLabel (14004);

		_child ["march_time_total_root"].active  = false;
		_child ["march_trans_total_root"].active = false;
		_child ["march_troops_total_root"].active = false;
        _child["no_base_tips_desc"].active = false;

        if (_type != 0)
        {
            _child["build_base_tips_desc"].active = false;
        }


        bool re_pos = true;
        if (param.ContainsKey ("re_pos"))
        {
            re_pos = (bool)param["re_pos"];
        }

        _selected_base = (int)param ["selected_base"];

        List<MarchBaseBrief> list = (List<MarchBaseBrief>)param ["list"];
        if (list.Count == 0)
        {
            _child["no_base_tips_desc"].active = true;
            _child["select_base_panel"].active = false;

            return;
        }
        _child["select_base_panel"].active = true;

        List<Transform> item_node_list = new List<Transform>();

        // item_node_list[i] is paired with list[i] below, so GopInstantiate must hand back at
        // least list.Count rows.
        _base_list.GopInstantiate (list.Count, ref item_node_list, re_pos);
        _base_list.PreviewIndex (_selected_base);
        for (int i = 0; i < list.Count; i++) 
		{
			SetBaseInfo (item_node_list[i], list[i]);
		}
	}

	/// <summary>
	/// Expects selected_hero and list, plus optional re_pos; an empty list shows the no-hero tip
	/// instead of rows. Unlike the base step, it does not call PreviewIndex.
	/// </summary>
	private void view_select_hero (Hashtable param)
	{
		_tabs.SetTab (_child ["march_select_hero_root"].transform);
		_child ["assign_hero_title"].text = DocmData.GetLabel (14028);

		_child ["march_time_total_root"].active  = false;
		_child ["march_trans_total_root"].active = false;
		_child ["march_troops_total_root"].active = false;
        

        bool re_pos = true;
        if (param.ContainsKey ("re_pos"))
        {
            re_pos = (bool)param["re_pos"];
        }

        _selected_hero = (int)param["selected_hero"];
        List<HeroDetail> list = (List<HeroDetail>)param ["list"];
        if (list.Count == 0) {
			_child ["no_hero_tips_desc"].active = true;
			_child ["select_hero_panel"].active = false;

			return;
		}

		_child ["no_hero_tips_desc"].active = false;
		_child ["select_hero_panel"].active = true;

		
		List<Transform> item_node_list = new List<Transform>();
		_hero_list.GopInstantiate (list.Count, ref item_node_list, re_pos);
		for (int i = 0; i < list.Count; i++) 
		{
			SetHeroInfo (item_node_list[i], list[i]);
		}
	}

	/// <summary>
	/// Renders troop rows and the footer totals. With an empty list it hides every footer, the
	/// panel and the next button, and picks the empty message by type (14018 for type 1, 14012
	/// otherwise). The clear_hash flag wipes earlier picks and totals; without it, counts kept from
	/// an earlier visit are shown again.
	/// </summary>
	private void view_select_troop (Hashtable param)
	{
		_tabs.SetTab (_child ["march_select_troop_root"].transform);
		_child ["assign_hero_title"].text = DocmData.GetLabel (14002);

        _march_troop_list = (List<TroopBrief>)param["list"];
        if (_march_troop_list.Count == 0)
        {
            _child["march_time_total_root"].active = false;
            _child["march_trans_total_root"].active = false;
            _child["march_troops_total_root"].active = false;
            _child["select_troop_panel"].active = false;
            _child["march_select_troop_root"]["troop_next_btn"].active = false;

            if (_type == 1)
            {
                _child["march_select_troop_root"]["no_select_troop_desc"].text = DocmData.GetLabel(14018);
            }
            else
            {
                _child["march_select_troop_root"]["no_select_troop_desc"].text = DocmData.GetLabel(14012);
            }
            return;
        }

        if (param.ContainsKey ("clear_hash") && (bool)param["clear_hash"])
        {
            _march_troop_hash.Clear();
            _selected_troop = 0;
            _selected_resource = 0;
            _max_load_num = 0;
        }

        // Seeds one zero entry per troop only when the table is empty, so returning from a later
        // step keeps the counts. Troop ids must be unique, because Hashtable.Add throws on a
        // repeated key.
        if (_march_troop_hash.Count == 0)
        {
            for (int i = 0; i < _march_troop_list.Count; i++) 
            {
                _march_troop_hash.Add(_march_troop_list[i].troopId, 0);
            }
        }

        bool re_pos = true;
        if (param.ContainsKey ("re_pos"))
        {
            re_pos = (bool)param["re_pos"];
        }

        // The unboxing cast means troop_max_num must hold a boxed long, not an int.
        _max_troop_num = (long)param["troop_max_num"];

		_child ["march_select_troop_root"] ["no_select_troop_desc"].active = false;
		
		_child ["march_troops_total_root"].active = true;
		_child ["march_time_total_root"].active  = false;
		// First pass at the transport footer; the block below sets it again once the rows exist.
		_child ["march_trans_total_root"].active = !(_type == 1);

		_child ["march_troops_total"].text = DocmData.GetEscLabel (5, Util.LongValueToString (_selected_troop, 1) + "&" + Util.LongValueToString (_max_troop_num, 1));
		_child ["march_trans_total"].text = Util.LongValueToString (_selected_resource, 1);

		// Rows are built before the totals are written again; SetTroopInfo reads each row's count
		// from _march_troop_hash.
		_troop_list.GopInstantiate (_march_troop_list.Count, ref _troop_node_list, re_pos);
		for (int i = 0; i < _march_troop_list.Count; i++)
		{
			SetTroopInfo (_troop_node_list[i], _march_troop_list[i]);
		}

		_child ["march_troops_total"].text = DocmData.GetEscLabel (5, Util.LongValueToString (_selected_troop, 1) + "&" + Util.LongValueToString (_max_troop_num, 1));
		_child ["march_troops_total"].color = _selected_troop > _max_troop_num ? Color.red : Color.white;

		// Transport footer by type: hidden for 0, 5 and 6, shown for 4 as selected over cap and
		// red when over the limit. For other non-scout types it keeps the plain _selected_resource
		// value written above, which SetTroopMax sets to the troops' load capacity.
		if (_type != 1) 
		{
            _child["march_trans_total_root"].active = true;
            if (_type == 5 || _type == 0 || _type == 6)
            {
                _child["march_trans_total_root"].active = false;
            }
            else if (_type == 4)
            {
                _child["march_trans_total"].text = DocmData.GetEscLabel(5, Util.LongValueToString(_selected_resource, 1) + "&" + Util.LongValueToString(_max_load_num, 1));
                _child["march_trans_total"].color = _selected_resource > _max_load_num ? Color.red : Color.white;
            }
		}
    }

    /// <summary>
    /// Expects march_time in seconds, load_max_num, list and an optional clear_hash. load_max_num
    /// replaces any cap SetTroopMax computed, and the footer is written before the rows. Rows are
    /// drawn through _troop_node_list without a re_pos argument.
    /// </summary>
    private void view_select_resource (Hashtable param)
	{
		_tabs.SetTab (_child ["march_select_resource_root"].transform);
		_child ["assign_hero_title"].text = DocmData.GetLabel (14011);

		_child ["march_time_total_root"].active  = true;
		_child ["march_trans_total_root"].active = true;
		_child ["march_troops_total_root"].active = false;
        
        int march_time = (int)param["march_time"];
        _child["march_time_spend_total"].text = Util.SecToString(march_time);

        _max_load_num = (int)param["load_max_num"];
        _child ["march_troops_total"].text = DocmData.GetEscLabel (5, Util.LongValueToString (_selected_resource, 1) + "&" + Util.LongValueToString (_max_load_num, 1));

        _child ["march_trans_total"].text = DocmData.GetEscLabel (5, Util.LongValueToString (_selected_resource, 1) + "&" + Util.LongValueToString (_max_load_num, 1));
        _child ["march_trans_total"].color = _selected_resource > _max_load_num ? Color.red : Color.white;

        _transportable_resource_list = (List<Resource>)param ["list"];
        if (param.ContainsKey("clear_hash") && (bool)param["clear_hash"])
        {
            _march_resource_hash.Clear();
        }

        // Like the troop table, it is seeded with zeros only when empty, and resource ids must be
        // unique.
        if (_march_resource_hash.Count == 0)
        {
            for (int i = 0; i < _transportable_resource_list.Count; i++)
            {
                _march_resource_hash.Add(_transportable_resource_list[i].resourceId, 0);
            }
        }

        _resource_list.GopInstantiate (_transportable_resource_list.Count, ref _troop_node_list);
		for (int i = 0; i < _transportable_resource_list.Count; i++)
		{
			SetResourceInfo (_troop_node_list[i], _transportable_resource_list[i]);
		}
	}

    /// <summary>
    /// Sets the action button caption by type, and types with no case leave the caption as it was.
    /// Then it shows the march time and sets the dynamic list's row count; SetItemInfo draws the
    /// rows later from _march_item_list.
    /// </summary>
    private void view_select_item(Hashtable param)
    {
        _tabs.SetTab(_child["march_select_item_root"].transform);
        _child ["assign_hero_title"].text = DocmData.GetLabel (14000);

        _child["march_time_total_root"].active = true;
        _child["march_trans_total_root"].active = false;
        _child["march_troops_total_root"].active = false;

        switch (_type)
        {
            case 1:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(7);
                break;
            case 2:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(8);
                break;
            case 7:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(10);
                break;
            case 5:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(13);
                break;
            case 6:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(14);
                break;
            case 3:
                _child["march_select_item_root"]["button_desc"].text = DocmData.GetLabel(9);
                break;
        }

        bool re_pos = true;
        if (param.ContainsKey("re_pos"))
        {
            re_pos = (bool)param["re_pos"];
        }

        int march_time = (int)param["march_time"];
        _march_item_list = (List<Item>)param["item_list"];

        _child["march_time_spend_total"].text = Util.SecToString(march_time);
        // The item list is stored before SetLayerMaxIdx so that SetItemInfo reads the new data.
        _item_list.SetLayerMaxIdx(_march_item_list.Count, re_pos);
    }

    /// <summary>
    /// Expects selected_move_base and can_move. When moving is not allowed, player_level and
    /// needed_level fill the requirement texts and the list panel is hidden. Otherwise list is
    /// required, the tips switch on whether it is empty, and rows are still built for an empty
    /// list, giving zero rows.
    /// </summary>
    private void view_select_move_base(Hashtable param)
    {
        _tabs.SetTab(_child["march_select_move_base_root"].transform);
        _child["assign_hero_title"].text = DocmData.GetLabel(14014);

        _child["march_time_total_root"].active = false;
        _child["march_trans_total_root"].active = false;
        _child["march_troops_total_root"].active = false;
        
        _selected_move_base = (int)param["selected_move_base"];
        _can_move = (bool)param["can_move"];
        
        if (!_can_move)
        {
            int player_lev = (int)param["player_level"];
            int needed_lev = (int)param["needed_level"];

            _child["march_select_move_base_root"]["cant_move_base_desc"].active = true;
            _child["march_select_move_base_root"]["move_base_tips_desc"].active = false;

            _child["select_move_base_panel"].active = false;

            _child["march_select_move_base_root"]["require_level"].text = DocmData.GetLabel(14008) + needed_lev.ToString();
            _child["march_select_move_base_root"]["current_level"].text = DocmData.GetLabel(14009) + player_lev.ToString();

            _child["march_select_move_base_root"]["no_base_tips_desc"].active = false;
        }
        else
        {
            _child["march_select_move_base_root"]["cant_move_base_desc"].active = false;
            _child["march_select_move_base_root"]["move_base_tips_desc"].active = true;

            List<MarchBaseBrief> list = (List<MarchBaseBrief>)param["list"];
            if (list.Count == 0)
            {
                _child["march_select_move_base_root"]["move_base_tips_desc"].active = false;
                _child["march_select_move_base_root"]["no_base_tips_desc"].active = true;
            }
            else
            {
                _child["march_select_move_base_root"]["move_base_tips_desc"].active = true;
                _child["march_select_move_base_root"]["no_base_tips_desc"].active = false;
            }

            List<Transform> item_node_list = new List<Transform>();

            bool re_pos = true;
            if (param.ContainsKey("re_pos"))
            {
                re_pos = (bool)param["re_pos"];
            }

            _move_base_list.GopInstantiate(list.Count, ref item_node_list, re_pos);
            // Cleared before drawing, so SetMoveBaseInfo sets it to the row matching
            // _selected_move_base, or leaves it null when no row matches.
            _selected_item_node = null;
            for (int i = 0; i < list.Count; i++)
            {
                SetMoveBaseInfo(item_node_list[i], list[i]);
            }
        }
    }

    /// <summary>
    /// Expects march_time, requirement (a CheckRequirement) and price_list. A checkResult of 0
    /// gives the build button one sprite and makes it clickable; any other result swaps the sprite
    /// and makes it unclickable. The row count is Requirements.Count.
    /// </summary>
    private void view_select_build_base_item(Hashtable param)
    {
        _tabs.SetTab(_child["march_select_build_base_item_root"].transform);
        _child["assign_hero_title"].text = DocmData.GetLabel(14000);

        _child["march_time_total_root"].active = true;
        _child["march_trans_total_root"].active = false;
        _child["march_troops_total_root"].active = false;

        bool re_pos = true;
        if (param.ContainsKey("re_pos"))
        {
            re_pos = (bool)param["re_pos"];
        }

        int march_time = (int)param["march_time"];
        _check_requirement = (CheckRequirement)param["requirement"];
        _build_prices = (List<int>)param["price_list"];

        if (_check_requirement.checkResult == 0)
        {
            _child["march_select_build_base_item_root"]["build_btn"]["Background"].sprite = "0_1_1";
            UiUtil.SetSelfClickable(_child["march_select_build_base_item_root"]["build_btn"].transform, true);
        }
        else
        {
            _child["march_select_build_base_item_root"]["build_btn"]["Background"].sprite = "0_0_2";
            UiUtil.SetSelfClickable(_child["march_select_build_base_item_root"]["build_btn"].transform, false);
        }

        _child["march_time_spend_total"].text = Util.SecToString(march_time);
        _build_base_item_list.SetLayerMaxIdx(_check_requirement.Requirements.Count, re_pos);
    }

	/// <summary>
	/// Tags the row name with the base id, fills the texts, and records the row matching
	/// _selected_base as the remembered selected node.
	/// </summary>
	private void SetBaseInfo (Transform item, MarchBaseBrief data)
	{
		item.name = Util.AddParam (data.leader.BaseId) + item.name;

		_child [item] ["name"].text = DocmData.GetEscLabel (0,  data.leader.Name + "&" + data.maxBuildingLevel);

		// Distance is rounded up to whole units. Below 1000 it shows as an integer with label 49;
		// otherwise it is divided by 1000 and shown to one decimal with label 50. Example: 999.2
		// rounds up to 1000 and so shows as 1.0 with label 50, and 1500 shows as 1.5.
		int dis = Mathf.CeilToInt ((float)data.distance);
		string dis_desc;
		if (dis < 1000) {
            dis_desc = DocmData.GetEscLabel(14006, dis.ToString()) + DocmData.GetLabel(49);
        } else {
            dis_desc = DocmData.GetEscLabel(14006, (dis / 1000f).ToString("F1")) + DocmData.GetLabel(50);
        }

        _child[item]["distance"].text = dis_desc;
		// BaseId is shown plus one, so id 0 displays as 1.
		_child [item] ["number"].text = (data.leader.BaseId + 1).ToString ();

		if (data.leader.BaseId == _selected_base) 
		{
			_child [item] ["select"].active = true;
			_selected_item_node = item;
		}
		else
		{
			_child [item] ["select"].active = false;
		}

		
		// Type 1 shows the scout troop count; every other type shows all troops.
		if(_type == 1)
		{
			_child [item] ["force"].text = DocmData.GetEscLabel (14013, data.scoutTroopNum.ToString());
		}
		else
		{
			_child [item] ["force"].text = DocmData.GetEscLabel (14005, data.allTroopNum.ToString ());
		}

		_child [item] ["icon"].icon = data.icon;
	}

	/// <summary>
	/// At or above the max hero level the progress bar is hidden, and the add-exp button is also
	/// hidden when HeroModel lists no exp items for the hero. Below that level the bar is heroExp
	/// over nNextLevelExp, e.g. 150 of 600 gives 0.25. A next-level value of 0 or less shows a full
	/// bar instead of dividing by zero.
	/// </summary>
	private void SetHeroInfo (Transform item, HeroDetail data)
	{
		item.name = Util.AddParam (data.heroId) + item.name;
		
		_child [item] ["item_name"].text = data.name;
		_child [item] ["item_img"].icon = data.sIconName;
		_child [item] ["item_level"].text = DocmData.GetEscLabel (1, data.level.ToString ());
		_child [item] ["item_exp"].text = DocmData.GetEscLabel (5, data.heroExp + "&" + data.nNextLevelExp);
		if (data.level >= GameData.GetHeroItemMaxLevel ()) {
			_child [item] ["training_progress_bar"].active = false;
			if(HeroModel.GetExpItemList(data.heroId).Count == 0)
			{
				_child [item] ["add_exp_button"].active = false;
			}
		}
		else
        {
            if (data.nNextLevelExp <= 0)
			{
				_child[item]["training_progress_bar"].sliderValue = 1;
			}
			else
			{
				_child[item]["training_progress_bar"].sliderValue = (float)data.heroExp/(float)data.nNextLevelExp;
			}
		}

		if (data.heroId == _selected_hero) {
			_child [item] ["select"].active = true;
			_selected_item_node = item;
		}
		else
		{
			_child [item] ["select"].active = false;
		}
	}

    /// <summary>
    /// Both callbacks are nulled before the slider and input are written and set again only at the
    /// end, so these writes do not reach TroopInputOverCallBack or OnTroopSliderChange. The slider
    /// shows the stored count over the troop's total, e.g. 50 of 200 is 0.25; a troop with none
    /// available shows a full slider.
    /// </summary>
    private void SetTroopInfo(Transform item, TroopBrief data)
	{
		item.name = Util.AddParam (data.troopId) + item.name;
		_child [item] ["march_input"].inputCallBack = null;
		_child [item] ["item_slider"].sliderCallBack = null;

        _child[item]["item_img"].icon = data.icon;
        _child [item] ["item_name"].text = data.troopName;
		_child [item] ["item_max"].text = data.num.ToString ();

		if (data.num == 0) {
            _child[item]["item_slider"].sliderValue = 1;
        } else {
            // The stored count is unboxed as int, so every value in the table must be a boxed int.
            _child [item] ["item_slider"].sliderValue = (float)((int)_march_troop_hash[data.troopId]) / (float)data.num;
        }

		_child [item] ["march_input"].input.value = _march_troop_hash [data.troopId].ToString ();

		_child [item] ["march_input"].inputCallBack = new EventDelegate.Callback (TroopInputOverCallBack);
		_child [item] ["item_slider"].sliderCallBack = new EventDelegate.Callback (OnTroopSliderChange);
    }

	/// <summary>
	/// Same pattern as SetTroopInfo, using count as the row maximum and _march_resource_hash for
	/// the stored amount. It also hides troops_item_under on resource rows.
	/// </summary>
	private void SetResourceInfo (Transform item, Resource data)
	{
		item.name = Util.AddParam (data.resourceId) + item.name;
		_child [item] ["march_input"].inputCallBack = null;
		_child [item] ["item_slider"].sliderCallBack = null;

        _child[item]["item_img"].icon = data.iconUrl;
        _child [item] ["item_name"].text = data.name;
		_child [item] ["item_max"].text = data.count.ToString ();

		if (data.count == 0) {
            _child[item]["item_slider"].sliderValue = 1;
        } else {
            _child[item]["item_slider"].sliderValue = (float)((int)_march_resource_hash[data.resourceId]) / (float)data.count;
        }

		_child [item] ["march_input"].input.value = ((int)_march_resource_hash [data.resourceId]).ToString ();

        _child[item]["march_input"].inputCallBack = new EventDelegate.Callback(ResourceInputOverCallBack);
        _child[item]["item_slider"].sliderCallBack = new EventDelegate.Callback(OnResourceSliderChange);

        _child [item] ["troops_item_under"].active = false;
	}

	/// <summary>
	/// Row filler for the item list, given a row and its index into _march_item_list. Items in
	/// stock and usable get the use button and their count. Items with none get the buy-and-use
	/// button and their gem price. An item in stock but not usable leaves the buttons as they were.
	/// </summary>
	private void SetItemInfo (Transform item, int index)
	{
		Item data = _march_item_list [index];
		item.name = Util.AddParam (data.item_id) + item.name;

		_child [item] ["item_img"].icon = data.itemNameIcon;
		_child [item] ["item_name"].text = data.itemName;
		_child [item] ["item_desc"].text = data.desc;
		if(data.num > 0)
		{
			if(data.useable)
			{
				_child[item]["buy_use_btn"].active = false;
				_child[item]["use_btn"].active = true;
				_child[item]["item_num"].active = true;
				_child[item]["item_num"].text = DocmData.GetEscLabel(17015, data.num.ToString());
			}
		}
		else
		{
			_child [item]["use_btn"].active = false;
			_child [item]["buy_use_btn"].active = true;
			_child [item]["item_num"].active = false;
			_child [item] ["gems_label"].text = data.gem_count.ToString ();
		}

	}
	
	/// <summary>
	/// Same layout and distance rule as SetBaseInfo, but matched against _selected_move_base and
	/// without a troop count.
	/// </summary>
	private void SetMoveBaseInfo (Transform item, MarchBaseBrief data)
	{
		item.name = Util.AddParam (data.leader.BaseId) + item.name;
		
		_child [item] ["name"].text = DocmData.GetEscLabel (0,  data.leader.Name + "&" + data.maxBuildingLevel);

		int dis = Mathf.CeilToInt ((float)data.distance);
		string dis_desc;
		if (dis < 1000) {
            dis_desc = DocmData.GetEscLabel(14006, dis.ToString()) + DocmData.GetLabel(49);
        } else {
            dis_desc = DocmData.GetEscLabel(14006, (dis / 1000f).ToString("F1")) + DocmData.GetLabel(50);
        }

        _child[item]["distance"].text = dis_desc;
		_child [item] ["number"].text = (data.leader.BaseId + 1).ToString ();

        if (data.leader.BaseId == _selected_move_base)
        {
            _child[item]["select"].active = true;
			_selected_item_node = item;
		}
		else
		{
			_child [item] ["select"].active = false;
		}

		_child [item] ["icon"].icon = data.icon;
	}
    
    /// <summary>
    /// Row filler for the build requirement list. A requirement whose current is at or above num is
    /// complete: the buy button is hidden, the tick is shown and the complete colour is used.
    /// Otherwise the buy button shows _build_prices at the same index, e.g. current 3 and num 5
    /// show the buy button with that row's price.
    /// </summary>
    private void SetBuildBaseItemInfo(Transform item, int index)
    {
        Requirement data = _check_requirement.Requirements[index];
        item.name = Util.AddParam (data.id) + item.name;

        _child[item]["item_img"].icon = data.icon;
        _child[item]["item_name"].text = data.name;
        _child[item]["item_desc"].text = data.content;
        _child[item]["item_required"].text = DocmData.GetEscLabel(5, data.current + "&" + data.num);

        if (data.current >= data.num)
        {
            _child[item]["buy_btn"].active = false;
            _child[item]["item_required"].color = UiUtil.GetEnumColor(EnItemQualityNameColor.ITEM_COMPLETE);
            _child[item]["gou"].active = true;
        }
        else
        {
            _child[item]["buy_btn"].active = true;
            _child[item]["gems_label"].text = _build_prices[index].ToString();
            _child[item]["item_required"].color = UiUtil.GetEnumColor(EnItemQualityNameColor.ITEM_UNCOMPLETE);
            _child[item]["gou"].active = false;
        }
    }

    /// <summary>
    /// Takes the row as the slider's parent and reads the troop id from the first param of its
    /// name, or 0 if that fails. It turns the slider into a count by rounding max times value up.
    /// Example: with 250 available and the slider at 0.33, 82.5 rounds up to 83, which goes into
    /// the input and to SetTroopMax.
    /// </summary>
    private void OnTroopSliderChange()
    {
        Transform item = UIProgressBar.current.transform.parent;
        List<string> param = Util.GetParamList(item.name);
        int idx;
        int.TryParse(param[0], out idx);

        int max_troop;
        if (!int.TryParse (_child [item] ["item_max"].text, out max_troop)) {
            Debuger.Log ("parse error !!!");
        }
		
		int cur_troop = Mathf.CeilToInt (max_troop * _child [item] ["item_slider"].sliderValue);
        _child[item]["march_input"].input.value = cur_troop.ToString();
        SetTroopMax(idx, cur_troop);
    }

    /// <summary>
    /// Stores the count for one troop, replacing any old entry, and re-sums every entry into
    /// _selected_troop; e.g. 100, 0 and 250 give 350, shown red against a max of 300. For non-scout
    /// types, MarchModel.GetMaxLoadNum gives the picked troops' load capacity. That capacity
    /// becomes the transport cap for type 4, or is shown as the transport total for the other
    /// types.
    /// </summary>
    private void SetTroopMax (int troop_id, int troops)
    {
        if (_march_troop_hash.ContainsKey(troop_id))
        {
            _march_troop_hash.Remove(troop_id);
        }
        _march_troop_hash.Add(troop_id, troops);

        int max = 0;
        foreach (DictionaryEntry item in _march_troop_hash)
        {
            max += (int)item.Value;
        }

        _selected_troop = max;

        _child ["march_troops_total"].text = DocmData.GetEscLabel (5, Util.LongValueToString (_selected_troop, 1) + "&" + Util.LongValueToString (_max_troop_num, 1));
        _child ["march_troops_total"].color = _selected_troop > _max_troop_num ? Color.red : Color.white;

        if (_type != 1)
        {
            max = MarchModel.GetMaxLoadNum(_march_troop_hash);
            if (_type == 4)
            {
                _max_load_num = max;
                _child["march_trans_total"].text = DocmData.GetEscLabel(5, Util.LongValueToString(_selected_resource, 1) + "&" + Util.LongValueToString(_max_load_num, 1));
                _child["march_trans_total"].color = _selected_resource > max ? Color.red : Color.white;
            }
            else
            {
                _selected_resource = (int)max;
                _child["march_trans_total"].text = Util.LongValueToString(_selected_resource, 1);
            }
        }

    }

    /// <summary>
    /// Same conversion as the troop slider, applied to resources through SetResourceMax.
    /// </summary>
    private void OnResourceSliderChange()
    {
        Transform item = UIProgressBar.current.transform.parent;
        List<string> param = Util.GetParamList(item.name);
        int idx;
        int.TryParse(param[0], out idx);

        int max_troop;
        if (!int.TryParse(_child[item]["item_max"].text, out max_troop))
        {
            Debuger.Log("parse error !!!");
        }

        int cur_troop = Mathf.CeilToInt(max_troop * _child[item]["item_slider"].sliderValue);
        _child[item]["march_input"].input.value = cur_troop.ToString();
        SetResourceMax(idx, cur_troop);
    }

    /// <summary>
    /// Replaces one resource amount, re-sums all amounts into _selected_resource, and redraws the
    /// transport footer, red when over _max_load_num.
    /// </summary>
    private void SetResourceMax(int resource_id, int resource)
    {
        int max = 0;
        if (_march_resource_hash.ContainsKey(resource_id))
        {
            _march_resource_hash.Remove(resource_id);
        }
        _march_resource_hash.Add(resource_id, resource);

        foreach (DictionaryEntry item in _march_resource_hash)
        {
            max += (int)item.Value;
        }

        _selected_resource = max;
        _child["march_trans_total"].text = DocmData.GetEscLabel(5, Util.LongValueToString(_selected_resource, 1) + "&" + Util.LongValueToString(_max_load_num, 1));
        _child["march_trans_total"].color = _selected_resource > _max_load_num ? Color.red : Color.white;
    }

    /// <summary>
    /// Runs when troop text input ends; the row is two levels above the input. Empty text counts as
    /// 0 and unparsable text as the row maximum, then the value is clamped to 0..max; with 300
    /// available, 500 becomes 300 and -5 becomes 0. If item_max fails to parse, max is 0 and every
    /// entry clamps to 0.
    /// </summary>
    private void TroopInputOverCallBack()
    {
        Transform item = UIInput.current.transform.parent.parent;
        string input = _child [item] ["troop_num"].text;
        int value = 0;
        if (string.IsNullOrEmpty (input)) {
            input = "0";
        }

        int max_troop;
        if (!int.TryParse (_child [item] ["item_max"].text, out max_troop)) {
            Debuger.Log ("parse error !!!");
        }

        if (!int.TryParse (input, out value)) {
            value = max_troop;
        }

        value = Mathf.Clamp (value, 0, max_troop);
        // The slider callback is removed while the slider is set to match, so OnTroopSliderChange
        // does not recompute the count from the slider's rounded value.
        _child [item] ["item_slider"].sliderCallBack = null;
        if (max_troop == 0) {
            Debuger.Log ("max trooop is zero");
            _child [item] ["item_slider"].sliderValue = 1;
        } else {

            _child [item] ["item_slider"].sliderValue = (float)value / (float)max_troop;
        }
		
		_child [item] ["item_slider"].sliderCallBack = new EventDelegate.Callback (OnTroopSliderChange);

        // The clamped value is written back to the input before it is stored.
        UIInput.current.value = value.ToString();
        List<string> param = Util.GetParamList(item.name);
        int idx;
        // A row name whose first param is not a number stops here without storing the value.
        if (!int.TryParse(param[0], out idx))
        {
            Debuger.Log("parse error !!!");
            return;
        }
        SetTroopMax(idx, value);
    }

    /// <summary>
    /// Same rules as the troop input; it restores OnResourceSliderChange and stores through
    /// SetResourceMax.
    /// </summary>
    private void ResourceInputOverCallBack()
    {
        Transform item = UIInput.current.transform.parent.parent;
        string input = _child[item]["troop_num"].text;
        int value = 0;
        if (string.IsNullOrEmpty(input))
        {
            input = "0";
        }

        int max_troop;
        if (!int.TryParse(_child[item]["item_max"].text, out max_troop))
        {
            Debuger.Log("parse error !!!");
        }

        if (!int.TryParse(input, out value))
        {
            value = max_troop;
        }

        value = Mathf.Clamp(value, 0, max_troop);
        _child[item]["item_slider"].sliderCallBack = null;
        if (max_troop == 0)
        {
            Debuger.Log("max trooop is zero");
            _child[item]["item_slider"].sliderValue = 1;
        }
        else
        {

            _child[item]["item_slider"].sliderValue = (float)value / (float)max_troop;
        }

        _child[item]["item_slider"].sliderCallBack = new EventDelegate.Callback(OnResourceSliderChange);

        UIInput.current.value = value.ToString();
        List<string> param = Util.GetParamList(item.name);
        int idx;
        if (!int.TryParse(param[0], out idx))
        {
            Debuger.Log("parse error !!!");
            return;
        }
        SetResourceMax(idx, value);
    }

	/// <summary>
	/// Takes the clicked row and the base id from the param. With no remembered row it marks this
	/// one; with a different remembered row it moves the marker; clicking the marked row again
	/// leaves it selected.
	/// </summary>
	private void view__d_select_base_list_item (Hashtable param)
	{
		Transform item = (Transform)param ["button"];
		_selected_base = (int)param ["id"];

		if (_selected_item_node == null) 
		{
			_selected_item_node = item;
			_child[item]["select"].active = true;
		} 
		else if(_selected_item_node != item)
		{
			_child[item]["select"].active = true;
			_child[_selected_item_node]["select"].active = false;
			
			_selected_item_node = item;
		}
	}

    /// <summary>
    /// Works like the base list, except that clicking the already remembered row toggles its
    /// marker; _selected_move_base is set to the row's id either way.
    /// </summary>
    private void view__d_select_move_base_list_item(Hashtable param)
    {
        Transform selected_up_base_item = (Transform)param["button"];
        _selected_move_base = (int)param["id"];

        if (_selected_item_node == null)
        {
            _selected_item_node = selected_up_base_item;
            _child[selected_up_base_item]["select"].active = true;
        }
        else if (_selected_item_node != selected_up_base_item)
        {
            _child[selected_up_base_item]["select"].active = true;
            _child[_selected_item_node]["select"].active = false;

            _selected_item_node = selected_up_base_item;
        }
        else
        {
            _child[selected_up_base_item]["select"].active = !_child[selected_up_base_item]["select"].active;
        }
    }

    /// <summary>
    /// Same marker handling as the base list, recording the hero id instead.
    /// </summary>
    private void view__d_select_hero_list_item(Hashtable param)
	{
		Transform item = (Transform)param ["button"];
		_selected_hero = (int)param ["id"];
		
		if (_selected_item_node == null) 
		{
            _selected_item_node = item;
			_child[item]["select"].active = true;
		} 
		else if(_selected_item_node != item)
		{
			_child[item]["select"].active = true;
			_child[_selected_item_node]["select"].active = false;
			
			_selected_item_node = item;
		}
	}
	
	
	
	/// <summary>
	/// Sets the row's slider to full and copies the row maximum into its count text.
	/// </summary>
	private void view_item_max_btn (Hashtable param)
	{
		Transform item = (Transform)param ["button"];
		_child [item] ["item_slider"].sliderValue = 1;
		_child [item] ["troop_num"].text = _child [item] ["item_max"].text;
	}

}
