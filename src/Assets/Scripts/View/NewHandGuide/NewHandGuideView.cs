/*
 * Runs a step-by-step tutorial overlay whose steps come from the GuidUtil passed in when the
 * window opens. view_open calls MoveToNextStep, which either finishes the guide or takes the next
 * step; InitCurStep then resets the panels and starts the caption coroutine and FindClickObj. Once
 * FindClickObj sets isNeedHandle, Update lays out a fake click button, arrow and mask over the
 * target every frame, or for a camera step tweens the scene camera and advances when the tween
 * ends. Button handlers move the guide forward, and FinishStage reports completion to the server,
 * sends analytics and broadcasts close, or opens an error window. The flags isNeedHandle,
 * moveSceneCamera and isClose are shared between Update, the coroutines and the handlers, and they
 * gate what each one does.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class NewHandGuideView : WindowBaseView {
	/// <summary>
	/// Short alias for the window's widget container; every widget lookup in this class goes
	/// through it by name or by GameObject.
	/// </summary>
	TransContainer m_wnd_list { get { return uit; } }
	//當前被引導的物件
	private GameObject clickObj;
	//引導定位的物件
	private GameObject handGuideObj;
	//界面的攝影機
	private Camera m_camera;
	//控制執行是否碰撞步驟
	private bool isNeedHandle;
	//引導管理
	private GuidUtil m_guideUtil;
	//當前的步驟
	private GuideStep curStep;
	
	//影像動畫
	private Animation people_anime;
	//場景攝影機
	private Transform m_sceneCamera;
	//ui的攝影機
	private Camera uiCamera;
	//移動場景的攝影機中
	private bool moveSceneCamera = false;
	//是否關閉面板 是 = true 否 = false
	private bool isClose = false;
	//攝影機到當前碰撞物件的方向向量
	private Vector3 arrow = Vector3.zero;
	//碰撞轉化成世界坐標
	private Vector3 mouse = Vector3.zero;
	
	public override void view_init(Hashtable argume) {
		m_CameraType = 85;
	}
	
	/// <summary>
	/// The caption Animation is switched off before the one-frame wait, so it stays off until
	/// SpeakeLabel switches it back on for a step that shows the caption.
	/// </summary>
	public override IEnumerator view_open (Hashtable argume){
		//取得影像動畫
		people_anime = Util.GetOneWidget<Animation>(m_wnd_list["new_hand_caption"].transform);
		//設置動畫關閉
		people_anime.enabled = false;
		//等一幀關閉動畫
		yield return new WaitForEndOfFrame();
		Util.SetActive(m_trans, true);
		// MoveToNextStep calls m_guideUtil.IsFinish right away, so the open arguments must hold a
		// GuidUtil under this key.
		m_guideUtil = (GuidUtil)argume["guide_util"];
		
		//正常進入引導
		isClose = false;
		//進程中直接進入下一步
		MoveToNextStep();
	}

	public override IEnumerator view_close(Hashtable argume){
		// Only hides the root; curStep, clickObj and the flags keep their values until the next
		// open or step.
		Util.SetActive(m_trans, false);
		yield break;
	}

    private void view_ui_mask_layer_hide(Hashtable argume)
    {
        // A tap on the mask closes the guide when the step has check false, advances when the
        // caption mode is 1, and does nothing otherwise.
        if (!curStep.check)
        {
            MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_close"), null);
        }
        else if (curStep.firstGuideModel == 1)
        {
            //第一個攻略下一步
            MoveToNextStep();
        }
    }

    //第一個攻略視窗的下一步
    private void view_new_hand_caption_next_button(Hashtable argume)
    {
        MoveToNextStep();
    }

    private void view_continue_button(Hashtable argume)
    {
        MoveToNextStep();
    }


    private void view_fake_click_button(Hashtable ht)
    {
        // The OnClick is forwarded to the real target only for a click step whose target has been
        // found; the guide advances in every case.
        if (curStep.isClick == 1 && clickObj != null)
            clickObj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        MoveToNextStep();
    }

    //第一下攻略的ok button
    private void view_new_hand_caption_ok_button(Hashtable argume)
    {
        MoveToNextStep();
    }
    //結束本次引導
    private void view_guide_finish(Hashtable argume)
    {
        StartCoroutine(FinishStage());
    }

	//每一楨都要找目標物件
	private void Update(){
		//不需要處理
		if (!isNeedHandle) {
			return;	
		}

		// Once FinishStage sets isClose, all per-frame layout stops.
		if(!isClose){

			string moveFuncName = curStep.act;
			switch(moveFuncName)
			{
				// A camera step starts its tween once; moveSceneCamera stays true until
				// MoveCameraCallBack, and the return skips the click layout for this step.
				case "MOVE_SCENE_CAMERA_OBJECT":
					if(moveSceneCamera == false)
					{
						SetCamaraMove();
					}
					return;	
					
			}


			if(curStep.isClick == 1 && clickObj != null){
				// The name "uiCamera" selects the UI camera from the manager; any other name is
				// looked up as a scene GameObject that carries the camera.
				if(curStep.uiCameraName == "uiCamera")
				{
					m_camera = UICameraManeger.GetInstance().GetUICamera();
				}else{
					m_camera = GameObject.Find(curStep.uiCameraName).transform.camera;
				}
				//啟動指標
				m_wnd_list["arrow_root"].active = true;
				//fake按鈕打開
				m_wnd_list["fake_click_button"].active = true;
				//防呆按鈕啟動
				m_wnd_list["mask_layer_root"].active = true;
				//讓防呆有淡入效果
				TweenAlpha.Begin(m_wnd_list["mask_layer_root"].gameObject, 0.15f, 1f);
				//大樓專用
				Bounds bounds = new Bounds();
				//大樓類名稱是以 ]place 結尾
				if(clickObj.name.EndsWith("]place"))
				{
					//取得抓取按鈕範圍
					bounds = NGUIMath.CalculateRelativeWidgetBounds(m_wnd_list[clickObj]["building"].transform);
					//取得當前物件的位置並將它從世界坐標轉成屏幕坐標
					arrow = m_camera.WorldToScreenPoint(m_wnd_list[clickObj]["building"].transform.position);
				}
				else
				{
					//取得抓取按鈕範圍
					bounds = NGUIMath.CalculateRelativeWidgetBounds(clickObj.transform);
					//取得當前物件的位置並將它從世界坐標轉成屏幕坐標
					arrow = m_camera.WorldToScreenPoint(clickObj.transform.position);
				}
				//取得當前Event system所屬的camera
				uiCamera = UICameraManeger.GetInstance().GetUICamera();
				//將屏幕坐標轉回當前camera座標
				mouse = uiCamera.ScreenToWorldPoint(arrow);
				m_wnd_list["fake_click_button"].transform.position = new Vector3(mouse.x,mouse.y,0);
				//設置防呆按鈕的碰撞區域
				m_wnd_list["fake_click_button"].boxcollider.center = bounds.center;
				// Size is the bounds divided by the camera's orthographic size plus 30 padding on
				// each axis, e.g. 200x80 bounds with size 2 gives 130x70.
				m_wnd_list["fake_click_button"].boxcollider.size = new Vector2((bounds.size.x / m_camera.orthographicSize) + 30f, bounds.size.y / m_camera.orthographicSize + 30f);
				//創造一個fake button的按鈕讓主按鈕可以調偏移值
				m_wnd_list["fake_click_button"]["button"].transform.localPosition = bounds.center;

				// SetArrow and SetMaskLayer read this tex_size and the child "button" position, so
				// both must be set before they run.
				m_wnd_list["fake_click_button"].tex_size = new Vector2(bounds.size.x / m_camera.orthographicSize + 30f, bounds.size.y / m_camera.orthographicSize + 30f);

				//設置指標
				SetArrow(m_wnd_list["fake_click_button"].transform);
				//設置遮罩
				SetMaskLayer(m_wnd_list["fake_click_button"].transform);
				
			}
			//不進行指示的動畫，直接顯示防呆按鈕
			else if(curStep.isClick == 0 && curStep.dizzyGuideName != string.Empty){
				// Looked up again every frame, so the layout follows the locator if it moves.
				handGuideObj = GameObject.Find(curStep.dizzyGuideName);
				if(curStep.uiCameraName == "uiCamera")
				{
					m_camera = UICameraManeger.GetInstance().GetUICamera();
				}else{
					m_camera = GameObject.Find(curStep.uiCameraName).transform.camera;
				}
				//關閉指標
				m_wnd_list["arrow_root"].active = false;
				//fake按鈕打開
				m_wnd_list["fake_click_button"].active = true;
				//防呆按鈕啟動
				m_wnd_list["mask_layer_root"].active = true;
				//讓防呆有淡入效果
				TweenAlpha.Begin(m_wnd_list["mask_layer_root"].gameObject, 0.15f, 1f);
				//取得當前物件的位置並將它從世界坐標轉成屏幕坐標
				arrow = m_camera.WorldToScreenPoint(handGuideObj.transform.position);
				//取得當前EvenSystem所屬的camera;
				uiCamera = UICameraManeger.GetInstance().GetUICamera();
				//將屏幕坐標轉回當前camera座標
				mouse = uiCamera.ScreenToWorldPoint(arrow);
				m_wnd_list["fake_click_button"].transform.position = new Vector3(mouse.x,mouse.y,0);
				Bounds bounds = new Bounds();
				//有定位物件
				if(curStep.dizzyGuideName != string.Empty)
				{
					bounds = NGUIMath.CalculateRelativeWidgetBounds(m_wnd_list[handGuideObj].transform);
				}
				//設置防呆按鈕的碰撞區域
				m_wnd_list["fake_click_button"].boxcollider.center = bounds.center;
				m_wnd_list["fake_click_button"].boxcollider.size = new Vector2((bounds.size.x / m_camera.orthographicSize) + 30f, bounds.size.y / m_camera.orthographicSize + 30f);
				//創造一個fake button的按鈕讓主按鈕可以調偏移值
				m_wnd_list["fake_click_button"]["button"].transform.localPosition = bounds.center;

				m_wnd_list["fake_click_button"].tex_size = new Vector2(bounds.size.x / m_camera.orthographicSize + 30f, bounds.size.y / m_camera.orthographicSize + 30f);
				//設置指標
				SetArrow(m_wnd_list["fake_click_button"].transform);
				//設置遮罩
				SetMaskLayer(m_wnd_list["fake_click_button"].transform);
			}
		}
	}

	//設置相機移動到下一個地點
	void SetCamaraMove(){
		// Set first so that Update, which runs every frame, does not start a second tween.
		moveSceneCamera = true;
		handGuideObj = GameObject.Find(curStep.dizzyGuideName);
		m_sceneCamera = GameObject.Find("sceneCamera").transform;
		Vector3 movePos = handGuideObj.transform.position;
		float halfCameraScreenHeight = m_sceneCamera.camera.orthographicSize;
		float halfCameraScreenWidth = m_sceneCamera.camera.aspect * halfCameraScreenHeight;
		Bounds mapBound = new Bounds();
		int mapPixel = 640;
		//取得的是世界coordinate
		BoxCollider fieldBoxCollider = new BoxCollider();
		SceneCamera sceneCamera = m_sceneCamera.GetComponent<SceneCamera>();
		fieldBoxCollider = sceneCamera.m_root_plane.GetComponent<BoxCollider>();
		//將世界的座標轉成畫素除以640是因為Map file pixel是640為基準
		mapBound.extents = fieldBoxCollider.size/mapPixel;
		mapBound.center = fieldBoxCollider.center;

		//movePos是(x,y)
		
		if (movePos.x < halfCameraScreenWidth - mapBound.extents.x)
			movePos.x = halfCameraScreenWidth - mapBound.extents.x;
		
		// With half-width 3 and extents.x 5, the four checks keep x within -2..2 and y within the
		// matching vertical range.
		if (movePos.x > mapBound.extents.x - halfCameraScreenWidth)
			movePos.x = mapBound.extents.x - halfCameraScreenWidth;
		
		if (movePos.y < halfCameraScreenHeight - mapBound.extents.y)
			movePos.y = halfCameraScreenHeight - mapBound.extents.y;
		
		if (movePos.y > mapBound.extents.y - halfCameraScreenHeight)
			movePos.y = mapBound.extents.y - halfCameraScreenHeight;


		movePos = m_sceneCamera.parent.InverseTransformPoint(movePos);

		//依距離計算移動時間
		float x = Mathf.Abs(movePos.x - m_sceneCamera.position.x);
		float y = Mathf.Abs(movePos.y - m_sceneCamera.position.y);
		
		float z = Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));
		// Duration is distance/1000 seconds, capped at 0.6; e.g. 300 units takes 0.3 s and 900
		// units takes 0.6 s.
		float speedTime = z / 1000;
		if(speedTime > 0.6f){
			speedTime = 0.6f;
		}
		// The target x and y are truncated to whole units, and the camera keeps its local z.
		TweenPosition cameraTween = TweenPosition.Begin(m_sceneCamera.gameObject, speedTime, new Vector3((int)movePos.x, (int)movePos.y, m_sceneCamera.localPosition.z));
		// The step advances by itself when the tween ends, with no input from the player.
		EventDelegate.Set(cameraTween.onFinished, MoveCameraCallBack);
	}

	/// <summary>
	/// Puts every widget into a known state for the new step; an isblack value other than 0 or 1
	/// leaves ui_mask_layer as it was.
	/// </summary>
	private void InitCurStep(GuideStep step) {
		//==================================  預設值  ====================================
		//預設防呆按鈕
		m_wnd_list["ui_mask_hide_all_event"].active = false;
		//預設不執行碰撞處理
		isNeedHandle = false;
		//預設第一個攻略關閉
		m_wnd_list["new_hand_caption"].active = false;

		//各步驟引導面板顯示方式
		if (step.isblack == 0)				//前遮罩無顯示,人物不顯示
		{
			//預設防呆按鈕
			m_wnd_list["ui_mask_layer"].active = false;
		}
		else if (step.isblack == 1)		//前遮罩有顯示,人物不顯示
		{
			//預設防呆按鈕
			m_wnd_list["ui_mask_layer"].active = true;
		}

		//第一個攻略面板不顯示時，隱藏
		if (step.firstGuideModel == 0)
		{
			//預設第一個攻略面板不顯示
			m_wnd_list["new_hand_caption"].active = false;
		}
		else if (step.firstGuideModel == 1)
		{
			//播放第一個攻略語音
			MusicManager.Play(Enum_Music.people_talk_music.ToString(), false ,1);

			// Caption modes 1 and 2 both show the speaker panel and block all input with
			// ui_mask_hide_all_event until SpeakeLabel lifts it; only mode 1 hides the ok button.
			m_wnd_list["new_hand_caption"].active = true;
			m_wnd_list["new_hand_caption_next_button"].active = false;

			// Uses curStep, which MoveToNextStep assigns before calling here, so it is the same
			// object as step.
			m_wnd_list["new_hand_desc"].text = DocmData.GetGuideLabel(curStep.caption);
			m_wnd_list["bg_people"].icon = step.iconName;
			m_wnd_list["bg_people"].limit_tex_size = 472f;
			m_wnd_list["new_hand_caption_ok_button"].active = false;
			//預設防呆按鈕
			m_wnd_list["ui_mask_hide_all_event"].active = true;
			StartCoroutine("SpeakeLabel");
		}
		else if (step.firstGuideModel == 2)
		{
			//播放第一個攻略語音
			MusicManager.Play(Enum_Music.people_talk_music.ToString(), false, 1);

			m_wnd_list["new_hand_caption"].active = true;
			m_wnd_list["new_hand_caption_next_button"].active = false;

			m_wnd_list["new_hand_desc"].text = DocmData.GetGuideLabel(curStep.caption);
			m_wnd_list["bg_people"].icon = step.iconName;
			m_wnd_list["bg_people"].limit_tex_size = 472f;
			m_wnd_list["new_hand_caption_next_button"].active = false;
			//預設防呆按鈕
			m_wnd_list["ui_mask_hide_all_event"].active = true;
			StartCoroutine("SpeakeLabel");
		}

		//==================================  初始化  ====================================
		//預設fake按鈕
		m_wnd_list["arrow_root"].active = false;
		m_wnd_list["fake_click_button"].active = false;
		//預設防呆按鈕
		m_wnd_list["mask_layer_root"].active = false;
		// Alpha starts at 0 so that the TweenAlpha in Update fades the mask in from invisible.
		m_wnd_list["mask_layer_root"].alpha = 0f;
		
		//預設開始抓取按鈕物件
		StartCoroutine("FindClickObj");
	}
	
	//等人物動畫播完後顯示下一步按鈕
	private IEnumerator SpeakeLabel() {
		//開啟影像播放
		people_anime.enabled = true;
		while (true) {
			yield return new WaitForSeconds(0.01f);
			//影像尚未撥放完畢
			if (people_anime.isPlaying || !m_wnd_list["new_hand_caption"].active) {
				continue;
			}
			m_wnd_list["new_hand_caption_next_button"].active = true;
			//預設防呆按鈕
			m_wnd_list["ui_mask_hide_all_event"].active = false;
			break;
		}
	}

	/// <summary>
	/// A non-click step needs no target, so handling turns on at once; otherwise it polls by name
	/// until the target exists, then narrows to a child path when subClick is set.
	/// </summary>
	private IEnumerator FindClickObj() {
		GameObject foundTarget = null;
		if (curStep.isClick == 0) {
			isNeedHandle = true;
			StopCoroutine("FindClickObj");
		}else{
			while (true) {
				foundTarget = null;
				//找到遊戲物件
				foundTarget = GameObject.Find(curStep.target);
				// The object found before the wait is the one used after it.
				yield return new WaitForSeconds(0.01f);
				//還沒找到目標物件
				if (foundTarget == null) continue;

				clickObj = foundTarget;
				if (curStep.subClick != string.Empty) {
					clickObj = Util.GetTrans(clickObj.transform, curStep.subClick).gameObject;
				}

				isNeedHandle = true;
				break;
			}
		}
	}
	
	//準備碰撞以進行下一步
	public void MoveToNextStep(){
		// IsFinish is checked before NextStep is asked for a step; isClose stops a second
		// FinishStage from starting once one is running.
		if (m_guideUtil.IsFinish()) {
			//尚未關閉時才結束引導
			if(isClose == false)
				StartCoroutine(FinishStage());
		}else{
			curStep = m_guideUtil.NextStep();
			InitCurStep (curStep);
		}
	}

	//結束本次引導
	public IEnumerator FinishStage(){
		//標記已關閉
		isClose = true;

		// Finishing sends the server the current guide step number, not the index of the last step
		// in this view.
		int step = GuideModel.GetCurGuidStep();

		//建立訊息
		MdNetParam param = GuideModel.Finish(step);
		//建立同步
		yield return StartCoroutine (NetProtocol.SyncRequest (param, true));
		//取得錯誤代碼
		int errcode = NetProtocol.GetErrCode(param, true);
		//成功
		if(errcode == 0){
			//如果剛剛結束第一次引導
			if(step == 1){
				// NotificationCtl listens for regist_user and sends the push token, so a player
				// who finishes the first guide has their token registered.
				MsgManager.Broadcast(MsgHelper.Action("system","regist_user"), new Hashtable());
			}
			//非必要的
			MdNetParam loadIapPromot = IapPromoteModel.RequestIapPromote();
			// These requests are started but not awaited, and their results do not change how the
			// finish goes.
			NetProtocol.AsyncRequest(loadIapPromot);
			//非必要的 聊天訊息
			MdNetParam loadChat = ChatModel.RequestGetMessage();
			NetProtocol.AsyncRequest(loadChat);
			//非必要的
			MdNetParam loadEvent = EventModel.RequestGetEvent();
			NetProtocol.AsyncRequest(loadEvent);
			//非必要的
			ReportModel.Initialize();
			//非必要的
			MailModel.Initialize();
            //完成引导事件
            FinishCallBack(step);
			
			//此时先关闭小手，high 层级界面引导可能会回到底层 
			MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_close"), null);
		}else{
			Hashtable arg = new Hashtable();
			arg.Add("content", DocmData.GetErrorDesc(errcode));
			arg.Add("status", 0);
			// The error dialog's commit action is this window's action_guide_finish.
			arg.Add("commit", MsgHelper.Action("NewHandGuide", "action_guide_finish"));
			MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), arg);
		}
		
	}
	
	/// <summary>
	/// Clears the camera flag before advancing, so the next camera step can start its own tween.
	/// </summary>
	private void MoveCameraCallBack()
	{
		moveSceneCamera = false;
		MoveToNextStep();
	}

	/// <summary>
	/// Tries right, down, left, then up, and takes the first side with 140 units free beyond the
	/// button edge; the arrow sits 70 past that edge.
	/// </summary>
	private void SetArrow(Transform trans){
		//取得按鈕位置
		Vector3 buttonOffset = m_wnd_list["fake_click_button"].transform.localPosition + m_wnd_list["fake_click_button"]["button"].transform.localPosition;
		//取得按鈕大小
		Vector3 buttonSize = m_wnd_list["fake_click_button"].tex_size;

		//方向判定
		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		//UI寬度
		float UiWidth = uiRoot.manualHeight * Screen.width / Screen.height / 2;
		//UI高度
		float UiHeight = uiRoot.manualHeight / 2;
		// Arrow placement is only for click steps; for non-click steps Update has already hidden
		// arrow_root.
		if (curStep.isClick == 1) {
			//判定是否成功
			bool isSuccess = false;
			//向右
			float rightArrow = buttonOffset.x + buttonSize.x / 2 + 140;
			// A button at x 400 with width 100 needs 590 < 568, which fails, so the down side is
			// tried next.
			if (rightArrow < UiWidth) {
				m_wnd_list["arrow_root"].transform.localPosition = new Vector3(buttonOffset.x + buttonSize.x / 2 + 70, buttonOffset.y, 0);
				m_wnd_list["arrow_root"].transform.eulerAngles = new Vector3(0, 0, -90);
				//標記判定完成
				isSuccess = true;
			}
			//向下
			if (isSuccess == false) {
				float downArrow = buttonOffset.y - buttonSize.y / 2 - 140;
				if (downArrow > -UiHeight) {
					m_wnd_list["arrow_root"].transform.localPosition = new Vector3(buttonOffset.x, buttonOffset.y - buttonSize.y / 2 - 70, 0);
					m_wnd_list["arrow_root"].transform.eulerAngles = new Vector3(0, 0, 180);
					//標記判定完成
					isSuccess = true;
				}

			}
			//向左
			if (isSuccess == false) {
				float leftArrow = buttonOffset.x - buttonSize.x / 2 - 140;
				if (leftArrow > -UiWidth) {
					m_wnd_list["arrow_root"].transform.localPosition = new Vector3(buttonOffset.x - buttonSize.x / 2 - 70, buttonOffset.y, 0);
					m_wnd_list["arrow_root"].transform.eulerAngles = new Vector3(0, 0, 90);
					//標記判定完成
					isSuccess = true;
				}

			}
			//向上
			if (isSuccess == false) {
				m_wnd_list["arrow_root"].transform.localPosition = new Vector3(buttonOffset.x, buttonOffset.y + buttonSize.y / 2 + 70, 0);
				m_wnd_list["arrow_root"].transform.eulerAngles = new Vector3(0, 0, 0);
			}
		}
	}

	//設置遮罩位置
	private void SetMaskLayer(Transform fakeBoxCollider)
	{
		//取得按鈕位置
		Vector3 buttonOffset = m_wnd_list["fake_click_button"].transform.localPosition + m_wnd_list["fake_click_button"]["button"].transform.localPosition;
		//取得按鈕大小
		Vector3 buttonSize = m_wnd_list["fake_click_button"].tex_size;

		int buttonOffsetX = (int)buttonOffset.x;
		int buttonOffsetY = (int)buttonOffset.y;

		//按鈕區域往外發射 (防呆)
		int halfButtonX = (int)(buttonSize.x / 2 + 0.5) + 50;
		// Half-sizes are rounded and padded, e.g. 130x90 gives halfButtonX 115 and halfButtonY 95.
		int halfButtonY = (int)(buttonSize.y / 2 + 0.5) + 50;

		//左側遮罩
		m_wnd_list["left_mask_layer"].transform.localPosition = new Vector3(buttonOffsetX - halfButtonX,0,0);
		//右側遮罩
		m_wnd_list["right_mask_layer"].transform.localPosition = new Vector3(buttonOffsetX + halfButtonX, 0, 0);
		//上側遮罩
		m_wnd_list["top_mask_layer"].transform.localPosition = new Vector3(buttonOffsetX - halfButtonX, buttonOffsetY + halfButtonY,0);
		// Top and bottom masks start at the left edge and take the padded width, keeping their own
		// height.
		m_wnd_list["top_mask_layer"].tex_size = new Vector2(halfButtonX*2,m_wnd_list["top_mask_layer"].tex_size.y);
		//下側遮罩
		m_wnd_list["bottom_mask_layer"].transform.localPosition = new Vector3(buttonOffsetX - halfButtonX, buttonOffsetY - halfButtonY, 0);
		m_wnd_list["bottom_mask_layer"].tex_size = new Vector2(halfButtonX * 2, m_wnd_list["bottom_mask_layer"].tex_size.y);

		//中心遮罩
		m_wnd_list["center_mask_layer"].transform.localPosition = new Vector3(buttonOffsetX - halfButtonX, buttonOffsetY + halfButtonY, 0);
		// The center mask covers exactly the padded rectangle, starting from its top-left corner.
		m_wnd_list["center_mask_layer"].tex_size = new Vector2(halfButtonX * 2, halfButtonY * 2);
	}

    private void FinishCallBack(int step)
    {
        // Only guide steps 1 to 3 have analytics events; any other step sends none.
        if (step == 1)
        {
            //新手
            AppsFlyer.TrackAction(MATEvent.FINISH_FIRST_GUIDE_STAGE);
            FlurryStat.TrackFacebookEvent(MATEvent.FINISH_FIRST_GUIDE_STAGE.ToString());
        }
        else if (step == 2)
        {
            //練武
            AppsFlyer.TrackAction(MATEvent.FINISH_ACADEMY_GUIDE_STAGE);
            FlurryStat.TrackFacebookEvent(MATEvent.FINISH_ACADEMY_GUIDE_STAGE.ToString());
        }
        else if (step == 3)
        {
            //開發
            AppsFlyer.TrackAction(MATEvent.FINISH_MILITARY_GUIDE_STAGE);
            FlurryStat.TrackFacebookEvent(MATEvent.FINISH_MILITARY_GUIDE_STAGE.ToString());
        }
    }

}
