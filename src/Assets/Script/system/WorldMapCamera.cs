/*
 * Pans and zooms a tile map by moving this object's own transform, which carries the orthographic
 * camera, using touch on Android and iPhone and the mouse on other platforms. InitWorldMap must
 * run first: it stores the grid size in static fields, captures the root and camera, builds the
 * layer masks and sets up the object pool and the bird and cloud animations. Each frame Update
 * skips presses that land on UI layers, then drags, pinch-zooms, or turns a short release into a
 * broadcast click message. LateUpdate then glides the root after a release and eases the zoom back
 * up. When the camera center moves far enough in cells, new map data is requested; when the root
 * drifts more than one cell from its last recalculation, the terrain and decoration creators
 * recompute their cells.
 */
using UnityEngine;
using System.Collections;

public class WorldMapCamera : MonoBehaviour {

	/// <summary>
	/// Grid size and cell size are overwritten by InitWorldMap and bound the root in CheckPosition;
	/// with 800 cells of width 120 the largest local x is 799*120 = 95880.
	/// </summary>
	public static float MAP_CELL_COUNT_WIDTH = 800;
	public static float MAP_CELL_COUNT_HEIGHT = 800;

	public static float CELL_WIDTH = 120;
	public static float CELL_HEIGHT = 80;

	/// <summary>
	/// Caps the world distance of one drag frame that counts toward m_speed_ in DragCamera.
	/// </summary>
	public static float m_drag_force_ = 0.2f;

	/// <summary>
	/// Set once a press drags, pinches or hits UI, so that the next release is not treated as a
	/// click; cleared when the fingers or mouse button are released.
	/// </summary>
	private static bool s_multi_touch_ = false;
	/// <summary>
	/// Set when a touch begins over a UI layer; Update then returns early every frame until no
	/// finger is down.
	/// </summary>
	private bool m_touch_on_block_ = false;
	private Camera m_ui_camera_;
	private int m_cullingMask_;
	/// <summary>
	/// Bit mask of the UI camera layers from CAMERA_BEGIN_LAYER up to, but not including,
	/// CAMERA_END_LAYER, built in InitWorldMap.
	/// </summary>
	private int m_no_block_culling_mask_;
	private Ray mRay;
	private RaycastHit hit;
	/// <summary>
	/// During a pinch, m_start_pos_ and m_start_pos0_ hold the screen positions of finger 0 and
	/// finger 1; m_last_pos_ is the previous drag point in screen pixels.
	/// </summary>
	private Vector2 m_start_pos_,m_start_pos0_,m_mid_pos_,m_last_pos_,m_last_pos2_;
	private bool m_isReleased;
	private bool mIsMoveAhead;
	private float m_speed_;
	private float m_cur_finger_dist_,m_last_finger_distance_,m_cur_camera_size_;
	/// <summary>
	/// m_c_ is finger 1 minus finger 0 when the pinch starts; its length is the baseline spread
	/// that ScaleAndMoveCamera compares against.
	/// </summary>
	private Vector2 m_world_pos_,m_c_;
	/// <summary>
	/// Summed screen movement of the current touch, used with m_drag_timer_ to tell a tap from a
	/// drag.
	/// </summary>
	private Vector2 m_delta_drag_=new Vector2();
	private float m_drag_timer_;
	/// <summary>
	/// World-space movement of the last drag frame; it stays zero when the pointer has not moved,
	/// and its direction sets the glide in LateUpdate.
	/// </summary>
	private Vector3 m_boundary=new Vector3();
	private Vector3 m_next_pos;
	private Vector3 m_local_next_pos;
	private Vector3 m_cpos_,m_cpos0_,m_cpos1_,m_c,m_cpos;
	private Vector3 m_cur_pos0_;
	private Vector2 m_offset_pos_,m_order_pos_;
	private Vector3 m_centerOrigal;

	public float touchClickThreshold = 40;
	public float touchClickTimehold = 0.2f;

	/// <summary>
	/// Static fields are initialized before instance fields, so this is 1 &lt;&lt; 9 = 512.
	/// </summary>
	private LayerMask m_layer= 1 << LAYER_MAP_BLOCK ;

