/*
 * Runs a shop window with two tabs, the shop listing and the player's own items, plus category
 * buttons; most action_ coroutines change the selected tab or category, call ClearParam and re-add
 * "Tab", "Button", "chest_num" and the matching list through AddParam for the view to read. Buying
 * and using send a request through NetProtocol.SyncRequest, and only an error code of 0 leads to a
 * broadcast of "action_refresh" back to "Shop", which rebuilds the list from the current fields.
 * Two fields carry state between actions: chest_id is set when a chest entry is clicked and read
 * by the chest buy and use buttons, and item_use_id holds an item waiting for confirmation until
 * action_confirm_use consumes it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopCtl : WindowBaseCtl
{

    /// <summary>
    /// Selected category, cast to int for the ItemModel list queries; stays NONE until action_open
    /// sets MISC.
    /// </summary>
    private ITEM_CATEGORY button_type = ITEM_CATEGORY.NONE;
    /// <summary>
    /// Any value other than SHOP makes the list-building branches publish the owned-items list
    /// instead of the shop list.
    /// </summary>
    private ItemButton.TAB_TYPE tab_type = ItemButton.TAB_TYPE.NONE;
    /// <summary>
    /// Stays -1 until action__d_chest_item stores the clicked chest's id; the chest buy and use
    /// actions pass whatever value is here, -1 included.
    /// </summary>
    private int chest_id = -1;
    /// <summary>
    /// -1 means no use is waiting for confirmation; action_use_btn fills it and action_confirm_use
    /// resets it.
    /// </summary>
    private int item_use_id = -1;


    public ShopCtl()
    {
    }

    /// <summary>
    /// Setting the tab before base init makes the first open show the shop list.
    /// </summary>
    public override IEnumerator action_init(Hashtable ht)
    {
        tab_type = ItemButton.TAB_TYPE.SHOP;

        return base.action_init(ht);
    }


    public override IEnumerator action_open(Hashtable ht)
    {
        yield return StartCoroutine(base.action_open(ht));
        // Clearing after the base open means the params added below replace anything left from a
        // previous session; the category is reset to MISC on every open while the tab keeps its
        // last value.
        ClearParam();

        int num = ItemModel.GetChestNum();
        button_type = ITEM_CATEGORY.MISC;

        
        AddParam("Tab", tab_type);
        AddParam("Button", button_type);
        AddParam("chest_num", num);

        if (tab_type == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> list = ItemModel.GetShopItemList((int)button_type);
            AddParam("shop_item", list);
        }
        else
        {
            List<PlayerItem> list = ItemModel.GetMyItemList((int)button_type);
            AddParam("my_item", list);
        }

        yield return false;
    }


    /// <summary>
    /// The tab handlers rebuild only when the tab actually changes, so clicking the active tab just
    /// yields; "Tab" and "Button" are re-added because ClearParam removed them.
    /// </summary>
    IEnumerator action_shop_tab(Hashtable 
        ht)
    {
        if (tab_type != ItemButton.TAB_TYPE.SHOP)
        {
            yield return false;

            this.tab_type = ItemButton.TAB_TYPE.SHOP;
            ClearParam();

            List<Item> list = ItemModel.GetShopItemList((int)button_type);
            AddParam("shop_item", list);

            AddParam("Tab", tab_type);
            AddParam("Button", button_type);
        }

        yield return false;
    }


    IEnumerator action_my_item_tab(Hashtable ht)
    {
        if (tab_type != ItemButton.TAB_TYPE.MY_ITEM)
        {
            yield return false;
            this.tab_type = ItemButton.TAB_TYPE.MY_ITEM;

            ClearParam();

            List<PlayerItem> list = ItemModel.GetMyItemList((int)button_type);
            AddParam("my_item", list);

            AddParam("Tab", tab_type);
            AddParam("Button", button_type);
        }

        yield return false;
    }


    /// <summary>
    /// Category handlers share one pattern: skip if already selected, otherwise clear and call
    /// AddButtonParam, which republishes "Tab" and the list but not "Button" or "chest_num".
    /// </summary>
    IEnumerator action_misc_btn(Hashtable ht)
    {
        if (this.button_type != ITEM_CATEGORY.MISC)
        {
            yield return false;
            this.button_type = ITEM_CATEGORY.MISC;
            ClearParam();
            AddButtonParam();
        }

        yield return false;
    }

    IEnumerator action_speed_up_btn(Hashtable ht)
    {
        if (button_type != ITEM_CATEGORY.SPEED_UP)
        {
            yield return false;
            this.button_type = ITEM_CATEGORY.SPEED_UP;
            ClearParam();
            AddButtonParam();
        }

        yield return false;
    }



    IEnumerator action_combat_btn(Hashtable ht)
    {
        if (button_type != ITEM_CATEGORY.COMBAT)
        {
            yield return false;
            button_type = ITEM_CATEGORY.COMBAT;
            ClearParam();
            AddButtonParam();
        }

        yield return false;
    }


    IEnumerator action_resource_btn(Hashtable ht)
    {
        if (button_type != ITEM_CATEGORY.RESOURCE)
        {
            yield return false;

            this.button_type = ITEM_CATEGORY.RESOURCE;
            ClearParam();
            AddButtonParam();
        }

        yield return false;
    }


    IEnumerator action_chest_btn(Hashtable ht)
    {
        if (this.button_type != ITEM_CATEGORY.CHEST)
        {
            yield return false;
            this.button_type = ITEM_CATEGORY.CHEST;
            ClearParam();
            AddButtonParam();
        }

        yield return false;
    }


    IEnumerator action__d_chest_item(Hashtable ht)
    {
        Transform button = (Transform)ht["button"];
        // The first token of the button's name is taken as the chest id; a non-numeric token makes
        // int.Parse throw.
        List<string> token = Util.GetParamList(button.name);
        int id = int.Parse(token[0]);
        this.chest_id = id;

        Chest chest = ItemModel.GetChestById(id);

        // No ClearParam here, so "Tab" and "Chest" are added on top of the params already present.
        AddParam("Tab", tab_type);
        AddParam("Chest", chest);
        yield return false;
    }

    IEnumerator action_buy_btn(Hashtable ht)
    {
        Transform button = (Transform)ht["button"];
        Transform back_board = button.parent;
        // The id is read from the button's parent name, not the button itself.
        List<string> token = Util.GetParamList(back_board.name);
        int id = int.Parse(token[0]);
        Item item = ItemModel.GetItemById(id);

        MdNetParam mdp = ItemModel.ItemBuy(id);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
        int err = NetProtocol.GetErrCode(mdp);
        // On a nonzero error code nothing is broadcast and the list stays as it was.
        if (err == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_refresh"),new Hashtable());
        }
        
        yield return false;
    }

    IEnumerator action_use_btn(Hashtable ht)
    {
        Transform button = (Transform)ht["button"];
        Transform back_board = button.parent;
        List<string> token = Util.GetParamList(back_board.name);
        int item_id = int.Parse(token[0]);
        string content = string.Empty;

        if (item_id == 121)
        {
            Hashtable ht1 = new Hashtable();
            ht1.Add("callback", MsgHelper.Action("Shop", "action_refresh"));
            Hashtable ht1_param = new Hashtable();
            ht1_param.Add("need_re_pos", ItemModel.GetItemOwn(item_id) <= 1);
            ht1.Add("callback_param", ht1_param);
            MsgManager.Broadcast(MsgHelper.Action("DesignMove", "action_open"), ht1);
            yield break;
        }

        // NeedConfirm fills content; in that case the id is stored, the Error window is opened
        // with action_confirm_use as its confirm action, and the coroutine ends without sending a
        // request.
        if (ItemModel.NeedConfirm(item_id,ref content))
        {
            this.item_use_id = item_id;
            Hashtable error_param =new Hashtable();
            error_param.Add("status", 1);
            error_param.Add("content",content );
            error_param.Add("confirm", MsgHelper.Action("Shop", "action_confirm_use"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_param);
            yield return false;

            yield break;
        }

        MdNetParam mdp = ItemModel.ItemUse(item_id,-1);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
        int ret = NetProtocol.GetErrCode(mdp);
        if (ret == 0)
        {
            Hashtable request_parmas = new Hashtable();
            // Computed after the request returns, so GetItemOwn is queried at that point; 0 or 1
            // gives true.
            request_parmas.Add("need_re_pos", ItemModel.GetItemOwn(item_id) <= 1);

            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_refresh"), request_parmas);
        }

        // Runs after the refresh step whatever the request returned, and passes item_id as the
        // chest id.
        if (back_board.name.Contains("chest_item"))
        {
            Hashtable open_param = new Hashtable();
            open_param.Add("chest_id", item_id);
            open_param.Add("call_back", MsgHelper.Action("Shop", "action_refresh"));
            MsgManager.Broadcast(MsgHelper.Action("ItemChest", "action_open"), open_param);
        }
        yield return false;
    }


    IEnumerator action_item_chest_buy_button(Hashtable ht) 
    {
        // Depends on chest_id set earlier by action__d_chest_item.
        Chest chest = ItemModel.GetChestById(chest_id);
        MdNetParam mdp = ItemModel.ItemBuy(chest_id);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
        int err = NetProtocol.GetErrCode(mdp);
        if (err == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_refresh"),new Hashtable());
        }
        
        yield return false;
    }


    IEnumerator action_back_btn(Hashtable ht)
    {
        // Without ClearParam, the tab's list and "chest_num" are added alongside whatever params
        // are still present.
        yield return false;
        AddButtonParam();

        int num = ItemModel.GetChestNum();
        AddParam("chest_num", num);


        yield return false;
    }


    IEnumerator action_close_btn(Hashtable ht)
    {
        yield return false;
        // Only params are cleared; tab_type and button_type keep their values for the next open.
        ClearParam();

        yield return false;
    }


    IEnumerator action_refresh(Hashtable ht)
    {
        yield return false;
        ClearParam();
        int num = ItemModel.GetChestNum();

        AddParam("Tab", tab_type);
        AddParam("Button", button_type);
        AddParam("chest_num", num);
        // need_re_pos is forwarded only when the caller supplied it; callers passing an empty
        // Hashtable leave it out, and a non-bool value would make the cast throw.
        if (ht.ContainsKey("need_re_pos"))
        {
            AddParam("need_re_pos", (bool)ht["need_re_pos"]);
        }

        if (tab_type == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> list = ItemModel.GetShopItemList((int)button_type);
            AddParam("shop_item", list);
        }
        else
        {
            List<PlayerItem> list = ItemModel.GetMyItemList((int)button_type);
            AddParam("my_item", list);
        }

        yield return false;
    }

    /// <summary>
    /// Shared by the category handlers and action_back_btn; it does not clear, so callers decide
    /// whether to ClearParam first.
    /// </summary>
    void AddButtonParam()
    {
        AddParam("Tab", tab_type);

        if (tab_type == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> list = ItemModel.GetShopItemList((int)button_type);
            AddParam("shop_item", list);
        }
        else
        {
            List<PlayerItem> list = ItemModel.GetMyItemList((int)button_type);
            AddParam("my_item", list);
        }
    }

    IEnumerator action_item_chest_use_button(Hashtable ht)
    {
        Chest chest = ItemModel.GetChestById(chest_id);
        MdNetParam mdp = ItemModel.ItemUse(chest_id,-1);

        yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
        int ret = NetProtocol.GetErrCode(mdp);

        if (ret == 0)
        {
            Hashtable request_parmas = new Hashtable();
            request_parmas.Add("need_re_pos", ItemModel.GetItemOwn(chest_id) <= 1);

            MsgManager.Broadcast(MsgHelper.Action("Shop","action_refresh"), request_parmas);

            // The chest is read again after the refresh broadcast so the count reflects the
            // completed use; at zero or below, action_back_btn is broadcast to leave the chest
            // view.
            chest = ItemModel.GetChestById(chest_id);
            if (chest.count <= 0) 
            {
                MsgManager.Broadcast(MsgHelper.Action("Shop", "action_back_btn"), new Hashtable());
            }
        }

        yield return false;


    }


    /// <summary>
    /// Same request-and-refresh steps as the plain path in action_use_btn, without the special item
    /// or chest handling.
    /// </summary>
    IEnumerator UserItem(int item_id)
    {
        MdNetParam mdp = ItemModel.ItemUse(item_id,-1);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdp));
        int ret = NetProtocol.GetErrCode(mdp);

        if(ret == 0)
        {
            Hashtable request_parmas = new Hashtable();
            request_parmas.Add("need_re_pos", ItemModel.GetItemOwn(item_id) <= 1);

            MsgManager.Broadcast(MsgHelper.Action("Shop","action_refresh"),request_parmas);

        }
        
        yield return false;
    }


    IEnumerator action_confirm_use(Hashtable ht)
    {
        // The check makes a confirm with nothing pending do nothing, and the reset below stops a
        // second confirm from repeating the use; UserItem is started without being awaited, so
        // this coroutine finishes while the request is still running.
        if (item_use_id >= 0)
        {
            StartCoroutine(this.UserItem(item_use_id));
        }
        item_use_id = -1;
        yield return false;
    }


}
