/*
 * Runs a shop and inventory window that lists either shop goods (Item) or the player's own items
 * (PlayerItem), filtered by five category buttons and a shop / my-item sub tab. view_init binds
 * named controls, loads three row prefabs, sets up three row-list instantiators and the button and
 * tab groups, and must run before any other method. view_open and the view_* handlers read a
 * Hashtable with the keys "Tab", "Button", "shop_item", "my_item" and "chest_num", then route to
 * CreateShopList or CreateMyItemList. Those methods show the chest or the normal panel, store the
 * list in a field and register a per-row fill method that reads that field by index. A chest
 * detail view replaces the item detail and fills reward rows; view_back_btn restores it, and
 * SetCanUseNum drives the two count badges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ShopView : WindowBaseView
{
    /// <summary>
    /// Every control lookup in this class goes through this container, by control name for window
    /// controls and by row Transform plus child name for list rows.
    /// </summary>
    TransContainer m_view_controls { get { return uit; } }
    private UIPlayTween shop_v_tween;//UI动画组件
    private ButtonGroup button_group = new ButtonGroup();//主页签：杂货，材料，宝箱，道具，武将碎片按钮
    private ButtonGroup sub_button_group = new ButtonGroup();//二级页签，我的道具或者是我的商店按钮
    private TabGroup tab_group=new TabGroup();
    private string normal_item_list_item = "items_normal_list_item";//普通道具列表预设
    private string chest_item_list_item = "items_chest_list_item";//宝箱列表预设
    private string item_chest_reward_list_item = "items_reward_list_item";//宝箱奖励物品表预设
    private InstantianObjList normal_tap_instantian_list = new InstantianObjList();//普通物品列表实例化器
    private InstantianObjList chest_tap_instantian_list = new InstantianObjList();//宝箱物品列表实例化器
    private InstantianObjList reward_tap_instantian_list = new InstantianObjList();//宝箱奖励物品列表实例化器
    /// <summary>
    /// Data source read by SetNormalItemValue and SetChestItemValue through the row index;
    /// CreateShopList replaces the reference, so rows fill from the most recently passed list.
    /// </summary>
    private List<Item> list_normal_item_data = new List<Item>();//设置商店物品数据链
    /// <summary>
    /// Data source read by the two player-item row fill methods through the row index;
    /// CreateMyItemList replaces the reference on each rebuild.
    /// </summary>
    private List<PlayerItem> list_normal_player_item = new List<PlayerItem>();//设置背包物品数据链
    /// <summary>
    /// The three heights are the per-row heights passed to the matching instantiator's Init in
    /// view_init.
    /// </summary>
    private int nomal_item_height = 135;//高度
    private int chest_item_height = 130;//高度
    private int reward_tap_height = 130;//高度

    //view组件初始化
    public override void view_init(Hashtable datas)
    {

        // Each name here is a key later used with m_view_controls; the names must match child
        // objects of the window for the lookups below to find them.
        string[] strs = new string[]{
			"back_btn", "items_chest_detail","item_chest_item_img", "item_chest_desc","item_chest_name","items_chest_reward_panel",
            "items_chest_reward_list","items_detail","items_normal_panel","items_chest_panel","items_chest_list","items_normal_list","my_item_tab",
            "shop_tab","chest_btn","resource_btn","combat_btn","speed_up_btn","misc_btn","item_chest_mistery_desc","chest_buy_btn",
            "on_sale_flag","items_myitem_can_use_count","items_chest_can_use_count","items_chest_cur_list_item"
		};
        // Prepare has to run before any lookup by name, so it comes first in view_init.
        m_view_controls.Prepare(strs);
        shop_v_tween = m_trans.GetComponent<UIPlayTween>();
        shop_v_tween.tweenTarget = m_trans.gameObject;

        // The normal row prefab is loaded through ResourceManager.Load, while the chest and reward
        // prefabs use Resources.Load directly; all three share the prefabPath prefix.
        GameObject n_item = (GameObject)ResourceManager.Load(prefabPath + normal_item_list_item);//物品条目资源
        GameObject c_item = (GameObject)Resources.Load(prefabPath + chest_item_list_item);//宝箱条目资源
        GameObject r_item = (GameObject)Resources.Load(prefabPath + item_chest_reward_list_item);//奖励条目资源

        // Each instantiator gets its panel, the parent that holds its rows, its row prefab and its
        // row height; the reward list uses the chest detail's reward panel.
        normal_tap_instantian_list.Init(m_view_controls["items_normal_panel"].transform, m_view_controls["items_normal_list"].transform, n_item, nomal_item_height);
        chest_tap_instantian_list.Init(m_view_controls["items_chest_panel"].transform, m_view_controls["items_chest_list"].transform, c_item, chest_item_height);
        reward_tap_instantian_list.Init(m_view_controls["items_chest_reward_panel"].transform, m_view_controls["items_chest_reward_list"].transform, r_item, reward_tap_height);

        //添加物品类型按钮
        button_group.InitGroup();
        // Five category buttons join one group, so clicking one through ClickOnObject marks it as
        // the group's selection.
        button_group.AddButtonInGroup(m_view_controls["misc_btn"].transform);
        button_group.AddButtonInGroup(m_view_controls["resource_btn"].transform);
        button_group.AddButtonInGroup(m_view_controls["chest_btn"].transform);
        button_group.AddButtonInGroup(m_view_controls["combat_btn"].transform);
        button_group.AddButtonInGroup(m_view_controls["speed_up_btn"].transform);
        //添加二级页签按钮
        sub_button_group.InitGroup();
        // The shop and my-item tabs form a second, separate group, so the category selection and
        // the tab selection are kept apart.
        sub_button_group.AddButtonInGroup(m_view_controls["shop_tab"].transform);
        sub_button_group.AddButtonInGroup(m_view_controls["my_item_tab"].transform);
        //添加tab管理模块
        tab_group.AddTab(m_view_controls["items_normal_panel"].transform);
        tab_group.AddTab(m_view_controls["items_chest_panel"].transform);
    }

    /// <summary>
    /// Expects "Tab", "Button" and "chest_num" to hold boxed ints, since the (int) casts unbox
    /// them, plus "shop_item" or "my_item" to match the chosen tab.
    /// </summary>
    public override IEnumerator view_open(Hashtable data)
    {
        //设置页面打开动画
        m_view_controls[m_trans].active = true;
        shop_v_tween.Play(true);
        ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];//打开那个道具页签，商品还是我的道具
        ITEM_CATEGORY _category = (ITEM_CATEGORY)(int)data["Button"];//商品页签
        int _chest_num = (int)data["chest_num"];// 宝箱u盘数量
        // Each open starts in item-list mode: chest detail and back button are hidden, and the
        // chest badge is hidden until SetCanUseNum decides.
        m_view_controls["items_chest_detail"].active = false;
        m_view_controls["back_btn"].active = false;
        m_view_controls["items_chest_can_use_count"].active = false;

        // Highlights misc_btn as the selected category button on every open.
        button_group.ClickOnObject(m_view_controls["misc_btn"].transform, false);
        //根据类型创建物品

        if (_tab == ItemButton.TAB_TYPE.SHOP)
        {
            sub_button_group.ClickOnObject(m_view_controls["shop_tab"].transform, false);
            list_normal_item_data = new List<Item>();
            list_normal_item_data = (List < Item > )data["shop_item"];
            // The category decides which panel and row layout CreateShopList uses;
            // ITEM_CATEGORY.CHEST goes to the chest panel.
            CreateShopList(_category, list_normal_item_data);
        }
        else {
            sub_button_group.ClickOnObject(m_view_controls["my_item_tab"].transform, false);
            list_normal_player_item = new List<PlayerItem>();
            list_normal_player_item = (List < PlayerItem >)data["my_item"];
            CreateMyItemList(_category, list_normal_player_item);
        }
        // Runs after the list is built; with chest_num 2 and the my-item tab both badges show "2".
        SetCanUseNum(_chest_num,_tab);
        // All work is done before this single yield, so the coroutine finishes in one step.
        yield return false;
    }

    /// <summary>
    /// Hides the root and plays the tween backward to close the window.
    /// </summary>
    public override IEnumerator view_close(Hashtable tmp)
    {
        //页面关闭动画，保证名字与窗口的名字完全一样
        m_view_controls[m_trans].active = false;
        shop_v_tween.Play(false);
        yield return false;
    }

    //获取商品列表
    private IEnumerator view_shop_tab(Hashtable data)
    {
        sub_button_group.ClickOnObject(m_view_controls["shop_tab"].transform, false);
        if (data["Button"] != null)
        {
            ITEM_CATEGORY _category = (ITEM_CATEGORY)(int)data["Button"];
            List<Item> _list = new List<Item>();
            _list = (List < Item >)data["shop_item"];
            CreateShopList(_category, _list);
            // The chest badge is hidden here because SetCanUseNum shows it only on the my-item
            // tab.
            m_view_controls["items_chest_can_use_count"].active = false;
        }
        yield return false;
    }

    //获取达格子背包的未开启宝箱数量
    private IEnumerator view_my_item_tab(Hashtable data)
    {
        sub_button_group.ClickOnObject(m_view_controls["my_item_tab"].transform, false);
        if (data["Button"] != null){
            ITEM_CATEGORY _category = (ITEM_CATEGORY)(int)data["Button"];
            List<PlayerItem> _list = new List<PlayerItem>();
            _list = (List < PlayerItem >)data["my_item"];
            CreateMyItemList(_category, _list);
            int _num = ItemModel.GetChestNum();
            SetCanUseNum(_num,ItemButton.TAB_TYPE.MY_ITEM);
        }
        yield return false;
    }

    /// <summary>
    /// Each category handler follows one pattern: highlight its button, then, only if "Tab" is
    /// present, rebuild from "shop_item" or "my_item" with a fixed category.
    /// </summary>
    private IEnumerator view_misc_btn(Hashtable data)
    {
        button_group.ClickOnObject(m_view_controls["misc_btn"].transform, false);
       
        if (data["Tab"] != null)
        {
            ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
            if (_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> _list = new List<Item>();
                _list = (List<Item>)data["shop_item"];
                CreateShopList(ITEM_CATEGORY.MISC, _list);
            }
            else {
                List<PlayerItem> _list = new List<PlayerItem>();
                _list = (List<PlayerItem>)data["my_item"];
                CreateMyItemList(ITEM_CATEGORY.MISC, _list);
            }
        }
        yield return false;
    }
    /// <summary>
    /// Same pattern as view_misc_btn, with ITEM_CATEGORY.SPEED_UP.
    /// </summary>
    private IEnumerator view_speed_up_btn(Hashtable data)
    {
        button_group.ClickOnObject(m_view_controls["speed_up_btn"].transform, false);
        if (data["Tab"] != null)
        {
            ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
            if (_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> _list = new List<Item>();
                _list = (List<Item>)data["shop_item"];
                CreateShopList(ITEM_CATEGORY.SPEED_UP, _list);
            }
            else
            {
                List<PlayerItem> _list = new List<PlayerItem>();
                _list = (List<PlayerItem>)data["my_item"];
                CreateMyItemList(ITEM_CATEGORY.SPEED_UP, _list);
            }
        }
        yield return false;
    }

    /// <summary>
    /// Same pattern as view_misc_btn, with ITEM_CATEGORY.COMBAT.
    /// </summary>
    private IEnumerator view_combat_btn(Hashtable data)
    {
        button_group.ClickOnObject(m_view_controls["combat_btn"].transform, false);
        if (data["Tab"] != null)
        {
            ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
            if (_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> _list = new List<Item>();
                _list = (List<Item>)data["shop_item"];
                CreateShopList(ITEM_CATEGORY.COMBAT, _list);
            }
            else
            {
                List<PlayerItem> _list = new List<PlayerItem>();
                _list = (List<PlayerItem>)data["my_item"];
                CreateMyItemList(ITEM_CATEGORY.COMBAT, _list);
            }
        }
        yield return false;
    }

    /// <summary>
    /// Same pattern as view_misc_btn, with ITEM_CATEGORY.RESOURCE.
    /// </summary>
    private IEnumerator view_resource_btn(Hashtable data)
    {
        button_group.ClickOnObject(m_view_controls["resource_btn"].transform, false);
        if (data["Tab"] != null)
        {
            ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
            if (_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> _list = new List<Item>();
                _list = (List<Item>)data["shop_item"];
                CreateShopList(ITEM_CATEGORY.RESOURCE, _list);
            }
            else
            {
                List<PlayerItem> _list = new List<PlayerItem>();
                _list = (List<PlayerItem>)data["my_item"];
                CreateMyItemList(ITEM_CATEGORY.RESOURCE, _list);
            }
        }
        yield return false;
    }

    /// <summary>
    /// Same pattern as view_misc_btn, but ITEM_CATEGORY.CHEST makes the list builders show the
    /// chest panel and chest row layout.
    /// </summary>
    private IEnumerator view_chest_btn(Hashtable data)
    {
        button_group.ClickOnObject(m_view_controls["chest_btn"].transform, false);

        if (data["Tab"] != null)
        {
            ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
            if (_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> _list = new List<Item>();
                _list = (List<Item>)data["shop_item"];
                CreateShopList(ITEM_CATEGORY.CHEST, _list);
            }
            else
            {
                List<PlayerItem> _list = new List<PlayerItem>();
                _list = (List<PlayerItem>)data["my_item"];
                CreateMyItemList(ITEM_CATEGORY.CHEST, _list);
            }
        }
        yield return false;
    }

    /// <summary>
    /// With a tween present the close goes through the reverse animation; without one the root is
    /// hidden at once.
    /// </summary>
    private IEnumerator view_close_btn(Hashtable data) {
        if (shop_v_tween != null)
        {
            shop_v_tween.Play(false);
        }
        else {
            m_view_controls[m_trans].active = false;
        }
        yield return false;
    }

    //刷新物品列表
    private IEnumerator view_refresh(Hashtable data){

        ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];//打开那个道具页签，商品还是我的道具
        ITEM_CATEGORY _category = (ITEM_CATEGORY)(int)data["Button"];//商品页签
        int _chest_num = (int)data["chest_num"];// 宝箱u盘数量
        // "need_re_pos" is optional and defaults to false when the key is absent.
        bool _need_re_pos = false;
        if(data.ContainsKey("need_re_pos")){
            _need_re_pos = (bool)data["need_re_pos"];
        }
        
        //根据类型创建物品
        if (_tab == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> _list = new List<Item>();
            _list = (List < Item >)data["shop_item"];
            // Shop refreshes always pass false as need_buttom_init, while player-item refreshes
            // pass the "need_re_pos" value.
            CreateShopList(_category, _list,false);
        }
        else
        {
            List<PlayerItem> _list = new List<PlayerItem>();
            _list = (List < PlayerItem >)data["my_item"];
            CreateMyItemList(_category, _list,_need_re_pos);
        }

        SetCanUseNum(_chest_num,_tab);
        yield return false;
    }

    /// <summary>
    /// 创建商品列表.
    /// </summary>
    /// <param name="_category">道具按钮点击的种类</param>
    /// <param name="data">data.</param>
    private void CreateShopList(ITEM_CATEGORY _category, List<Item> data,bool need_buttom_init=true)
    {
        if (_category == ITEM_CATEGORY.CHEST)
        {
            tab_group.SetTab(m_view_controls["items_chest_panel"].transform);
        }
        else
        {
            tab_group.SetTab(m_view_controls["items_normal_panel"].transform);
        }
        // The field is set before SetDynamic and SetLayerMaxIdx so the row fill method reads the
        // new list; a null list throws at the Count below.
        list_normal_item_data = data;
        if (_category == ITEM_CATEGORY.CHEST)
        {
            // Chest and normal rows use different prefabs and fill methods; the row count comes
            // from the list, so an empty list gives 0 rows.
            chest_tap_instantian_list.SetDynamic(SetChestItemValue);
            chest_tap_instantian_list.SetLayerMaxIdx(list_normal_item_data.Count, need_buttom_init);
        }
        else
        {
            normal_tap_instantian_list.SetDynamic(SetNormalItemValue);
            normal_tap_instantian_list.SetLayerMaxIdx(list_normal_item_data.Count, need_buttom_init);
        }
    }

    /// <summary>
    /// 创建背包列表.
    /// </summary>
    /// <param name="_category">道具按钮点击的种类</param>
    /// <param name="data">data.</param>
    private void CreateMyItemList(ITEM_CATEGORY _category, List < PlayerItem > data,bool need_buttom_init=true)
    {
        if (_category == ITEM_CATEGORY.CHEST)
        {
            tab_group.SetTab(m_view_controls["items_chest_panel"].transform);
        }
        else
        {
            tab_group.SetTab(m_view_controls["items_normal_panel"].transform);
        }

        list_normal_player_item = data;
        if (_category == ITEM_CATEGORY.CHEST)
        {
            chest_tap_instantian_list.SetDynamic(SetChestPlayerItemValue);
            chest_tap_instantian_list.SetLayerMaxIdx(list_normal_player_item.Count,need_buttom_init);
        }
        else
        {
            normal_tap_instantian_list.SetDynamic(SetNormalPlayerItemValue);
            normal_tap_instantian_list.SetLayerMaxIdx(list_normal_player_item.Count, need_buttom_init);
        }
    }
    /// <summary>
    /// 设置物品基本数据显示
    /// </summary>
    /// <param name="item">物品属性.</param>
    private void SetNormalItemValue(Transform item, int idx)
    {
        Item obj = list_normal_item_data[idx];
        item.name = Util.AddParam(obj.id) + "normal_item";
        m_view_controls[item]["use_btn"].active = false;
        m_view_controls[item]["buy_btn"].active = true;
        m_view_controls[item]["item_price"].active = true;
        m_view_controls[item]["item_item_img"].icon = obj.icon;
        m_view_controls[item]["item_name"].text = obj.name;
        m_view_controls[item]["item_desc"].text = obj.desc;
        // The count text comes from label template 17015 filled with obj.num.
        m_view_controls[item]["item_num"].text = DocmData.GetEscLabel(17015, obj.num.ToString());
        m_view_controls[item]["item_price"]["gem_price"].text = obj.gem_count.ToString();
    }

    /// <summary>
    /// Owned-item rows show the use button only when AllowUse is true, hide buy and price, and take
    /// the count from obj.count instead of num.
    /// </summary>
    private void SetNormalPlayerItemValue(Transform item, int idx)
    {
        PlayerItem obj = list_normal_player_item[idx];
        item.name = Util.AddParam(obj.itemId) + "normal_item";
        if (obj.AllowUse)
        {
            m_view_controls[item]["use_btn"].active = true;
        }
        else {
            m_view_controls[item]["use_btn"].active = false;
        }
        m_view_controls[item]["buy_btn"].active = false;
        m_view_controls[item]["item_price"].active = false;
        m_view_controls[item]["item_item_img"].icon = obj.icon;
        m_view_controls[item]["item_name"].text = obj.name;
        m_view_controls[item]["item_desc"].text = obj.desc;
        m_view_controls[item]["item_num"].text = DocmData.GetEscLabel(17015, obj.count.ToString());
    }

    /// <summary>
    /// Chest shop row: same as a normal shop row but named with the "chest_item" suffix and without
    /// setting a description.
    /// </summary>
    private void SetChestItemValue(Transform item, int idx)
    {
        Item obj = list_normal_item_data[idx];
        item.name = Util.AddParam(obj.id) + "chest_item";
        m_view_controls[item]["buy_btn"].active = true;
        m_view_controls[item]["item_price"].active = true;
        m_view_controls[item]["use_btn"].active = false;
        m_view_controls[item]["item_item_img"].icon = obj.icon;
        m_view_controls[item]["item_name"].text = obj.name;
        m_view_controls[item]["item_num"].text = DocmData.GetEscLabel(17015, obj.num.ToString());
        m_view_controls[item]["item_price"]["gem_price"].text = obj.gem_count.ToString();
    }

    /// <summary>
    /// Chest row for owned items: the use button follows AllowUse, and like the shop chest row no
    /// description is set.
    /// </summary>
    private void SetChestPlayerItemValue(Transform item, int idx)
    {
        PlayerItem obj = list_normal_player_item[idx];
        item.name = Util.AddParam(obj.itemId) + "chest_item";
        if (obj.AllowUse)
        {
            m_view_controls[item]["use_btn"].active = true;
        }
        else
        {
            m_view_controls[item]["use_btn"].active = false;
        }
        m_view_controls[item]["buy_btn"].active = false;
        m_view_controls[item]["item_price"].active = false;
        m_view_controls[item]["item_item_img"].icon = obj.icon;
        m_view_controls[item]["item_name"].text = obj.name;
        m_view_controls[item]["item_num"].text = DocmData.GetEscLabel(17015, obj.count.ToString());
    }

    /// <summary>
    /// Leaves the chest detail view, puts the item detail back, and rebuilds the chest list with
    /// need_buttom_init false; it always uses ITEM_CATEGORY.CHEST.
    /// </summary>
    private IEnumerator view_back_btn(Hashtable data) {
        //设置详细属性
        m_view_controls["items_chest_detail"].active = false;
        m_view_controls["items_detail"].active = true;
        m_view_controls["back_btn"].active = false;

        int _chest_num = (int)data["chest_num"];// 宝箱u盘数量
        ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];

        //根据类型创建物品
        if (_tab == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> _list = new List<Item>();
            _list = (List<Item>)data["shop_item"];
            CreateShopList(ITEM_CATEGORY.CHEST, _list,false);
        }
        else
        {
            List<PlayerItem> _list = new List<PlayerItem>();
            _list = (List<PlayerItem>)data["my_item"];
            CreateMyItemList(ITEM_CATEGORY.CHEST, _list,false);
        }

        SetCanUseNum(_chest_num, _tab);
        yield return false;
    }
	/// <summary>
	/// 设置宝箱内容详细显示
	/// </summary>
    private IEnumerator view__d_chest_item(Hashtable data) {

        m_view_controls["items_detail"].active = false;
        m_view_controls["items_chest_detail"].active = true;
        m_view_controls["back_btn"].active = true;

        Chest _chest = (Chest)data["Chest"];
        ItemButton.TAB_TYPE _tab = (ItemButton.TAB_TYPE)(int)data["Tab"];
        
        m_view_controls["item_chest_item_img"].icon = _chest.iconID;
        m_view_controls["item_chest_desc"].text = _chest.chestDes;
        m_view_controls["item_chest_name"].text = _chest.chestName;
        m_view_controls["back_btn"].active = true;
        m_view_controls["on_sale_flag"].active = false;
        if (_tab == ItemButton.TAB_TYPE.SHOP) {
            m_view_controls["items_chest_cur_list_item"]["item_chest_use_root"].active = false;
            m_view_controls["items_chest_cur_list_item"]["item_chest_buy_root"].active = true;
            m_view_controls["items_chest_cur_list_item"]["item_chest_buy_root"]["item_price"]["gem_num_desc"].text = _chest.NowPrice.ToString();
        }
        else {
            m_view_controls["items_chest_cur_list_item"]["item_chest_buy_root"].active = false;
            // On the my-item tab the use block follows AllowUse of the player item found by
            // chestID.
            PlayerItem player = ItemModel.GetPlayerItemById(_chest.chestID);
            m_view_controls["items_chest_cur_list_item"]["item_chest_use_root"].active = player.AllowUse;
        }
        m_view_controls["item_chest_mistery_desc"].active = false;
        // Fills the reward list last, after the detail fields for this chest are set.
        SetRewardDetail(_chest);
        yield return false;
    }

    /// <summary>
    /// 设置宝箱奖励物品
    /// </summary>
    /// <param name="chest">宝箱.</param>
    private void SetRewardDetail(Chest chest)
    {
        List<Reward> list_reword = chest.list;
        List<Transform> reward_transforms = new List<Transform>();
        reward_tap_instantian_list.GopInstantiate(list_reword.Count, ref reward_transforms);
        Reward tempReward = new Reward();
		for(int i = 0,max = list_reword.Count;i<max;i++)
		{
			tempReward = list_reword[i];
			Transform item = reward_transforms[i];
			m_view_controls[item]["item_name"].text = tempReward.title;
			// A reward with count 5 shows "*5".
			m_view_controls[item]["item_num"].text = "*" + tempReward.count.ToString();
			m_view_controls[item]["item_desc"].text = tempReward.desc;
			m_view_controls[item]["item_item_img"].icon = tempReward.icon;
		}
    }

    /// <summary>
    /// Badge rules: for _num 3 on the my-item tab both badges show "3"; on the shop tab only
    /// items_myitem_can_use_count shows "3"; for 0 or below both are hidden.
    /// </summary>
    private void SetCanUseNum(int _num, ItemButton.TAB_TYPE _tab)
    {

        if (_num > 0)
        {
            if (_tab == ItemButton.TAB_TYPE.MY_ITEM)
            {
                m_view_controls["items_chest_can_use_count"].active = true;
                m_view_controls["items_chest_can_use_count"].text =_num.ToString();
            }
            else {
                m_view_controls["items_chest_can_use_count"].active = false;
            }
            m_view_controls["items_myitem_can_use_count"].active = true;
            m_view_controls["items_myitem_can_use_count"].text = _num.ToString();
        }
        else {
            m_view_controls["items_chest_can_use_count"].active = false;
            m_view_controls["items_myitem_can_use_count"].active = false;
        }
    }
}
