/*
 * Shows world and alliance chat in two scroll lists, each drawn by its own scroll camera.
 * view_init registers the named children, builds the tab groups and hooks both cameras' press
 * events to _drag. view_open and both tab handlers go through RecoverChatList, which shows one
 * tab, redraws the kept items and takes a depth camera. view_interval_update turns each new
 * message into an item from GetChatTransform, fills it with SetChatItemValue and positions it
 * against the previous item; unless a camera is pressed, it then springs the camera to the newest
 * item. The whisper and send handlers fill or clear the inputs with a "/name " prefix.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ChatView : WindowBaseView
{
    TransContainer _trans_list { get { return uit; } }
    /// <summary>
    /// Pairs a chat record with the item object that displays it; as a struct, each read from a
    /// list gives a copy.
    /// </summary>
    private struct ChatTranform
    {
        public Chat chat;
        public UnityEngine.Transform obj_transform;
    }

    /// <summary>
    /// Shows one of alliance_root, world_root and default_root at a time.
    /// </summary>
    private TabGroup _tab_bout = new TabGroup();
    /// <summary>
    /// Switches between the not-joined panel and the joined-alliance panel on the alliance tab.
    /// </summary>
    private TabGroup _tab_member = new TabGroup ();
	/// <summary>
	/// Keeps the two tab buttons' selected look in step with the tab that is shown.
	/// </summary>
	private ButtonGroup _group = new ButtonGroup ();

    /// <summary>
    /// RecoverChatList returns the depth camera held here before it takes a new one.
    /// </summary>
    private CameraQueueObj _world_list_depth = new CameraQueueObj();
    /// <summary>
    /// Kept oldest first and newest last; index 0 is the item reused once the cap is reached.
    /// </summary>
    private List<ChatTranform> _world_chat_list;
	private CameraQueueObj _alliance_list_depth = new CameraQueueObj();
    private List<ChatTranform> _alliance_chat_list;
	/// <summary>
	/// Cap on items per list; past it, the oldest item object is reused and no new one is made.
	/// </summary>
	private readonly int _MAX_COUNT = Const.CHAT_VIEW_SHOW_MESSAGE_MAX+10;

	private UIPlayTween _ui_play_tween;
	
    /// <summary>
    /// True while a scroll camera is pressed; view_interval_update then skips its auto-scroll so it
    /// does not pull the list from under the user.
    /// </summary>
    private bool _drag;
	
	public override void view_init(Hashtable data)
	{
		base.view_init(data);
		_ui_play_tween = m_trans.GetComponent<UIPlayTween>();
		// Registers the child names that the indexed lookups here and in later methods use.
		_trans_list.Prepare(new string[] {"world_tab_btn",
		                "alliance_tab_btn",
		                "world_chat_scroll",
		                "alliance_chat_scroll",
		                "world_root",
		                "default_root",
		                "alliance_root",
		                "world_item_list",
		                "not_join_alliance",
		                "join_alliance_root",
		                "alliance_item_list",
		                "send_root",
		                "alliance_chat_scroll_camera",
		                "world_chat_scroll_camera",
		                "world_input",
		                "alliance_input",
		                "world_insert_label",
		                "alliance_insert_label"
		                });
		_group.InitGroup();
		_group.AddButtonInGroup (_trans_list["world_tab_btn"].transform);
		_group.AddButtonInGroup (_trans_list["alliance_tab_btn"].transform);
		
        _tab_bout.AddTab(_trans_list["alliance_root"].transform);
        _tab_bout.AddTab(_trans_list["world_root"].transform);
		_tab_bout.AddTab(_trans_list["default_root"].transform);

		_tab_member.AddTab(_trans_list["not_join_alliance"].transform);
		_tab_member.AddTab(_trans_list["join_alliance_root"].transform);
		
		// Both scroll cameras report presses to the same callback, so _drag reflects a press on
		// either list.
		_trans_list["world_chat_scroll_camera"].draggableCamera.onPress = this.CameraPressCallback;

        //Source
        _trans_list["world_chat_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
		
		_trans_list["alliance_chat_scroll_camera"].draggableCamera.onPress = this.CameraPressCallback;

		//Source
		_trans_list["alliance_chat_scroll_camera"].sourceCamera = UICameraManeger.GetInstance().GetUICamera();
		
		_world_chat_list = new List<ChatTranform>();
		_alliance_chat_list = new List<ChatTranform> ();
	}
	
	public override IEnumerator view_open (Hashtable data)
	{
		Util.SetActive (m_trans, true);
        _ui_play_tween.Play (true);

		RecoverChatList (data);

		yield break;
	}
	
	/// <summary>
	/// Shows the tab that data["category"] names (0 is world, any other value is alliance) and
	/// redraws its kept items.
	/// </summary>
	private void RecoverChatList(Hashtable data)
	{
        var category = (int)data["category"];
		
		//Remove layer
		UICameraManeger.GetInstance().ReturnCamera(_world_list_depth);
		UICameraManeger.GetInstance().ReturnCamera(_alliance_list_depth);
		
		// Clears both inputs and whisper labels on every switch, which drops half-typed text and
		// any whisper prefix.
		_trans_list["world_insert_label"].text = string.Empty;
		_trans_list["world_input"].input.value = string.Empty;
		_trans_list["alliance_insert_label"].text = string.Empty;
		_trans_list["alliance_input"].input.value = string.Empty;
		
		if(category == 0)
		{
			_group.ClickOnObject(_trans_list["world_tab_btn"].transform);
			_tab_bout.SetTab(_trans_list["world_root"].transform);
			//Recover the chat data
			
			for(int i = 0, length = _world_chat_list.Count; i < length; i++)
			{
				// Re-runs SetChatItemValue on every kept item, which refreshes its texts, title
				// colour and collider.
				SetChatItemValue(_world_chat_list[i]);
			}
			//Create Camera for sort layer
			_world_list_depth = UICameraManeger.GetInstance().GetCamera(m_trans, false);

            UICameraManeger.SetUILayerDepth(_trans_list["world_chat_scroll"].transform, _trans_list["world_chat_scroll_camera"].transform.gameObject, _world_list_depth);
		}
		else
		{
            //alliance
			_tab_bout.SetTab(_trans_list["alliance_root"].transform);
			_group.ClickOnObject(_trans_list["alliance_tab_btn"].transform);

            // A player with no alliance sees only the not_join_alliance panel; no items are
            // redrawn and no camera is taken.
            if (AllianceModel.HasJoin())
            {
                _tab_member.SetTab(_trans_list["join_alliance_root"].transform);
                for (int i = 0, length = _alliance_chat_list.Count; i < length; i++)
                {
                    SetChatItemValue(_alliance_chat_list[i]);
                }

                _world_list_depth = UICameraManeger.GetInstance().GetCamera(m_trans, false);

                UICameraManeger.SetUILayerDepth(_trans_list["alliance_chat_scroll"].transform, _trans_list["alliance_chat_scroll_camera"].transform.gameObject, _world_list_depth);
            }
            else
            {
                _tab_member.SetTab(_trans_list["not_join_alliance"].transform);
            }
		}

		// Broadcasts the Chat plugin's action_interval_update once the tab is set up, whichever
		// branch ran.
		MsgManager.Broadcast (MsgHelper.Action ("Chat", "action_interval_update"), null);
	}
	
	private void CameraPressCallback(bool value)
	{
		_drag = value;
	}
	
	/// <summary>
	/// Fills one item from its chat and fits its collider. The prefab holds both a world_group and
	/// an alliance_group, and chat.category 0 or 1 picks which one is shown.
	/// </summary>
	private Bounds SetChatItemValue(ChatTranform chat)
	{
		TabGroup _tab_group = new TabGroup();
		//Create Object
		var message_item_root = _trans_list[chat.obj_transform];
		_tab_group.AddTab(message_item_root["world_group"].transform);
		_tab_group.AddTab(message_item_root["alliance_group"].transform);

        switch(chat.chat.category)
        {
            case 0:
                var world_group = message_item_root["world_group"];
                _tab_group.SetTab(world_group.transform);
                // The object is renamed after the player id and sender name, so a recycled object
                // takes the new sender's name.
                chat.obj_transform.name = Util.AddParam(chat.chat.palyer_game_id) + Util.AddParam(chat.chat.sender_name) + "world_chat_message_item";
                //Set Value
                world_group["message"].text = chat.chat.message;
                // Places the line widget relative to the message with an offset of 5, so its
                // position follows the text's height.
                UiUtil.SetWidgetUpDown(world_group["message"].transform, world_group["line"].transform, 5f, true);
                world_group["alliance_name"].text = chat.chat.alliance_name;

                // World time goes through formatted label 22024; alliance time at 216 shows the
                // raw hour text.
                world_group["time"].text = DocmData.GetEscLabel(22024, Util.GetHourTime(chat.chat.create_time));

                // The same title rules apply in both groups. An own whisper shows its target's
                // name through label 22022, and a received whisper shows fixed label 22021. An own
                // plain message uses label 22023 with the sender name; all of these use colour 26.
                // Any other sender shows just the name in colour 25.
                if (chat.chat.IsWishper)
                {
                    if (chat.chat.self)
                    {
                        world_group["title"].text = DocmData.GetEscLabel(22022, chat.chat.WispherUserName);
                        world_group["title"].color = UiUtil.GetEnumColor(26);
                    }
                    else
                    {
                        world_group["title"].text = DocmData.GetLabel(22021);
                        world_group["title"].color = UiUtil.GetEnumColor(26);
                    }
                }
                else if(chat.chat.self)
                {
                    world_group["title"].text = DocmData.GetEscLabel(22023, chat.chat.sender_name);
                    world_group["title"].color = UiUtil.GetEnumColor(26);
                }
                else
                {
                    world_group["title"].text = chat.chat.sender_name;
                    world_group["title"].color = UiUtil.GetEnumColor(25);
                }

                break;
			case 1:
                var alliance_goup = message_item_root["alliance_group"];
				_tab_group.SetTab (alliance_goup.transform);
				chat.obj_transform.name = Util.AddParam(chat.chat.palyer_game_id) + Util.AddParam(chat.chat.sender_name) + "alliance_chat_message_item";
				// The branches below overwrite this title.
				alliance_goup["title"].text = chat.chat.sender_name;
				alliance_goup["message"].text = chat.chat.message;
				UiUtil.SetWidgetUpDown(alliance_goup["message"].transform, alliance_goup["line"].transform, 5f, true);
				alliance_goup["time"].text = Util.GetHourTime(chat.chat.create_time);

                if (chat.chat.IsWishper)
                {
                    if (chat.chat.self)
                    {
                        alliance_goup["title"].text = DocmData.GetEscLabel(22022, chat.chat.WispherUserName);
                        alliance_goup["title"].color = UiUtil.GetEnumColor(26);
                    }
                    else
                    {
                        alliance_goup["title"].text = DocmData.GetLabel(22021);
                        alliance_goup["title"].color = UiUtil.GetEnumColor(26);
                    }
                }
                else if (chat.chat.self)
                {
                    alliance_goup["title"].text = DocmData.GetEscLabel(22023, chat.chat.sender_name);
                    alliance_goup["title"].color = UiUtil.GetEnumColor(26);
                }
                else
                {
                    alliance_goup["title"].text = chat.chat.sender_name;
                    alliance_goup["title"].color = UiUtil.GetEnumColor(25);
                }

                break;
		}
		
		
		// The BoxCollider is sized to the bounds of the item's widgets, so presses and drags
		// anywhere on the drawn message reach the item.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(chat.obj_transform);
		var _collider = chat.obj_transform.GetComponent<BoxCollider>();
		_collider.center = bounds.center;
		_collider.size = bounds.size;
		return bounds;
	}

    /// <summary>
    /// When the player leaves the alliance, every alliance item object is destroyed at once and the
    /// list emptied. The scroll camera goes back to the origin and the Chat window is closed.
    /// </summary>
    private void view_alliance_leave_update(Hashtable data)
    {
        for(int i = 0, length = _alliance_chat_list.Count; i < length; i++)
        {
            Object.DestroyImmediate(_alliance_chat_list[i].obj_transform.gameObject);
        }
        _alliance_chat_list.Clear();
        _trans_list["alliance_chat_scroll_camera"].transform.localPosition = Vector3.zero;
        MsgManager.Broadcast(MsgHelper.Action("Chat", "action_close"), null);
    }
    /// <summary>
    /// Adds the messages in data["chat_list"] to the list that data["category"] selects (0 is
    /// world, any other value is alliance).
    /// </summary>
    public void view_interval_update(Hashtable data)
	{
        var category = (int)data["category"];
        var chat_data = (List<Chat>)data["chat_list"];

        if (category == 0)
        {
            //Have Data
            if (chat_data.Count > 0)
            {
                for (int i = 0, length = chat_data.Count; i < length; i++)
                {
                    //Create triasform
                    var chat_transform = GetChatTransform(chat_data[i], category);
                    // The item takes the scroll's layer so that list's camera renders it, and
                    // UIDragCamera makes a drag on the item scroll the world camera.
                    Util.SetLayer(chat_transform.obj_transform.gameObject, _trans_list["world_chat_scroll"].gameObject.layer);
                    chat_transform.obj_transform.GetComponent<UIDragCamera>().draggableCamera = _trans_list["world_chat_scroll_camera"].draggableCamera;
                    SetChatItemValue(chat_transform);

                    // Example: the first message gives Count 1 and sits at zero; the second gives
                    // Count 2 and is placed against index 0. At the cap, Count stays fixed and the
                    // reused object is placed against the item before it.
                    if (_world_chat_list.Count > 1)
                        UiUtil.SetWidgetUpDown(chat_transform.obj_transform, _world_chat_list[_world_chat_list.Count - 2].obj_transform, 0f, false);
                    else
                        chat_transform.obj_transform.localPosition = Vector3.zero;
                }

                if (!_drag)
                {
                    //||	Set the chat windows
                    var widget_bounds = NGUIMath.CalculateRelativeWidgetBounds(_world_chat_list[_world_chat_list.Count - 1].obj_transform);
                    var view_pos = _trans_list["world_item_list"].transform.localPosition;
                    view_pos.x = 0;
                    view_pos.z = 0;
                    // Example: list at y 0, newest item at y -300, bounds centre -40 and height 80
                    // give 0 - 300 + 40 - 40 = -300. A collider 400 high then moves the target to
                    // -500.
                    view_pos.y = view_pos.y + _world_chat_list[_world_chat_list.Count - 1].obj_transform.localPosition.y + widget_bounds.size.y / 2 + widget_bounds.center.y;
                    view_pos.y -= _trans_list["world_chat_scroll_camera"].transform.GetComponent<BoxCollider>().size.y / 2;
                    // Eases the scroll camera toward view_pos with strength 13; worldSpace false
                    // makes the target a local position.
                    var _spring = SpringPosition.Begin(_trans_list["world_chat_scroll_camera"].gameObject, view_pos, 13f);
                    _spring.worldSpace = false;
                }
            }
        }
        else
        {
            // If the player is not in an alliance, RecoverChatList shows the not-joined panel
            // instead, so data must also carry "category" here.
            if (!AllianceModel.HasJoin())
            {
                RecoverChatList(data);
                return;
            }
            //Have Data
            if (chat_data.Count > 0)
            {
                // Same steps as the world branch, on the alliance list, scroll and camera.
                for (int i = 0, length = chat_data.Count; i < length; i++)
                {
                    //Create triasform
                    var chat_transform = GetChatTransform(chat_data[i], category);
                    Util.SetLayer(chat_transform.obj_transform.gameObject, _trans_list["alliance_chat_scroll"].gameObject.layer);
                    chat_transform.obj_transform.GetComponent<UIDragCamera>().draggableCamera = _trans_list["alliance_chat_scroll_camera"].draggableCamera;
                    SetChatItemValue(chat_transform);

                    if (_alliance_chat_list.Count > 1)
                        UiUtil.SetWidgetUpDown(chat_transform.obj_transform, _alliance_chat_list[_alliance_chat_list.Count - 2].obj_transform, 0f, false);
                    else
                        chat_transform.obj_transform.localPosition = Vector3.zero;
                }

                if (!_drag)
                {
                    //||	Set the chat windows
                    var widget_bounds = NGUIMath.CalculateRelativeWidgetBounds(_alliance_chat_list[_alliance_chat_list.Count - 1].obj_transform);
                    var view_pos = _trans_list["alliance_item_list"].transform.localPosition;
                    view_pos.x = 0;
                    view_pos.z = 0;
                    view_pos.y = view_pos.y + _alliance_chat_list[_alliance_chat_list.Count - 1].obj_transform.localPosition.y + widget_bounds.size.y / 2 + widget_bounds.center.y;
                    view_pos.y -= _trans_list["alliance_chat_scroll_camera"].transform.GetComponent<BoxCollider>().size.y / 2;
                    var _spring = SpringPosition.Begin(_trans_list["alliance_chat_scroll_camera"].gameObject, view_pos, 13f);
                    _spring.worldSpace = false;
                }
            }
        }
    }

	/// <summary>
	/// Example: "Bob" gives "/Bob ", while null or empty gives an empty string, which clears the
	/// input.
	/// </summary>
	private string GetWispherPre(string alliance_name)
	{
		if(string.IsNullOrEmpty(alliance_name))
            return string.Empty;
		return "/" + alliance_name + " ";
	}
	
	/// <summary>
	/// Starts a whisper by putting the prefix into the world label and input. It then selects the
	/// input and calls OnClick so the input takes focus.
	/// </summary>
	private void view_world_wispher_button(Hashtable data)
	{
		var player_name = (string)data["wispher_name"];
		var insert = GetWispherPre(player_name);
		_trans_list["world_insert_label"].text = insert;
		
		_trans_list["world_input"].input.value = insert;
		
		UICamera.selectedObject = _trans_list["world_input"].gameObject;
		_trans_list["world_input"].input.OnClick();
	}
	
	/// <summary>
	/// Same as the world whisper button, on the alliance input and label.
	/// </summary>
	private void view_alliance_wispher_button(Hashtable data)
	{
		var player_name = (string)data["wispher_name"];
		var insert = GetWispherPre(player_name);
		_trans_list["alliance_insert_label"].text = insert;
		
		_trans_list["alliance_input"].input.value = insert;
		
		UICamera.selectedObject = _trans_list["alliance_input"].gameObject;
		_trans_list["alliance_input"].input.OnClick();
	}
	
	/// <summary>
	/// Highlights the button, then redraws through RecoverChatList, so data must carry "category".
	/// </summary>
	public void view_world_tab_btn(Hashtable data)
	{
        _group.ClickOnObject (_trans_list ["world_tab_btn"].transform);
        RecoverChatList(data);
	}

    public void view_alliance_tab_btn(Hashtable data)
    {
        _group.ClickOnObject(_trans_list["alliance_tab_btn"].transform);
        RecoverChatList(data);
    }
	
	/// <summary>
	/// When empty_text is true, the input is left as typed. For a whisper, the "/name " prefix is
	/// put back so the next line goes to the same player. Otherwise the value, default text and
	/// label are all cleared.
	/// </summary>
	public void view_world_send_btn(Hashtable data)
	{
        var empty_text = (bool)data["empty_text"];
        if (empty_text)
            return;
        var is_wispher = (bool)data["is_wispher"];
        if (is_wispher)
        {
            var insert = GetWispherPre((string)data["wispher_name"]);
            _trans_list["world_insert_label"].text = insert;
            _trans_list["world_input"].input.value = insert;
        }
        else
        {
            _trans_list["world_input"].input.value = string.Empty;
            _trans_list["world_input"].input.defaultText = string.Empty;
            _trans_list["world_insert_label"].text = string.Empty;
        }
	}

    public void view_alliance_send_btn(Hashtable data)
    {
        var empty_text = (bool)data["empty_text"];
        if (empty_text)
            return;
        var is_wispher = (bool)data["is_wispher"];
        if (is_wispher)
        {
            var insert = GetWispherPre((string)data["wispher_name"]);
            _trans_list["alliance_insert_label"].text = insert;
            _trans_list["alliance_input"].input.value = insert;
        }
        else
        {
            _trans_list["alliance_input"].input.value = string.Empty;
            _trans_list["alliance_input"].input.defaultText = string.Empty;
            _trans_list["alliance_insert_label"].text = string.Empty;
        }
    }
	
	/// <summary>
	/// Only the inputs are cleared and the tween reversed; item lists and their objects stay, so
	/// reopening redraws them.
	/// </summary>
	public override IEnumerator view_close(Hashtable data)
	{
		_trans_list["world_insert_label"].text = string.Empty;
		_trans_list["world_input"].input.value = string.Empty;
		_trans_list["alliance_insert_label"].text = string.Empty;
		_trans_list["alliance_input"].input.value = string.Empty;
		_ui_play_tween.Play (false);

		yield break;
	}
	
	/// <summary>
	/// Returns the item for the next message, always the list's last entry after this call.
	/// </summary>
	private ChatTranform GetChatTransform(Chat chat, int category)
	{
        List<ChatTranform> _list = null;
        string _path_name = string.Empty;
        if (category == 0)
        {
            _list = _world_chat_list;
            _path_name = "world_item_list";
        }
        else
        {
            _list = _alliance_chat_list;
            _path_name = "alliance_item_list";
        }

        // Below the cap, a new prefab instance is parented under the item list with identity
        // rotation, zero position and unit scale.
        if (_list.Count < _MAX_COUNT)
        {
            var instance = new ChatTranform();
            instance.chat = chat;
            var transform = ResourceManager.LoadInstantiate(prefabPath + "chat_message_item");
            instance.obj_transform = transform.transform;
            instance.obj_transform.parent = _trans_list[_path_name].transform;
            instance.obj_transform.localRotation = Quaternion.identity;
            instance.obj_transform.localPosition = Vector3.zero;
            instance.obj_transform.localScale = Vector3.one;
            _list.Add(instance);
        }
        else
        {
            //Remove Item
            var first_instance = _list[0];
            _list.RemoveAt(0);
            first_instance.chat = chat;
            _list.Add(first_instance);
        }
        return _list[_list.Count - 1];
	}
}