	/// <summary>
	/// Glide distance is m_speed_ times this. Zoom is clamped in ScaleAndMoveCamera to between
	/// m_middle_scale_*0.7 = 0.42 and m_max_scale_, and LateUpdate eases any size below 0.6 toward
	/// 0.7.
	/// </summary>
	private float m_max_speed_ = 0.4f;
	private float m_middle_scale_ = 0.6f;
	private float m_max_scale_ = 1.0f;//缩放最大值
	private float m_scale_;
	/// <summary>
	/// Reused for drag broadcasts; "cur_pos" is removed before each Add because Hashtable.Add
	/// throws on an existing key.
	/// </summary>
	private System.Collections.Hashtable m_mapTaskTable_ = new System.Collections.Hashtable (10);

	private static int LAYER_MAP_BLOCK = 9; // 地图块图层

	/*++++++++++++++++地形数据更新++++++++++++++++++*/
	private Coord m_center_old_pos_ = new Coord();
	/// <summary>
	/// Update, CalculateNetGetDistance and the cell methods call TerrianCreator without a null
	/// check, so it must be assigned before the first frame.
	/// </summary>
	public static MapBlockCreate TerrianCreator;
	public static MapBlockCreate DecCreator;
	public static GameObjectPool FreeMapGobjPool ;

	private static Transform m_map_root_;
	private Touch m_touch_;
	private Camera m_mapCamera_;
	private float m_move_force_;
	private Vector2 m_now_pos_,m_begin_pos_,m_end_pos_;
	private CloudBirdAniControl m_birdAnidata_control_;
	private CloudBirdAniControl m_cloudAnidata_control_;
	private MapBlockControl m_block_control_;

	/// <summary>
	/// Must be called before Update runs, because m_map_root_, m_mapCamera_ and the two animation
	/// controls are only set here.
	/// </summary>
	public void InitWorldMap(int cell_width_count, int cell_height_count, int cell_width, int cell_height)
	{
		MAP_CELL_COUNT_WIDTH=cell_width_count;
		MAP_CELL_COUNT_HEIGHT=cell_height_count;
		CELL_WIDTH=cell_width;
		CELL_HEIGHT=cell_height;

		m_map_root_ = transform;
		if (m_mapCamera_ == null)
			m_mapCamera_ = camera;
		// sqrt(1040*1280) ≈ 1153.8; ScaleAndMoveCamera divides the change in finger spread by this
		// value.
		m_scale_ = Mathf.Sqrt(1040 * 1280);
		// Clicks only hit colliders on the map block layer, and only if this camera renders that
		// layer.
		m_cullingMask_ = m_mapCamera_.cullingMask & m_layer;
		m_ui_camera_ = UICameraManeger.GetInstance ().GetUICamera ();
		for(int i=UICameraManeger.CAMERA_BEGIN_LAYER;i<UICameraManeger.CAMERA_END_LAYER;i++)
		{
			m_no_block_culling_mask_ = 1 << i| m_no_block_culling_mask_;
		}
		// Baseline for the one-cell drift test at the end of Update; SetWorldMap resets it.
		m_centerOrigal = m_map_root_.localPosition;

		FreeMapGobjPool = new GameObjectPool();
		FreeMapGobjPool.Init(Util.GetTrans(m_map_root_.parent, "map_free_root"));
		if (TerrianCreator != null) {
			TerrianCreator.CalCellByCamera();
		}
		if (DecCreator != null)
			DecCreator.CalCellByCamera ();
		m_birdAnidata_control_ = new CloudBirdAniControl ();
		m_cloudAnidata_control_ = new CloudBirdAniControl ();
		// Area given to the bird and cloud controls, scaled by the orthographic size at init time.
		Vector2 cell_rect = new Vector2(960 * m_mapCamera_.orthographicSize, 640 * m_mapCamera_.orthographicSize);
		Transform bird_cloud_root = Util.GetTrans (m_map_root_.parent, "BirdCloudAniRoot");
		m_birdAnidata_control_.Init (bird_cloud_root,cell_rect,0,10,3,0.6f);
		m_cloudAnidata_control_.Init (bird_cloud_root, cell_rect,1,10,2,2);
	}
	#region WorldMapCameraController Logic

