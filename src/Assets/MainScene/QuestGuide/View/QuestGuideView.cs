/*
 * Runs a step-by-step tutorial overlay. view_open takes a BaseGuideUtil from the hashtable, and
 * MoveToNextStep pulls steps from it until it reports finished; an invalid guide or a finished one
 * broadcasts the QuestGuide action_close message. For each step, InitCurStep sets up the caption
 * and mask, may switch scene or city base, then polls DelayInitCurStep until the scene matches the
 * step's culture_type. Depending on action_type, a coroutine then finds a named GameObject,
 * scrolls a list or panel, or lets Update start a camera move; scroll and camera steps advance on
 * their own, while click steps leave Update redrawing the highlight frame, arrow and mask around
 * the target every frame. m_bak_cur_step and m_is_already_find are the state all these stages
 * share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestGuideView : WindowBaseView 
{
	/// <summary>
	/// Short alias for the base view's uit container; widgets are looked up by name string, and in
	/// one place by a GameObject to reach that object's own children.
	/// </summary>
	TransContainer m_widgets { get { return uit; } }
	/*指引实现工具*/
	private BaseGuideUtil m_guide_util = null;
	/*备份当前的步骤*/
	private BaseGuideStep m_bak_cur_step = new BaseGuideStep();
	/*是否结束*/
	private bool m_is_finish = false;
	/*指引ID*/
	private int m_id = 0;
	/*指引类型*/
	private int m_quest_type = -1;
	/*是否已经找到指引点*/
	private bool m_is_already_find = false;
	/*找到的指引点对象*/
	private GameObject m_find_obj = null;
	/*做假需要点几下才结束的按钮*/
	private GameObject m_fake_click_button_obj = null;
	/*场景摄像机*/
	private Transform m_scene_camera_trans = null;
	/*3d摄像机的指代*/
	private Camera m_camera = null;
	/*NGUI的摄像机指代*/
	private Camera m_ngui_camera = null;
	/*摄像机是否在移动中*/
	private bool m_is_anim = false;
	/*当前指向的点位置*/
	private Vector3 m_cur_point_pos = Vector3.zero;
	/*3d的指向位置*/
	private Vector3 m_point_pos = Vector3.zero;




	/*
	 *初始化指引
	 * */
	public override void view_init (Hashtable ht)
	{
		// Sets the inherited camera type value; view_init does nothing else.
		m_CameraType = 85;
	}
	/*
	 *做一些初始化的工作
	 *
	 * */
	private void Init()
	{
		// Clears the camera-move flag so Update can start SetCamaraMove for the new guide's steps
		// 3 and 4; if it stayed true, no camera move would begin.
		m_is_anim = false;
	}

	/*
	 *打开这个窗体
	 *
	 * 传入参数进行检查
	 * */
	public override IEnumerator view_open (Hashtable ht)
	{
		// The window is shown before any check, so it stays visible until the close message is
		// handled, even for an invalid guide.
		Util.SetActive(m_trans , true);

		// Without a "guide_util" key nothing else is set, m_guide_util stays null and no step
		// starts.
		if(ht.ContainsKey("guide_util"))
		{
			m_guide_util = (BaseGuideUtil)ht["guide_util"];
			if(m_guide_util.IsInvalidGuide())
			{
				Debug.Log("[invalid guide]");
				MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
			}
			else
			{
				// Unboxing casts: "id" and "quest_type" must hold boxed ints or the cast throws;
				// they are read only by SetScrollCameraView to pick a list entry.
				m_id = (int)ht["id"];
				m_quest_type = (int)ht["quest_type"];
				
				Init();
				MoveToNextStep();
			}
		}
		yield break;
	}
	/*
	 *指引执行到下一步
	 *
	 * 指引暂时有3种类型，打开NGUI界面，移动3D摄像机，移动NGUI上的滚动条；指引显示羊皮纸类型，指向界面上的一个按钮
	 * */
	public void MoveToNextStep()
	{
		/*假如指引已经结束，则关闭*/
		if(m_guide_util.IsFinish())
		{
			// When m_is_finish is true a finished guide is left open; otherwise the close message
			// is broadcast.
			if(m_is_finish)
			{}
			else
			{
				Debug.Log("[quest guide finish]");
				MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
			}
		}
		else
		{
			// The step returned by NextStep becomes the shared m_bak_cur_step that Update,
			// DelayInitCurStep and the coroutines all read, so replacing it mid-coroutine changes
			// what they look for.
			m_bak_cur_step = m_guide_util.NextStep();
			InitCurStep(m_bak_cur_step);
		}
	}
	/*
	 *关闭窗体
	 * */
	public override IEnumerator view_close (Hashtable ht)
	{
		// Clearing the flag stops Update from drawing the overlay after close.
		m_is_already_find = false;
		Util.SetActive(m_trans , false);
		yield break;
	}
	/*
	 *关闭窗体中的遮罩层
	 * */
	public IEnumerator view_ui_mask_layer_hide(Hashtable ht)
	{
		// A forceCheck step ignores taps on the mask so the player has to finish it; on any other
		// step a tap on the mask aborts the whole guide.
		if(m_bak_cur_step.forceCheck)
		{}
		else
		{
			Debug.Log("[quest guide stop]");
			m_is_already_find = false;
			m_widgets["ui_mask_layer_hide"].active = false;
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
		}
		yield break;
	}

	/*
	 *做一次假的点击
	 * */
	void view_fake_click_button (Hashtable ht)
	{
		// Forwards OnClick to the real target; DontRequireReceiver means a target without that
		// handler raises no error. For click steps (0 to 2) this is the only way the guide
		// advances.
		m_fake_click_button_obj.SendMessage("OnClick" , SendMessageOptions.DontRequireReceiver);
		MoveToNextStep();
	}

	/*
	 *说明的下一步，关闭说明，指引的箭头保留
	 * */
	void view_new_hand_caption_next_button (Hashtable ht)
	{
		// Only hides the caption; the step is not advanced and the arrow and highlight stay.
		m_widgets["new_hand_caption"].active = false;
	}

	/*
	 *说明的确定，关闭说明，指引的箭头保留
	 * */
	void view_new_hand_caption_ok_button (Hashtable ht)
	{
		m_widgets["new_hand_caption"].active = false;
	}

	/*
	 *做一些每步的初始化工作
	 * */
	private void InitCurStep(BaseGuideStep a_step)
	{
		/*假如ID是没有找到的，则停止*/
		if(a_step.action_type == -1)
		{
			// An action_type of -1 marks a step the util could not resolve, so the guide closes
			// before any widget is reset.
			Debug.Log("[invalid quest guide]");
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
			return;
		}


		// Reset so Update stops framing the previous step's target until the new one is found.
		m_is_already_find  = false;

		m_widgets["new_hand_caption"].active = false;

		/*是否开场这个遮罩层*/
		m_widgets["ui_mask_layer"].active = m_bak_cur_step.blackLayer;

		// caption_type 0 hides the caption, 1 shows it with the Next button, 2 with the OK button;
		// any other value leaves it hidden from the line above.
		if(0 == m_bak_cur_step.caption_type)
		{
			m_widgets["new_hand_caption"].active = false;
		}
		else if(1 == m_bak_cur_step.caption_type)
		{
			MusicManager.Play(Enum_Music.people_talk_music.ToString(), false);
			m_widgets["new_hand_caption"].active = true;
			m_widgets["new_hand_desc"].text = DocmData.GetGuideLabel(m_bak_cur_step.labelId);
			m_widgets["bg_people"].icon = m_bak_cur_step.people;
			m_widgets["bg_people"].limit_tex_size = 472f;

			m_widgets["new_hand_caption_ok_button"].active = false;
			m_widgets["new_hand_caption_next_button"].active = true;
		}
		else if(2 == m_bak_cur_step.caption_type)
		{
			MusicManager.Play(Enum_Music.people_talk_music.ToString(), false);
			m_widgets["new_hand_caption"].active = true;
			m_widgets["new_hand_desc"].text = DocmData.GetGuideLabel(m_bak_cur_step.labelId);
			m_widgets["bg_people"].icon = m_bak_cur_step.people;
			m_widgets["bg_people"].limit_tex_size = 472f;

			m_widgets["new_hand_caption_next_button"].active = false;
			m_widgets["new_hand_caption_ok_button"].active = true;
		}

		// Arrow, fake button and mask stay hidden until Update positions them; alpha 0 lets
		// Update's TweenAlpha fade the mask in from transparent.
		m_widgets["arrow_root"].active = false;

		m_widgets["fake_click_button"].active = false;
		
		m_widgets["mask_layer_root"].active = false;
		m_widgets["mask_layer_root"].alpha = 0;

		// need_switch_culture 0 keeps the scene: on WorldMap the guide closes; in MainScene
		// culture_type 0 needs the guide wall base (switching there and reloading), and
		// culture_type 1 needs any other base or closes. Value 1 leaves MainScene for the world
		// map; 2 changes nothing.
		if(a_step.need_switch_culture == 0)
		{
			if(SceneManager.GetCurScene() == "WorldMap")
			{
				MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
				return;
			}
			else if(SceneManager.GetCurScene() == "MainScene")
			{
				switch(a_step.culture_type)
				{
				/*内政*/
				case 0:
					/*假如不是在内政城堡中*/
					if(CityModel.GetSceneBaseId()  != Const.g_wizard_guide_wall_id)
					{
						CityModel.SwitchBase(Const.g_wizard_guide_wall_id);
						MdUtil.SwitchToMainScene();
					}
					break;

				/*外交*/
				case 1:
					/*假如在初始化的内政城堡中*/
					if(CityModel.GetSceneBaseId() == Const.g_wizard_guide_wall_id)
					{
						Debug.Log("[guide close]");
						MsgManager.Broadcast(MsgHelper.Action("QuestGuide" , "action_close") , null);
						return;
					}
					break;

				/*历练*/
				case 2:
					break;
				}
			}
		}
		else if(a_step.need_switch_culture == 1)
		{
			if(SceneManager.GetCurScene() == "MainScene")
			{
				MdUtil.SwitchToWorldMap(0,0);
			}
		}
		else if(a_step.need_switch_culture == 2)
		{}

		// First call after 0.01 s, then every second until DelayInitCurStep cancels itself, which
		// gives the base or scene switch time to finish.
		InvokeRepeating("DelayInitCurStep" , 0.01f , 1f);
	}
	/*
	 *延迟初始化当前位置
	 * */
	private void DelayInitCurStep()
	{
		int current_base_id = CityModel.GetSceneBaseId();

		Debug.Log("[DelayInitCurStep]");
		// culture_type 0 needs the guide wall base, 1 any other base, 2 always matches; with any
		// other value polling keeps going.
		if(
				(
					(m_bak_cur_step.culture_type == 0) && (CityModel.GetSceneBaseId() == Const.g_wizard_guide_wall_id)
				)
				||
				(
					(m_bak_cur_step.culture_type == 1) && (CityModel.GetSceneBaseId() != Const.g_wizard_guide_wall_id)
				)
				||
				(
					(m_bak_cur_step.culture_type == 2)
				)
		)
		{
			CancelInvoke("DelayInitCurStep");
			Debug.Log("[DelayInitCurStep finish]");

			// Types 3 and 4 let Update start the camera move; 0 to 2 wait for FindClickObj; 6 and
			// 7 run coroutines that advance the guide themselves.
			switch(m_bak_cur_step.action_type)
			{
			case 3:
			case 4:
			case 5:
				m_is_already_find = true;
				break;

			/*找到要点击的目标对象*/
			case 0:
			case 1:
			case 2:
			{
				StartCoroutine("FindClickObj");
				break;
			}

			/*移动摄像机*/
			case 6:
				Debug.Log("[move scoll camera]:" + m_bak_cur_step.scrollCamera);
				StartCoroutine("SetScrollCameraView");
				break;

			/*滚屏面板*/
			case 7:
				{
					StartCoroutine("SetScrollPanel");
					break;
				}

			}
		}

	}
	/*
	 *滚屏面板
	 * */
	IEnumerator SetScrollPanel()
	{
		GameObject target_obj = null;
		// Polls every 0.01 s; GameObject.Find returns only active objects, so this waits until the
		// named object is active.
		while(null == target_obj)
		{
			target_obj = GameObject.Find(m_bak_cur_step.obj_name);
			yield return new WaitForSeconds(0.01f);
		}

		Vector3 bak_pos = target_obj.transform.localPosition;
		// The panel's local y and its clip offset y are set together so the visible region moves
		// with the content; param must parse as an int, or int.Parse throws, this coroutine stops
		// and the guide never advances.
		target_obj.transform.localPosition = new Vector3(bak_pos.x , m_bak_cur_step.scrollCameraPos , bak_pos.z);

		UIPanel target_obj_panel_parent = target_obj.GetComponent<UIPanel>();
		Vector2 bak_offest =  target_obj_panel_parent.clipOffset;
		target_obj_panel_parent.clipOffset = new Vector2(bak_offest.x , int.Parse(m_bak_cur_step.param));
		MoveToNextStep();
	}
	/*
	 *移动一个界面中的内容到固定的位置
	 * */
	IEnumerator SetScrollCameraView()
	{
		GameObject target_obj = null;
		while(null == target_obj)
		{
			target_obj = GameObject.Find(m_bak_cur_step.scrollCamera);
			yield return new WaitForSeconds(0.01f);
		}

		m_find_obj = target_obj;

		// index stays 0 for quest types 104 to 110 and unknown types, which touch no list and just
		// advance.
		int index = 0;

		switch(m_quest_type)
		{
		/*建筑*/
		case 101:
			index = BuildingModel.GetIndexInBuildingBriefListByID(m_id);
			Debug.Log("[index]" + index);
			// The owning view is reached from the found object through GetComponentInParent, and
			// PreviewIndex scrolls its list to m_id's entry.
			CreateBuildingView a_view = m_find_obj.transform.GetComponentInParent<CreateBuildingView>();
			Debug.Log("[find scoll camera]:" + a_view);
			a_view.m_building_list.PreviewIndex(index);
			break;

		/*前提研究*/
		case 102:
		/*建筑研究*/
		case 111:
			index = ResearchModel.GetIndexInResearchBriefListByID(m_id);
			Debug.Log("[index]" + index);
			ResearchView a_research_view = m_find_obj.transform.GetComponentInParent<ResearchView>();
			a_research_view.m_list_item_list.PreviewIndex(index);
			break;
			
		/*训练士兵*/
		case 103:
			index = TrainingModel.GetIndexInTroopBriefListByID(m_id);
			Debug.Log("[index]" + index);
			TrainView a_train_view = m_find_obj.transform.GetComponentInParent<TrainView>();
			a_train_view.m_train_troops_item_list.PreviewIndex(index);
			break;
			/*宝物系统各种*/
		case 104:
			break;

			/*宝石合成*/
		case 105:
			break;
			
			/*宝石追捧*/
		case 106:
			break;
			
			/*宝箱打开*/
		case 107:
			break;

			/*兵符装备*/
		case 109:
			break;

			/*兵符制作*/
		case 108:
			break;


			/*摆阵*/
		case 110:
			break;
		}

		MoveToNextStep();
	}
	/*
	 *找到目标对象
	 * */
	IEnumerator FindClickObj()
	{
		GameObject target_obj = null;
		while(null == target_obj)
		{
			target_obj = GameObject.Find(m_bak_cur_step.obj_name);
			yield return new WaitForSeconds(0.01f);
		}

		// This object is what the fake click forwards to and what Update frames.
		m_fake_click_button_obj = target_obj;

		/*屏蔽路径的寻找*/
		if(m_bak_cur_step.subClickObj != string.Empty)
		{
			// A non-empty subClickObj is a child path under the found object, and that child
			// replaces it as the target.
			m_fake_click_button_obj = Util.GetTrans(m_fake_click_button_obj.transform  , m_bak_cur_step.subClickObj).gameObject;
		}

		Debug.Log("[find]:" + target_obj);
		// Set only once the target is resolved, so Update starts drawing only then.
		m_is_already_find =  true;
	}

	/*
	 *每帧的刷新
	 * */
	void Update()
	{
		/*假如不能找到，则屏蔽一些行为*/
		if(!m_is_already_find)
			return;

		// Runs every frame; click steps re-place the overlay each frame so it follows a moving
		// target, and m_is_anim lets only one camera move run at a time.
		switch(m_bak_cur_step.action_type)
		{
		/*移动摄像机*/
		case 3:
		case 4:
			if(!m_is_anim)
			{
				StartCoroutine("SetCamaraMove");
			}
			break;

		case 0:
		case 1:
		case 2:
			if(null != m_fake_click_button_obj)
			{
				// "uiCamera" selects the shared UI camera; any other value is used as a GameObject
				// name whose camera projects the target.
				if(m_bak_cur_step.ngui_camera_tag == "uiCamera")
				{
					m_ngui_camera = UICameraManeger.GetInstance().GetUICamera();
				}
				else
				{
					m_ngui_camera = GameObject.Find(m_bak_cur_step.ngui_camera_tag).transform.camera;
				}

				m_widgets["arrow_root"].active = true;
				m_widgets["fake_click_button"].active = true;
				m_widgets["mask_layer_root"].active = true;
				TweenAlpha.Begin (m_widgets["mask_layer_root"].gameObject,0.15f,1.0f);

				Bounds bounds = new Bounds();


				// Objects whose name ends in "]place" are framed through their "building" child
				// rather than themselves.
				if(m_fake_click_button_obj.name.EndsWith("]place"))
				{
					bounds = NGUIMath.CalculateRelativeWidgetBounds (m_widgets[m_fake_click_button_obj]["building"].transform);
					m_cur_point_pos = m_ngui_camera.WorldToScreenPoint(m_widgets[m_fake_click_button_obj]["building"].transform.position);
				}
				else
				{
					bounds = NGUIMath.CalculateRelativeWidgetBounds (m_fake_click_button_obj.transform);
					m_cur_point_pos = m_ngui_camera.WorldToScreenPoint(m_fake_click_button_obj.transform.position);
				}

				// The target's screen point is mapped back through the UI camera, under which the
				// overlay lives, so it lands over targets drawn by another camera.
				m_camera = UICameraManeger.GetInstance().GetUICamera();
				m_point_pos = m_camera.ScreenToWorldPoint(m_cur_point_pos);

				m_widgets["fake_click_button"].transform.position = new Vector3(m_point_pos.x ,m_point_pos.y, 0);
				m_widgets["fake_click_button"].boxcollider.center = bounds.center;
				m_widgets["fake_click_button"].boxcollider.size = bounds.size;
				m_widgets["fake_click_button"]["button"].transform.localPosition = bounds.center;

				/*判断是灰色层有滚屏还是没有*/
				if(m_bak_cur_step.ngui_camera_tag.Contains("scroll_camera"))
				{
					// Bounds are divided by the orthographic size and padded by 20; bounds 200 by
					// 80 with size 1 give 220 by 100.
					m_widgets["fake_click_button"].tex_size = new Vector2(bounds.size.x / m_camera.orthographicSize + 20,bounds.size.y / m_camera.orthographicSize + 20);			
				}
				else
				{
					m_widgets["fake_click_button"].tex_size = new Vector2(bounds.size.x / m_ngui_camera.orthographicSize + 20,bounds.size.y / m_ngui_camera.orthographicSize + 20);			
				}



				// Both read the fake button position and tex_size set just above, so they must run
				// after them.
				SetArrow(m_widgets["fake_click_button"].transform);
				SetMaskLayer(m_widgets["fake_click_button"].transform);
			}



			break;
			
		default:
			Debug.LogError("[dft action type]:" + m_bak_cur_step.action_type);
			break;
		}
	}

	/*
	 *设置一下摄像机的移动
	 * */
	IEnumerator SetCamaraMove()
	{
		// Set before the wait so Update does not start another coroutine each frame while the
		// target is being found.
		m_is_anim = true;

		m_fake_click_button_obj = null;
		while(null == m_fake_click_button_obj)
		{
			m_fake_click_button_obj = GameObject.Find(m_bak_cur_step.obj_name);
			yield return new WaitForSeconds(0.01f);
		}

		m_scene_camera_trans = GameObject.Find("sceneCamera").transform;
		
		Vector3 targetPosition = m_fake_click_button_obj.transform.position;
		
		float verticalSize = m_scene_camera_trans.camera.orthographicSize;
		float horizontalSize = m_scene_camera_trans.camera.aspect * verticalSize;
		Bounds bounds = new Bounds();
		int playableScreenSize=640;
		BoxCollider m_boundry = new BoxCollider();
		SceneCamera temp_scene_camera = m_scene_camera_trans.GetComponent<SceneCamera>();

		m_boundry=temp_scene_camera.m_root_plane.GetComponent<BoxCollider>();
		
		// Extents are the root plane collider size divided by 640; x and y are clamped first to
		// the lower limit, then to the upper one, so the upper wins if they cross.
		bounds.extents=m_boundry.size/playableScreenSize; 		
		bounds.center=m_boundry.center;
		
		if(targetPosition.x < (horizontalSize - bounds.extents.x))
			targetPosition.x = (horizontalSize - bounds.extents.x);
		
		if(targetPosition.x > (bounds.extents.x - horizontalSize))
			targetPosition.x = (bounds.extents.x - horizontalSize);
		
		if(targetPosition.y < (verticalSize - bounds.extents.y))
			targetPosition.y = (verticalSize - bounds.extents.y);
		
		if(targetPosition.y > (bounds.extents.y - verticalSize))
			targetPosition.y = (bounds.extents.y - verticalSize);
		
		// Duration is distance / 1000 in the camera parent's space, capped at 0.6 and raised to
		// 0.05 if zero: 300 gives 0.3 s, 1200 gives 0.6 s.
		Vector3 target_pos = m_scene_camera_trans.parent.InverseTransformPoint(targetPosition);
		float target_width=Mathf.Abs(target_pos.x-m_scene_camera_trans.localPosition.x);
		float target_height=Mathf.Abs(target_pos.y-m_scene_camera_trans.localPosition.y);
		float distance=Mathf.Sqrt(Mathf.Pow(target_width,2) + Mathf.Pow (target_height,2));
		float duration=distance/1000;
		
		if(duration > 0.6f)
		{
			duration=0.6f;
		}
		if(duration == 0)
		{
			duration=0.05f;
		}

		// Target x and y are truncated to ints and z is kept; the onFinished callback clears
		// m_is_anim and advances the step.
		TweenPosition tween = TweenPosition.Begin (m_scene_camera_trans.gameObject,duration,new Vector3((int)target_pos.x , (int)target_pos.y , m_scene_camera_trans.localPosition.z));
		EventDelegate.Set(tween.onFinished , MoveCameraCallBack);
	}
	/*
	 *移动摄像机的回调
	 * */
	void MoveCameraCallBack()
	{
		m_is_anim = false;
		MoveToNextStep();
	}

	/*
	 *设置一下箭头的位置和方向
	 * */
	void SetArrow(Transform parent_obj)
	{
		Vector3 center_position = m_widgets["fake_click_button"].transform.localPosition + m_widgets["fake_click_button"]["button"].transform.localPosition;
		Vector3 tex_size = m_widgets["fake_click_button"].tex_size;
		UIRoot a_root_ui = NGUITools.FindInParents<UIRoot>(gameObject);
		// Integer half-screen extents: manualHeight 640 on a 1136 by 640 screen gives 568 wide and
		// 320 high.
		float width_height = a_root_ui.manualHeight * Screen.width / Screen.height / 2;
		float height = a_root_ui.manualHeight / 2;

		// Tries right, down, left, then up as fallback, taking the first side with 140 of room;
		// the arrow sits 70 beyond the frame edge. Center x 0 and width 200 give right_x 240 <
		// 568, so the arrow goes right at x 170, rotated -90.
		if(m_bak_cur_step.action_type == 0 || m_bak_cur_step.action_type == 2 || m_bak_cur_step.action_type == 1)
		{
			bool is_set = false;

			float right_x = center_position.x + tex_size.x / 2 + 140;
			float down_y = center_position.y - tex_size.y / 2 - 140;
			float left_x = center_position.x - tex_size.x / 2 - 140;
			float up_y = center_position.y + tex_size.y / 2 + 140;

			/*向右*/
			if(right_x < width_height)
			{
				m_widgets["arrow_root"].transform.localPosition = new Vector3(center_position.x + tex_size.x  / 2  + 70 , center_position.y , 0);
				m_widgets["arrow_root"].transform.eulerAngles = new Vector3(0 ,0, -90);

				is_set = true;
			}
			if(!is_set)
			{
				/*向下*/
				if(down_y > (0 - height))
				{
					m_widgets["arrow_root"].transform.localPosition = new Vector3(center_position.x , center_position.y - tex_size.y  / 2 - 70 , 0);
					m_widgets["arrow_root"].transform.eulerAngles = new Vector3(0 ,0, 180);

					is_set = true;
				}
			}
			if(!is_set)
			{
				/*向左*/
				if(left_x > (0 - width_height))
				{
					m_widgets["arrow_root"].transform.localPosition = new Vector3(center_position.x - tex_size.x / 2 - 70 , center_position.y , 0);
					m_widgets["arrow_root"].transform.eulerAngles = new Vector3(0 ,0, 90);

					is_set = true;
				}
			}
			if(!is_set)
			{
				/*向上*/
				m_widgets["arrow_root"].transform.localPosition = new Vector3(center_position.x  , center_position.y + tex_size.y  / 2 + 70 , 0);
				m_widgets["arrow_root"].transform.eulerAngles = new Vector3(0 ,0, 0);
			}
		}
	}

	/*
	 *设置遮罩层
	 * */
	void SetMaskLayer(Transform parent_obj)
	{
		Vector3 center_position = m_widgets["fake_click_button"].transform.localPosition + m_widgets["fake_click_button"]["button"].transform.localPosition;
		Vector3 tex_size = m_widgets["fake_click_button"].tex_size;
		int center_pos_x = (int)center_position.x;
		int center_pos_y = (int)center_position.y;
		int size_x = (int)tex_size.x;
		int size_y = (int)tex_size.y;
		// Half sizes are rounded and given a 50 margin: tex 220 by 100 gives 160 and 100.
		int half_size_x = (int)(tex_size.x / 2 + 0.5) + 50;
		int half_size_y = (int)(tex_size.y / 2 + 0.5) + 50;

		/*左*/
		m_widgets["left_mask_layer"].transform.localPosition = new Vector3(center_pos_x - half_size_x, 0 , 0);
		/*右*/
		m_widgets["right_mask_layer"].transform.localPosition = new Vector3(center_pos_x + half_size_x, 0 , 0);
		/*上*/
		m_widgets["top_mask_layer"].transform.localPosition = new Vector3(center_pos_x - half_size_x, center_pos_y + half_size_y , 0);
		// Top, bottom and center strips are 2 * half_size_x wide so they span the gap between the
		// left and right strips.
		m_widgets["top_mask_layer"].tex_size = new Vector2(2 * half_size_x , m_widgets["top_mask_layer"].tex_size.y);
		/*下*/
		m_widgets["bottom_mask_layer"].transform.localPosition = new Vector3(center_pos_x - half_size_x, center_pos_y - half_size_y , 0);
		m_widgets["bottom_mask_layer"].tex_size = new Vector2(2 * half_size_x , m_widgets["bottom_mask_layer"].tex_size.y);
		/*中*/
		m_widgets["center_mask_layer"].transform.localPosition = new Vector3(center_pos_x - half_size_x, center_pos_y + half_size_y , 0);
		m_widgets["center_mask_layer"].tex_size = new Vector2(2 * half_size_x , 2 * half_size_y);
	}
}