	void  Update (){
		if (m_ui_camera_ == null) {
			m_ui_camera_ = UICameraManeger.GetInstance ().GetUICamera ();
		}
		// Touch input on Android and iPhone, mouse input everywhere else.
		if(Application.platform == RuntimePlatform.Android || Application.platform== RuntimePlatform.IPhonePlayer)
		{
			if(Input.touchCount > 0)
			{
				m_touch_=Input.GetTouch(0);
				if(m_touch_.phase == TouchPhase.Began)
				{
					if(m_ui_camera_ != null)
					{
						mRay=m_ui_camera_.ScreenPointToRay(m_touch_.position);
						// A touch that begins on a UI collider resets the glide and locks out map
						// input until every finger lifts.
						if (Physics.Raycast (mRay, out hit, Mathf.Infinity, m_no_block_culling_mask_))
						{
							m_last_pos_=m_touch_.position;
							mIsMoveAhead=false;
							m_isReleased=false;
							m_speed_=0;
							s_multi_touch_=true;
							m_touch_on_block_=true;
							return;
						}
					}
				}
			}else
			{
				m_touch_on_block_=false;
			}
			if(m_touch_on_block_)
			{
				return;
			}
			if (Input.touchCount == 1)
			{
				m_isReleased=false;
				m_touch_ = Input.GetTouch (0);
				if (m_touch_.phase == TouchPhase.Began)
				{
					m_last_pos_=m_touch_.position;
					m_boundary=Vector3.zero;
					m_speed_=0;
					m_drag_timer_=0;
					m_delta_drag_=Vector2.zero; 
				}
				else if (m_touch_.phase == TouchPhase.Moved)
				{
					m_delta_drag_ += m_touch_.position - m_last_pos_;
					m_drag_timer_+=Time.deltaTime;
					// mIsMoveAhead is set during a pinch; resetting m_last_pos_ here stops the
					// drag from jumping from the old pinch point to the remaining finger.
					if(mIsMoveAhead)
					{
						m_last_pos_=m_touch_.position;
						mIsMoveAhead=false;
						m_isReleased=false;
						m_speed_=0;
					}
					s_multi_touch_=true;
					m_now_pos_=m_touch_.position;
					DragCamera();
				}
			}
			if(Input.touchCount==2)
			{
				s_multi_touch_=true;
				m_isReleased=false;
				mIsMoveAhead=true;
				// When a second finger lands, record the baseline spread and size; the world
				// midpoint keeps the camera's z so projecting it back to screen gives the pinch
				// center.
				if (Input.GetTouch (1).phase == TouchPhase.Began
				    || Input.GetTouch (0).phase == TouchPhase.Began) {
					m_start_pos_ = Input.GetTouch (0).position;
					m_cpos0_ = (Vector3)m_start_pos_;
					m_cur_camera_size_ = m_mapCamera_.orthographicSize;
					m_start_pos0_ = Input.GetTouch (1).position;
					m_cpos1_ = (Vector3)m_start_pos0_;
					m_cpos_ = (m_mapCamera_.ScreenToWorldPoint ((Vector3)m_start_pos_) + m_mapCamera_.ScreenToWorldPoint ((Vector3)m_start_pos0_)) / 2;
					m_cpos_ = new Vector3 (m_cpos_.x, m_cpos_.y, m_mapCamera_.transform.position.z);
					m_world_pos_ = (Vector2)m_mapCamera_.WorldToScreenPoint (m_cpos_);
					m_last_pos_ = m_world_pos_;
					m_c_ = m_start_pos0_ - m_start_pos_;
				}
				// Each move recomputes the spread vector into m_now_pos_; only its length is used
				// when rescaling.
				if (Input.GetTouch (0).phase == TouchPhase.Moved
				    || Input.GetTouch (1).phase == TouchPhase.Moved) {
					m_start_pos_ = Input.GetTouch (0).position;
					m_start_pos0_ = Input.GetTouch (1).position;
					m_c = (Vector3)m_start_pos_;
					m_cpos = (Vector3)m_start_pos0_;
					m_now_pos_ = m_start_pos0_ - m_start_pos_;
					ScaleAndMoveCamera ();
				}
			}
			if (Input.touchCount != 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled)
				{
					// The tap radius is at least touchClickThreshold pixels or 10% of screen
					// height; on a 1080-pixel-high screen that is 108 pixels.
					float touchThreshold = Mathf.Max (touchClickThreshold, Screen.height * 0.1f);
					if (!s_multi_touch_ || (m_delta_drag_.magnitude < touchThreshold && m_drag_timer_ < touchClickTimehold)) {
						//点击
						if (m_ui_camera_ != null) {
							mRay = m_mapCamera_.ScreenPointToRay (Input.GetTouch (0).position);
							if (Physics.Raycast (mRay, out hit, Mathf.Infinity, m_cullingMask_)) {

								// Colliders whose name contains "road" report their grandparent
								// transform as a map task; any other hit reports the collider's
								// object as a block.
								if(hit.collider.gameObject.name.Contains("road"))
								{
									System.Collections.Hashtable table = new System.Collections.Hashtable();
									table.Add("map_task",hit.collider.gameObject.transform.parent.parent);
									MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_map_task_click"), table);
								}
								else
								{
									System.Collections.Hashtable table = new System.Collections.Hashtable();
									table.Add("block",hit.collider.gameObject);
									MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_block_click"), table);
								}
					
							}
						}
					} else {
						// After a drag the flag is cleared only when one finger remains, so
						// lifting one finger of a pinch does not make the next release a click.
						if(Input.touchCount == 1)
						{
							s_multi_touch_ = false;
						}
					}
					m_delta_drag_ = Vector2.zero;
					m_drag_timer_ = 0;

				}
			} else
			{
				s_multi_touch_ = false;
			}

			//新数据的网络请求+游戏内移动位置经常，才开启这个;
			if(CalculateNetGetDistance())
			{
				LogicGetMapCell ();
				m_center_old_pos_ = TerrianCreator.GetCurCameraCenter();
			}
		} else {
			// Unlike the touch path, this test runs every frame with the cursor position, so
			// merely hovering over UI blocks map input.
			mRay = m_ui_camera_.ScreenPointToRay (Input.mousePosition);
			if (Physics.Raycast (mRay, out hit, Mathf.Infinity, m_no_block_culling_mask_)) {
				m_last_pos_ = Input.mousePosition;
				mIsMoveAhead = false;
				m_isReleased = false;
				m_speed_ = 0;
				s_multi_touch_ = true;
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				m_isReleased = false;
				m_last_pos_ = Input.mousePosition;
			}
			else if (Input.GetMouseButton (0)) {
				m_now_pos_ = Input.mousePosition;
				DragCamera ();
				// Drag broadcasts on the mouse path happen here; on touch, DragCamera sends them.
				if(m_boundary != Vector3.zero)
				{
					if(m_mapTaskTable_.Contains("cur_pos"))
					{
						m_mapTaskTable_.Remove("cur_pos");
					}
					m_mapTaskTable_.Add("cur_pos",TerrianCreator.GetCurCameraCenter());
					MsgManager.Broadcast(MsgHelper.Action("system", "action_camera_drag"), m_mapTaskTable_);
					s_multi_touch_=true;
				}
			}
			// The right button acts as a pinch anchored at the screen origin: the spread is the
			// mouse position vector, so moving away from the bottom-left corner zooms in.
			if (Input.GetMouseButtonDown (1)) {
				m_isReleased = false;
				m_start_pos_ = Vector2.zero;
				m_cur_camera_size_ = m_mapCamera_.orthographicSize;
				m_start_pos0_ = Input.mousePosition;
				m_cpos_ = (Vector3.zero + m_mapCamera_.ScreenToWorldPoint ((Vector3)m_start_pos0_)) / 2;
				m_cpos_ = new Vector3 (m_cpos_.x, m_cpos_.y, m_mapCamera_.transform.position.z);
				m_world_pos_ = (Vector2)m_mapCamera_.WorldToScreenPoint (m_cpos_);
				m_last_pos_ = m_world_pos_;
				m_c_ = m_start_pos0_ - m_start_pos_;
			} else if (Input.GetMouseButton (1)) {
				s_multi_touch_ = true;
				m_start_pos0_ = Input.mousePosition;
				m_now_pos_ = m_start_pos0_ - m_start_pos_;
				ScaleAndMoveCamera ();
			}

			if (Input.GetMouseButtonUp (0)) {
				if (!s_multi_touch_) {
					//点击
					mRay = m_mapCamera_.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (mRay, out hit, Mathf.Infinity, m_cullingMask_)) {

						if(hit.collider.gameObject.name.Contains("road"))
						{
							System.Collections.Hashtable table = new System.Collections.Hashtable();
							table.Add("map_task",hit.collider.gameObject.transform.parent.parent);
							MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_map_task_click"), table);
						}
						else
						{
							System.Collections.Hashtable table = new System.Collections.Hashtable();
							table.Add("block",hit.collider.gameObject);
							MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_block_click"), table);
						}
					}
				} else {
					s_multi_touch_ = false;
				}
			}

			//详细数据的网络请求,游戏内移动位置经常，才开启这个;
			if(CalculateNetGetDistance())
			{
				LogicGetMapCell ();
				m_center_old_pos_ = TerrianCreator.GetCurCameraCenter();
			}
		}
		// Once the root is more than one cell width or height from m_centerOrigal, the terrain and
		// decoration cells are recomputed.
		if(Mathf.Abs(m_map_root_.localPosition.x - m_centerOrigal.x) > CELL_WIDTH|| Mathf.Abs(m_map_root_.localPosition.y - m_centerOrigal.y) > CELL_HEIGHT)
		{
			SetWorldMap();
		}
	}


	/// <summary>
	/// Calculate the net get distance.
	/// </summary>
	/// <returns>The net get distance.</returns>
	private bool CalculateNetGetDistance()
	{
		// True when x grows by more than 4 cells, y by more than 5, or the squared distance
		// exceeds 25; moving 5 cells toward lower x gives 25 and returns false, while 6 gives 36
		// and returns true.
		Coord currentCenter = TerrianCreator.GetCurCameraCenter();
		float xDiff = currentCenter.x - m_center_old_pos_.x;
		float yDiff = currentCenter.y - m_center_old_pos_.y;
		if(xDiff > 4 || yDiff > 5 || xDiff * xDiff + yDiff * yDiff > 25)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs after Update so the release frame can use the speed and direction left by the last
	/// drag.
	/// </summary>
	void LateUpdate()
	{
		if(Application.platform == RuntimePlatform.Android||Application.platform== RuntimePlatform.IPhonePlayer)
		{
			if(Input.touchCount == 1)
			{
				m_touch_=Input.GetTouch(0);
				if(m_touch_.phase == TouchPhase.Ended)
				{
					m_isReleased=true;
					// The target lies opposite the last drag vector by speed*0.4; at 60 fps a
					// capped speed of 0.2/0.0167 ≈ 12 gives about 4.8 world units.
					m_move_force_=m_speed_*m_max_speed_;
					m_next_pos=m_map_root_.position - m_boundary.normalized*m_move_force_;
					m_local_next_pos =m_map_root_.parent.InverseTransformVector(m_next_pos);
				}
				if(mIsMoveAhead)
				{
					m_last_pos_=m_touch_.position;
					mIsMoveAhead=false;
					m_isReleased=false;
					m_speed_=0;
				}
			}
		}else {
			if (Input.GetMouseButtonUp (0)) {
				m_isReleased = true;
				m_move_force_ = m_speed_ * m_max_speed_;
				m_next_pos = m_map_root_.position - m_boundary.normalized * m_move_force_;
				m_local_next_pos = m_map_root_.parent.InverseTransformVector (m_next_pos);
			}
		}
		if(m_isReleased)
		{
			// Covers 5*deltaTime of the remaining gap each frame, stopping once x and y are both
			// within 0.01.
			m_map_root_.localPosition = Vector3.Lerp(m_map_root_.localPosition, m_local_next_pos, 5 * Time.deltaTime);
			if(CheckEqual(m_map_root_.localPosition, m_local_next_pos))
			{
				m_isReleased = false;
			}
			// Position is truncated toward zero every gliding frame, so the final values are whole
			// numbers.
			m_map_root_.localPosition=SetIntVector3(m_map_root_.localPosition);
			CheckPosition();
		}
		if(Application.platform == RuntimePlatform.Android||Application.platform== RuntimePlatform.IPhonePlayer)
		{
			// When fewer than two fingers are down, a zoom below m_middle_scale_ eases toward 0.7.
			if(Input.touchCount < 2 && m_mapCamera_.orthographicSize < m_middle_scale_)
			{
				m_mapCamera_.orthographicSize=Mathf.Lerp(m_mapCamera_.orthographicSize ,m_middle_scale_+0.1f, 4 * Time.deltaTime);
				CheckPosition();
			}
		}else
		{
			if (Input.GetMouseButton (1) == false && m_mapCamera_.orthographicSize < m_middle_scale_) {
				m_mapCamera_.orthographicSize = Mathf.Lerp (m_mapCamera_.orthographicSize, m_middle_scale_ + 0.1f, 4 * Time.deltaTime);
				CheckPosition ();
			}
		}
	}

	/// <summary>
	/// Projects the previous and current screen points to world space and moves the camera by the
	/// negative of their difference, so the map follows the pointer.
	/// </summary>
	void DragCamera()
	{
		m_cur_pos0_ = camera.ScreenToWorldPoint ((Vector3)m_now_pos_);
		m_next_pos = camera.ScreenToWorldPoint ((Vector3)m_last_pos_);
		m_boundary=m_cur_pos0_-m_next_pos;
		// Per-frame distance times 0.8, capped at m_drag_force_, divided by deltaTime; this gives
		// the speed used for the glide.
		m_speed_= Mathf.Min(m_boundary.magnitude*0.8f, m_drag_force_)/Time.deltaTime;
		m_map_root_.position=m_map_root_.position-m_boundary;
		m_last_pos_ = m_now_pos_;
		CheckPosition();
		if(Application.platform == RuntimePlatform.Android||Application.platform== RuntimePlatform.IPhonePlayer)
		{
			if(m_mapTaskTable_.Contains("cur_pos"))
			{
				m_mapTaskTable_.Remove("cur_pos");
			}
			m_mapTaskTable_.Add("cur_pos",TerrianCreator.GetCurCameraCenter());
			MsgManager.Broadcast(MsgHelper.Action("system", "action_camera_drag"), m_mapTaskTable_);
		}
	}
	/// <summary>
	/// Keeps the root inside the map: local x in 0 to (W-1)*CELL_WIDTH, local y in
	/// -(H-1)*CELL_HEIGHT to 0. The map therefore extends right and down from the origin; the sign
	/// tests use world position, while the clamps use local position.
	/// </summary>
	void CheckPosition()
	{
		if(m_map_root_.position.x < 0)
		{
			m_map_root_.localPosition = new Vector3(0, m_map_root_.localPosition.y, m_map_root_.localPosition.z);
		}
		else if(m_map_root_.localPosition.x > (MAP_CELL_COUNT_WIDTH-1)*CELL_WIDTH)
		{
			m_map_root_.localPosition = new Vector3((MAP_CELL_COUNT_WIDTH-1)*CELL_WIDTH, m_map_root_.localPosition.y, m_map_root_.localPosition.z);
		}

		if(m_map_root_.position.y < 0)
		{
			if(m_map_root_.localPosition.y < -(MAP_CELL_COUNT_HEIGHT-1)*CELL_HEIGHT)
			{
				m_map_root_.localPosition = new Vector3(m_map_root_.localPosition.x, -(MAP_CELL_COUNT_HEIGHT-1)*CELL_HEIGHT, m_map_root_.localPosition.z);
			}
		}else
		{
			m_map_root_.localPosition = new Vector3(m_map_root_.localPosition.x, 0, m_map_root_.localPosition.z);
		}
	}

	void ScaleAndMoveCamera()
	{
		// A spread growing from 300 to 390 pixels gives 90, delta 3, and a size of start -
		// 3*90/1153.8 ≈ start - 0.234. Because delta scales with the change, zoom speeds up as the
		// fingers move apart.
		m_cur_finger_dist_ = m_now_pos_.magnitude - m_c_.magnitude;
		float delta = Mathf.Abs(m_cur_finger_dist_ / 30);
		m_last_finger_distance_ = m_cur_camera_size_ - delta * (m_cur_finger_dist_ / m_scale_);
		if(m_last_finger_distance_ < m_middle_scale_ * 0.7f)
		{
			m_mapCamera_.orthographicSize = m_middle_scale_ * 0.7f;
		}
		else if(m_last_finger_distance_ > m_max_scale_)
		{
			m_mapCamera_.orthographicSize = m_max_scale_;
		}
		else
		{
			m_mapCamera_.orthographicSize = m_last_finger_distance_;
		}
		CheckPosition();
	}
	/// <summary>
	/// Moves the camera by how far the pinch midpoint has shifted on screen, plus the movement both
	/// fingers share.
	/// </summary>
	void ScaleMoveToword()
	{
		m_offset_pos_ =(Vector2) m_mapCamera_.WorldToScreenPoint(transform.position);
		m_order_pos_ = (Vector2)m_mapCamera_.WorldToScreenPoint(m_cpos_);
		m_offset_pos_ += m_order_pos_-m_world_pos_;
		
		// Per axis, if both fingers moved the same way, the smaller movement is added; for example
		// 10 and 4 give 4, and opposite signs give 0.
		float vector_x1=(m_cpos0_ - m_c).x;
		float vector_y1=(m_cpos0_ - m_c).y;
		float vector_x2=(m_cpos1_ - m_cpos).x;
		float vector_y2=(m_cpos1_ - m_cpos).y;
		float tempx=0;
		float tempy=0;
		if(vector_x1*vector_x2 > 0)
		{
			if(vector_x1>0)
			{
				tempx=vector_x1>vector_x2?vector_x2:vector_x1;
			}
			else
			{
				tempx=vector_x1>vector_x2?vector_x1:vector_x2;
			}
		}
		if(vector_y1*vector_y2 > 0)
		{
			if(vector_y1>0)
			{
				tempy=vector_y1>vector_y2?vector_y2:vector_y1;
			}
			else
			{
				tempy=vector_y1>vector_y2?vector_y1:vector_y2;
			}
		}
		
		m_offset_pos_.x+=tempx;
		m_offset_pos_.y+=tempy;
		
		transform.position=m_mapCamera_.ScreenToWorldPoint((Vector3)m_offset_pos_);
		CheckPosition();
		
	}

	/// <summary>
	/// Turns a screen point into a cell index in the root's parent space; y is negated because rows
	/// run downward. For example, x = 250 with cell width 120 gives ceil(2.08 - 0.5) = 2.
	/// </summary>
	private Vector2 ScreenPointToCellPos(Vector2 origin)
	{
		Vector3 point = camera.ScreenToWorldPoint(origin);
		Vector3 thisPos = m_map_root_.parent.InverseTransformPoint(point);

		int cellX = Mathf.CeilToInt(thisPos.x / TerrianCreator.CellWidth - 0.5f);
		int cellY = Mathf.CeilToInt(-thisPos.y / TerrianCreator.CellHeight - 0.5f);
		Vector2 cellpos = new Vector2(cellX, cellY);

		return cellpos;
	}

	/// <summary>
	/// Logics the get map cell.
	/// </summary>
	public void LogicGetMapCell()
	{
		// The top-left and bottom-right screen corners give the visible cell range that is
		// requested; the lake request takes the bottom-right corner with each axis capped at 799.
		m_birdAnidata_control_.GenerateItem (m_map_root_.localPosition);
		m_cloudAnidata_control_.GenerateItem (m_map_root_.localPosition);

		m_begin_pos_ = ScreenPointToCellPos (new Vector3 (0, (float)Screen.height, 0));
		m_end_pos_ = ScreenPointToCellPos (new Vector3 ((float)Screen.width, 0, 0));
		MapModel.Request((int)m_begin_pos_.x, (int)m_end_pos_.x, (int)m_begin_pos_.y, (int)m_end_pos_.y);
		int end_x = m_end_pos_.x > 799 ? 799 : (int)m_end_pos_.x;
		int end_y = m_end_pos_.y > 799 ? 799 : (int)m_end_pos_.y;
		MapCreater.RequestLake (new Coord(end_x, end_y));
	}

	public void LogicGetMapCellSelectCenter()
	{
		// Computes the visible range like LogicGetMapCell, but issues no request before
		// recomputing the cells.
		m_begin_pos_ = ScreenPointToCellPos (new Vector3 (0, (float)Screen.height, 0));
		m_end_pos_ = ScreenPointToCellPos (new Vector3 ((float)Screen.width, 0, 0));
		RecalUnderImme ();
	}

	/// <summary>
	/// Immes the update map cell select.
	/// </summary>
	private void ImmeUpdateMapCellSelect()
	{
		// Updates the terrain cells and then selects the center child, in that order.
		TerrianCreator.UpdateMapCell();
		TerrianCreator.SelectCenterChild();
	}

	public void RecalUnderImme()
	{
		SetWorldMap ();
	}

	/// <summary>
	/// Sets the world map.
	/// </summary>
	private void SetWorldMap()
	{
		// Recomputes terrain, moves the decoration layer, and resets the drift baseline used by
		// Update.
		TerrianCreator.CalCellByCamera ();
		SetWorldMapUnder ();
		m_centerOrigal = m_map_root_.localPosition;
	}

	/// <summary>
	/// Sets the world map under.
	/// </summary>
	public static void SetWorldMapUnder()
	{
		// Static so that it can be called without an instance; it relies on m_map_root_ having
		// been set by InitWorldMap.
		if (DecCreator != null) {
			DecCreator.transform.localPosition = m_map_root_.localPosition;
			DecCreator.CalCellByCamera ();
		}
	}

	/// <summary>
	/// Inits the camera position.
	/// </summary>
	/// <param name="m_crood_">Coordinate.</param>
	public void InitCameraPos(Coord m_crood_)
	{
		// Cell (1,1) maps to local (0,0); with 120x80 cells, (3,2) gives (240,-80). The Z value is
		// kept.
		m_map_root_.localPosition = new Vector3( (m_crood_.x - 1) * TerrianCreator.CellWidth , -(m_crood_.y-1)*TerrianCreator.CellHeight,m_map_root_.localPosition.z);
		if (TerrianCreator != null) {
			TerrianCreator.CalCellByCamera();
		}
		if (DecCreator != null)
			DecCreator.CalCellByCamera ();
	}

	/// <summary>
	/// Sets the int vector3.
	/// </summary>
	/// <returns>The int vector3.</returns>
	/// <param name="vecInput">Vec input.</param>
	private Vector3 SetIntVector3(Vector3 vecInput)
	{
		// Casting truncates toward zero, so -3.7 becomes -3 and 3.7 becomes 3.
		vecInput = new Vector3((int)vecInput.x, (int)vecInput.y, (int)vecInput.z);
		return vecInput;
	}
	/// <summary>
	/// Checks the equal.
	/// </summary>
	/// <returns><c>true</c>, if equal was checked, <c>false</c> otherwise.</returns>
	/// <param name="v1">V1.</param>
	/// <param name="v2">V2.</param>
	bool CheckEqual(Vector3 v1, Vector3 v2){
		if (Mathf.Abs (v1.x - v2.x) < 0.01f && Mathf.Abs(v1.y - v2.y) < 0.01f) {
			return true;
		}
		return false;
	}

	#endregion
}
