/*
 * Drives an orthographic scene camera from touch input on iOS and Android and from the mouse on
 * other platforms. In Update, a one-finger or left-button drag pans the camera through DragCamera.
 * Two fingers, or the right button, zoom about a pivot through ScaleAndMoveCamera and
 * ScaleMoveToword. A short tap raycasts the scene layer and broadcasts a message for the collider
 * it hits. LateUpdate runs after Update each frame: it carries on a drag as an inertial glide,
 * eases the orthographic size back into range, and refreshes the background effects once the view
 * has changed enough. InitSceneCamera must succeed first, because both update methods return until
 * isInited is set, and the cloud controllers come from InitBirdCloud.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SceneCamera : MonoBehaviour
{
    /// <summary>
    /// Minimum pixel movement that still counts as a tap. The release check uses the larger of this
    /// and 10% of the screen height, so on a 1080-pixel-high screen the threshold is 108.
    /// </summary>
    public float touchClickThreshold = 40;
    /// <summary>
    /// A release counts as a tap only if the time summed over Moved phases stays below this many
    /// seconds.
    /// </summary>
    public float touchClickTimehold = 0.2f;

    /// <summary>
    /// Summed over every Moved phase of a single finger, and cleared on Began and on release.
    /// </summary>
    private Vector2 m_touchDiff = Vector2.zero;//用于检测触摸是拖动还是点击
    /// <summary>
    /// Layer index of the scene. The default bod_cameraMask is 1 &lt;&lt; 8 = 256.
    /// </summary>
    private static int pm_mask_scene = 8;
    /// <summary>
    /// Multiplies the last drag speed to give the glide distance. A speed of 1.2 units per second
    /// gives a glide of 0.48 units.
    /// </summary>
    private float determinde = 0.4f;

    /// <summary>
    /// 最大伸缩
    /// </summary>
    private float minCameraSize = 1f;
    /// <summary>
    /// Treats the numeric value of m as a layer index, not a bit mask, so a value of 9 gives mask
    /// 512. InitSceneCamera copies this mask into the camera, so this call only affects culling if
    /// it comes before init.
    /// </summary>
    public void SetLayer(LayerMask m)
    {
        bod_cameraMask = (LayerMask)(1 << (int)m);
    }
    /// <summary>
    /// 最小伸缩
    /// </summary>
    private float maxCameraSize = 1.7f;
    /// <summary>
    /// Local camera position at the last background refresh. LateUpdate refreshes again when x or y
    /// drifts 5 or more units from it.
    /// </summary>
    private Vector2 ofView = new Vector2(0, 0);
    /// <summary>
    /// Orthographic size at the last background refresh. A change of 0.1 or more triggers another
    /// refresh.
    /// </summary>
    private float viewSize = 1f;
    /// <summary>
    /// The order matters here: m_camera must be assigned before SetCameraSize reads it, and
    /// losertRGB must be set before CalBounds divides by it.
    /// </summary>
    public void InitSceneCamera(GameObject obj)
    {
        m_root_plane = obj;
        thisTransform = transform;
        if (this.m_camera == null)
        {
            this.m_camera = camera;
        }
        this.losertRGB = 640;
        SetCameraSize();
        // Evaluates to about 1153.8. ScaleAndMoveCamera divides the finger-spread change by this
        // value.
        this.sqrt = Mathf.Sqrt(1280 * 1040);
        //计算场景bound
        if (m_root_plane != null) { CalBounds(m_root_plane); }
        // The camera renders only the scene mask. ANDing that mask with itself leaves the tap
        // raycast mask equal to bod_cameraMask.
        m_camera.cullingMask = (int)bod_cameraMask;
        this.mCullingMask_scene2 = m_camera.cullingMask & (int)bod_cameraMask;
        this.m_UICamera = UICameraManeger.GetInstance().GetUICamera();
        // Collects the UI layers from the begin layer (inclusive) up to the end layer (exclusive).
        // A UI-camera raycast that hits any of these layers blocks scene input for that gesture.
        for (int i = UICameraManeger.CAMERA_BEGIN_LAYER; i < UICameraManeger.CAMERA_END_LAYER; i++)
        {
            allMask |= (1 << i);
        }
        // Walks from the camera up through its parents and stops at the first name that ends with
        // the scene sign. That name, with the sign removed, becomes the message target. If no
        // parent matches, isInited stays false and the camera ignores all input.
        for (Transform t = thisTransform; t != null; t = t.parent)
        {
            if (t.name.EndsWith(SceneManager.SceneSign))
            {
                pluginName = t.name.Replace(SceneManager.SceneSign, string.Empty);
                break;
            }
        }

        if (string.IsNullOrEmpty(pluginName))
        {
            Debuger.LogError("[InitSceneCamera error.] plugin empty.");
        }
        else
        {
            isInited = true;
        }
    }

    public void InitBirdCloud()
    {
        // Both controllers share the cloud root found under the parent. LateUpdate calls
        // GenerateItem on them, so this method has to run before the first background refresh.
        OceanCloud = new CloudBirdAniControl();
        BirdCloud = new CloudBirdAniControl();
        // The background size scales with the current zoom. At size 1.2 it is 1152 by 768.
        Vector2 bgSize = new Vector2(960 * camera.orthographicSize, 640 * camera.orthographicSize);
        Transform cloudRoot = Util.GetTrans(transform.parent, "BirdCloudAniRoot");
        OceanCloud.Init(cloudRoot, bgSize, 0, 4, 1, 1f);
        BirdCloud.Init(cloudRoot, bgSize, 1, 5, 2, 4f);
    }


    /// <summary>
    /// 加入需要被射线检查的摄象机掩码
    /// </summary>
    public void AddCameraMask(int mask)
    {
        // ORs bits into the mask, so these layers also block scene input in Update's UI raycasts.
        allMask |= mask;
    }

    #region 属性定义处


    private RaycastHit hit;

    /// <summary>
    /// Only extents and center are set. CheckPosition reads only extents, so its clamp is symmetric
    /// about the origin.
    /// </summary>
    private Bounds bound;

    /// <summary>
    /// Holds two meanings: during a drag it is the world point under the previous finger position,
    /// and after release it is the glide target.
    /// </summary>
    private Vector3 worldPoint;
    private Vector3 prePoint;

    /// <summary>
    /// World units per second of the last drag frame, later turned into the glide distance.
    /// </summary>
    private float speed;

    /// <summary>
    /// World displacement of the last drag step. Its direction sets the direction of the glide.
    /// </summary>
    private Vector3 delPos;

    private Transform thisTransform;


    //摄象机遮罩(只跟踪场景层的物体)
    private LayerMask bod_cameraMask = (LayerMask)(1 << pm_mask_scene);
    //最终的遮罩
    private int mCullingMask_scene2;
    private int allMask;

    private bool isLerping = false;

    private float speedMagnitude;
    private Vector2 pos0;
    private Vector2 pos1;

    private Camera m_camera;

    /// <summary>
    /// Static, so every instance shares it. Once it is true, a release is not taken as a plain tap.
    /// </summary>
    private static bool bg_isMoved;
    /// <summary>
    /// Set when a touch begins over UI, which stops the next release from raycasting the scene.
    /// </summary>
    private static bool isTouch;

    /// <summary>
    /// Orthographic size captured when a pinch starts. Each pinch frame computes the new size from
    /// this value, not from the previous frame's size.
    /// </summary>
    private float orthographicSize;
    /// <summary>
    /// Half the visible height and width in world units. SetCameraSize refreshes them after any
    /// zoom.
    /// </summary>
    private float halfHeight, halfWidth;

    private int losertRGB;

    public GameObject m_root_plane;
    private Camera m_UICamera;
    private Ray ray;
    private Vector2 m_downPosition;
    private Vector2 m_curPosition;
    private Vector2 m_fartoucleftPos;
    private Vector2 m_farTouchRightPos;
    private Vector2 m_fardistancePos;
    private Vector2 m_neardistancePos;
    private Vector2 m_midPoint;
    private Vector2 guessMidPos;
    private Vector2 m_lastMidPos;
    /// <summary>
    /// These four fields hold screen positions of the two fingers: the two "pre" fields at pinch
    /// start, the two "after" fields at the latest move.
    /// </summary>
    private Vector3 prefarWorldPos;
    private Vector3 prelastWorldPos;
    private Vector3 afterfarWorldPos;
    private Vector3 afterlastWorldPos;

    private Touch meTouch;
    /// <summary>
    /// Set during a pinch so the next one-finger move re-anchors m_curPosition to the finger.
    /// Without it, m_curPosition would still hold the pinch midpoint and the camera would jump.
    /// </summary>
    private bool canMoveTowordPoint;
    /// <summary>
    /// Stays true from a touch that began over UI until every finger lifts, and blocks all scene
    /// gestures while true.
    /// </summary>
    private bool isMutiTouch;
    private float touchTime;
    private float calzoomSize;
    private float adjustMoveDis;
    private float meDistance;
    private const float pinchRatio = 30;
    private string pluginName;
    private CloudBirdAniControl OceanCloud;
    private CloudBirdAniControl BirdCloud;
    /// <summary>
    /// World midpoint of the two fingers at pinch start, with z set to the camera's z. This is the
    /// pivot that zooming keeps fixed on screen.
    /// </summary>
    private Vector3 prefarWorldPos2;
    private float sqrt;


    private bool isInited;
    private static Transform preFocusItem;
    #endregion

    void Update()
    {
        if (!isInited)
        {
            return;
        }

        // The UI camera may not exist at init, so the lookup is retried every frame until one is
        // found.
        if (m_UICamera == null)
        {
            m_UICamera = UICameraManeger.GetInstance().GetUICamera();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount != 0)
            {
                this.meTouch = Input.GetTouch(0);
                // Only the Began phase is tested. A gesture that starts over UI stays owned by the
                // UI until all touches end.
                if (this.meTouch.phase == TouchPhase.Began && this.m_UICamera != null)
                {
                    this.ray = this.m_UICamera.ScreenPointToRay(this.meTouch.position);
                    if (Physics.Raycast(this.ray, out this.hit, float.PositiveInfinity, this.allMask))
                    {
                        this.m_curPosition = this.meTouch.position;
                        this.canMoveTowordPoint = false;
                        this.isLerping = false;
                        this.speed = 0;
                        bg_isMoved = true;
                        isTouch = true;
                        isMutiTouch = true;
                    }
                }
            }
            else
            {
                isMutiTouch = false;
            }
            // Returning here skips dragging, pinching and tap detection for the rest of the
            // gesture.
            if (isMutiTouch)
            {
                return;
            }


            // Began anchors the drag and clears the tap statistics. Each Moved phase adds to the
            // movement and time, then drags from the anchor to the finger.
            if (Input.touchCount == 1)
            {
                this.isLerping = false;
                this.meTouch = Input.GetTouch(0);
                if (this.meTouch.phase == TouchPhase.Began)
                {
                    this.m_curPosition = this.meTouch.position;
                    this.delPos = Vector3.zero;
                    this.speed = 0f;
                    this.touchTime = 0f;
                    this.m_touchDiff = Vector2.zero;
                }
                else if (this.meTouch.phase == TouchPhase.Moved)
                {
                    this.m_touchDiff += this.meTouch.position - this.m_curPosition;
                    this.touchTime += Time.deltaTime;
                    // Re-anchors to the finger after a pinch, so the first single-finger move does
                    // not pan by the distance to the old midpoint.
                    if (this.canMoveTowordPoint)
                    {
                        this.m_curPosition = this.meTouch.position;
                        this.canMoveTowordPoint = false;
                        this.isLerping = false;
                        this.speed = 0;
                    }
                    bg_isMoved = true;
                    isTouch = false;
                    this.m_downPosition = this.meTouch.position;
                    this.DragCamera();
                }
            }
            // When either finger begins, the start state is captured. When either finger moves,
            // the current spread is compared with the starting spread.
            if (Input.touchCount == 2)
            {
                bg_isMoved = true;
                isTouch = false;
                this.isLerping = false;
                this.canMoveTowordPoint = true;
                if (Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    this.m_fartoucleftPos = Input.GetTouch(0).position;
                    this.prefarWorldPos = this.m_fartoucleftPos;
                    this.orthographicSize = this.m_camera.orthographicSize;
                    this.m_farTouchRightPos = Input.GetTouch(1).position;
                    this.prelastWorldPos = this.m_farTouchRightPos;
                    // The two fingers are averaged in world space and projected back to the screen
                    // as guessMidPos. ScaleMoveToword later measures how far the pivot has drifted
                    // from this screen point.
                    this.prefarWorldPos2 = (this.m_camera.ScreenToWorldPoint(this.m_fartoucleftPos)
                         + this.m_camera.ScreenToWorldPoint(this.m_farTouchRightPos)) / 2;
                    this.prefarWorldPos2 = new Vector3(this.prefarWorldPos2.x, this.prefarWorldPos2.y, this.m_camera.transform.position.z);
                    this.guessMidPos = this.m_camera.WorldToScreenPoint(this.prefarWorldPos2);
                    this.m_curPosition = this.guessMidPos;
                    this.m_fardistancePos = this.m_farTouchRightPos - this.m_fartoucleftPos;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    this.m_fartoucleftPos = Input.GetTouch(0).position;
                    this.m_farTouchRightPos = Input.GetTouch(1).position;
                    this.afterfarWorldPos = this.m_fartoucleftPos;
                    this.afterlastWorldPos = this.m_farTouchRightPos;
                    this.m_neardistancePos = this.m_farTouchRightPos - this.m_fartoucleftPos;
                    this.ScaleAndMoveCamera();
                }
            }
            if (Input.touchCount != 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    // The condition reads as not moved, or (small movement and short time),
                    // because && binds tighter than ||. On a 1080-pixel screen, a 50-pixel move
                    // lasting 0.1 s still counts as a tap.
                    float touchThreshold = Mathf.Max(touchClickThreshold, Screen.height * 0.1f);
                    if (!bg_isMoved || (this.m_touchDiff.magnitude < touchThreshold)
                        && this.touchTime < touchClickTimehold)
                    {
                        if (!isTouch)
                        {
                            this.ray = this.m_camera.ScreenPointToRay(Input.GetTouch(0).position);
                            // Only colliders whose name contains "[" respond. The message id joins
                            // pluginName with "action_" and the collider name, and the hit
                            // transform is passed under "button".
                            if (Physics.Raycast(this.ray, out this.hit, float.PositiveInfinity, this.mCullingMask_scene2) && this.hit.collider.gameObject.name.Contains("["))
                            {
                                Hashtable table = new Hashtable();
                                table.Add("button", this.hit.collider.transform);
                                MsgManager.Broadcast(MsgHelper.Action(pluginName, "action_" + this.hit.collider.gameObject.name), table);
                            }
                        }
                        isTouch = false;
                    }
                    else if (Input.touchCount == 1)
                    {
                        // This branch runs only for a single finger. When one finger of a pair
                        // lifts, bg_isMoved stays set.
                        bg_isMoved = false;
                        isTouch = false;
                    }//在this.touchTime的时间隔内，关闭锚点聚焦功能，点击才设置锚点
                    this.m_touchDiff = Vector2.zero;
                    this.touchTime = 0f;
                }
            }
            else
            {
                // With no touches, both flags are cleared so the next gesture starts fresh.
                bg_isMoved = false;
                isTouch = false;
            }
        }
        else
        {
            // While the pointer is over a UI layer, the glide is cancelled, the view is marked
            // moved, and the frame ends without dragging, zooming or tapping.
            if (this.m_UICamera != null)
            {
                this.ray = this.m_UICamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(this.ray, out this.hit, float.PositiveInfinity, this.allMask))
                {
                    this.m_curPosition = Input.mousePosition;
                    this.canMoveTowordPoint = false;
                    this.isLerping = false;
                    this.speed = 0;
                    bg_isMoved = true;
                    return;
                }
            }
            //测试代码
            if (Input.GetMouseButtonDown(0))
            {
                this.isLerping = false;
                this.m_curPosition = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {
                this.m_downPosition = Input.mousePosition;
                this.DragCamera();
            }
            // The right button imitates a pinch: one virtual finger is fixed at the screen
            // position of the world origin, and the mouse is the other. The finger-position fields
            // stay at zero on desktop, so ScaleMoveToword adds no pan.
            if (Input.GetMouseButtonDown(1))
            {
                this.isLerping = false;
                this.m_fartoucleftPos = this.m_camera.WorldToScreenPoint(Vector3.zero);
                this.orthographicSize = this.m_camera.orthographicSize;
                this.m_farTouchRightPos = Input.mousePosition;
                this.prefarWorldPos2 = (Vector3.zero + this.m_camera.ScreenToWorldPoint(this.m_farTouchRightPos)) / 2;
                this.prefarWorldPos2 = new Vector3(this.prefarWorldPos2.x, this.prefarWorldPos2.y, this.m_camera.transform.position.z);
                this.guessMidPos = this.m_camera.WorldToScreenPoint(this.prefarWorldPos2);
                this.m_curPosition = this.guessMidPos;
                this.m_fardistancePos = this.m_farTouchRightPos - this.m_fartoucleftPos;
            }
            else if (Input.GetMouseButton(1))
            {
                bg_isMoved = true;
                this.m_farTouchRightPos = Input.mousePosition;
                this.m_neardistancePos = this.m_farTouchRightPos - this.m_fartoucleftPos;
                this.ScaleAndMoveCamera();
            }
            //点击锚点
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                // On desktop only a right-button zoom or a pointer over UI sets bg_isMoved. A
                // release after either is consumed here to clear the flag instead of firing a tap.
                if (!bg_isMoved)
                {
                    this.ray = this.m_camera.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(this.ray, out this.hit, float.PositiveInfinity, this.mCullingMask_scene2)
                        && this.hit.collider.gameObject.name.Contains("["))
                    {
                        Hashtable table = new Hashtable();
                        table.Add("button", this.hit.collider.transform);
                        MsgManager.Broadcast(MsgHelper.Action(pluginName, "action_" + this.hit.collider.gameObject.name), table);
                    }
                }
                else
                {
                    bg_isMoved = false;
                }
            }
        }
    }
    void LateUpdate()
    {
        if (!isInited)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Input.touchCount == 1)
            {
                this.meTouch = Input.GetTouch(0);
                // Example: a drag step with delPos (0.02, 0, 0) at 1/60 s gives a speed of 1.2.
                // The target is then 0.48 units further along -x, continuing the direction
                // DragCamera was moving.
                if (this.meTouch.phase == TouchPhase.Ended)
                {
                    this.isLerping = true;
                    this.speedMagnitude = this.speed * this.determinde;
                    this.worldPoint = this.thisTransform.position - this.speedMagnitude * this.delPos.normalized;
                }
                // Clears leftover pinch state once only one finger remains.
                if (this.canMoveTowordPoint)
                {
                    this.m_curPosition = this.meTouch.position;
                    this.canMoveTowordPoint = false;
                    this.isLerping = false;
                    this.speed = 0;
                }
            }
        }

        else if (Input.GetMouseButtonUp(0))
        {
            this.isLerping = true;
            this.speedMagnitude = this.speed * this.determinde;
            this.worldPoint = this.thisTransform.position - this.speedMagnitude * this.delPos.normalized;
        }
        if (this.isLerping)
        {
            // Eases 5 * deltaTime of the remaining distance each frame. Vector3 equality in Unity
            // is approximate, so the glide can end, and the position is clamped to the bounds
            // every frame.
            this.thisTransform.position = Vector3.Lerp(this.thisTransform.position, this.worldPoint, 5.0f * Time.deltaTime);
            if (this.thisTransform.position == this.worldPoint)
            {
                this.isLerping = false;
            }
            this.CheckPosition();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // With no pinch active, a size outside [1, 1.7] springs back toward 1.1 or 1.6 at a
            // rate of 4 * deltaTime. At size 0.7 and 60 fps, the first frame moves about 0.027
            // toward 1.1. ScaleMoveToword keeps the pivot in place while the size changes.
            if (Input.touchCount < 2)
            {
                if (this.m_camera.orthographicSize < this.minCameraSize)
                {
                    this.m_camera.orthographicSize = Mathf.Lerp(this.m_camera.orthographicSize, this.minCameraSize + 0.1f, 4f * Time.deltaTime);
                    ScaleMoveToword();
                }
                else if (this.m_camera.orthographicSize > this.maxCameraSize)
                {
                    this.m_camera.orthographicSize = Mathf.Lerp(this.m_camera.orthographicSize, this.maxCameraSize - 0.1f, 4f * Time.deltaTime);
                    ScaleMoveToword();
                }
            }
        }

        else
        {
            if (!Input.GetMouseButton(1))
            {
                if (this.m_camera.orthographicSize < this.minCameraSize)
                {
                    this.m_camera.orthographicSize = Mathf.Lerp(this.m_camera.orthographicSize, this.minCameraSize + 0.1f, 4f * Time.deltaTime);
                    ScaleMoveToword();
                }
                else if (this.m_camera.orthographicSize > this.maxCameraSize)
                {
                    this.m_camera.orthographicSize = Mathf.Lerp(this.m_camera.orthographicSize, this.maxCameraSize - 0.1f, 4f * Time.deltaTime);
                    ScaleMoveToword();
                }
            }
        }

        // These thresholds keep the background from being regenerated every frame during small
        // moves.
        if (Mathf.Abs(viewSize - this.m_camera.orthographicSize) >= 0.1f
     || (Mathf.Abs(ofView.x - this.thisTransform.localPosition.x) >= 5f ||
         Mathf.Abs(ofView.y - this.thisTransform.localPosition.y) >= 5f))
        {
            ofView = this.thisTransform.localPosition;
            viewSize = this.m_camera.orthographicSize;
            UpdateAnimStatus();
            UpdateParticle();
            OceanCloud.GenerateItem(thisTransform.localPosition);
            BirdCloud.GenerateItem(thisTransform.localPosition);
        }


    }
    private void DragCamera()
    {
        // Both points are converted before the camera moves, because ScreenToWorldPoint depends on
        // the camera's current position. Example: at size 1 on a 640-pixel-high screen, a 10-pixel
        // move is 0.03125 units, and subtracting it keeps the same world point under the finger.
        this.prePoint = base.camera.ScreenToWorldPoint(this.m_downPosition);
        this.worldPoint = base.camera.ScreenToWorldPoint(this.m_curPosition);
        this.delPos = this.prePoint - this.worldPoint;

        //惯性动画的速度
        this.speed = this.delPos.magnitude / Time.deltaTime;

        this.thisTransform.position = this.thisTransform.position - this.delPos;
        // Moving the anchor to the current position makes the next frame's step incremental, not
        // measured from where the drag started.
        this.m_curPosition = this.m_downPosition;
        this.CheckPosition();
    }

    private void UpdateAnimStatus()
    {
    }
    /// <summary>
    /// 根据bound的范围和当前摄像机的坐标计算摄像机的边界
    /// </summary>
    private void CalBounds(GameObject boundsrange)
    {
        //场景的边界
        BoxCollider sceneboundBox = boundsrange.GetComponent<BoxCollider>();
        // The whole collider size is divided by 640 and stored as the extents. A collider size of
        // (2560, 1920, 0) gives extents (4, 3, 0). The object needs a BoxCollider.
        this.bound.extents = sceneboundBox.size / this.losertRGB;
        print("[bound.extents]:" + this.bound.extents + "," + this.losertRGB);
        this.bound.center = sceneboundBox.center;
    }
    /// <summary>
    /// 检测摄像机坐标与bound边界
    /// </summary>
    private void CheckPosition()
    {
        #region 处理x轴
        //判断摄象机超出边界
        if (this.thisTransform.position.x < 0)
        {
            // The sign of the position picks which edge to test. Example: with extents.x 4 and
            // halfWidth 1.78, x stays within [-2.22, 2.22], so the visible area never passes
            // ±extents.
            if (this.thisTransform.position.x < this.halfWidth - this.bound.extents.x)
            {
                this.thisTransform.position = new Vector3(this.halfWidth - this.bound.extents.x,
                        this.thisTransform.position.y, this.thisTransform.position.z);
            }
        }
        else
        {
            if (this.thisTransform.position.x > this.bound.extents.x - this.halfWidth)
            {
                this.thisTransform.position = new Vector3(this.bound.extents.x - this.halfWidth,
                                    this.thisTransform.position.y, this.thisTransform.position.z);
            }
        }
        #endregion
        #region 处理y轴
        //处理y轴
        if (this.thisTransform.position.y < 0)
        {
            if (this.thisTransform.position.y < this.halfHeight - this.bound.extents.y)
            {
                this.thisTransform.position = new Vector3(this.thisTransform.position.x,
                        this.halfHeight - this.bound.extents.y, this.thisTransform.position.z);
            }
        }
        else
        {
            if (this.thisTransform.position.y > this.bound.extents.y - this.halfHeight)
            {
                this.thisTransform.position = new Vector3(this.thisTransform.position.x,
                                    this.bound.extents.y - this.halfHeight, this.thisTransform.position.z);
            }
        }
        #endregion
    }
    /// <summary>
    ///根据边界范围计算摄像机的坐标
    /// </summary>
    public Vector3 CheckCameraPosition(Vector3 spos)
    {
        //获取边界值
        float cameraX = 0f;
        float cameraY = 0f;
        float cameraHeight = 0f, cameraWidth = 0f;
        // Works in collider units by multiplying back by 640, and clamps a copy of spos without
        // moving the camera. Example: with extents.x 4 (2560), size 1 and aspect 1.5 (960),
        // cameraWidth = 1280 - 480 = 800, so x is clamped to [-800, 800].
        float orthographicSize = this.m_camera.orthographicSize * this.losertRGB;
        float aspect = this.m_camera.aspect * orthographicSize;
        float boundExtentsX = this.bound.extents.x * this.losertRGB;
        float boundExtentsY = this.bound.extents.y * this.losertRGB;

        cameraWidth = (boundExtentsX / 2f) - (aspect / 2f);
        cameraX = -cameraWidth;

        cameraHeight = (boundExtentsY / 2f) - (orthographicSize / 2f);
        cameraY = -cameraHeight;

        //x的边界判断
        if (spos.x < cameraX) { spos.x = cameraX; }
        else if (spos.x > cameraWidth) { spos.x = cameraWidth; }
        if (spos.y < cameraY) { spos.y = cameraY; }
        else if (spos.y > cameraHeight) { spos.y = cameraHeight; }

        return spos;
    }

    private void SetCameraSize()
    {
        // Must run after any change to orthographicSize and before CheckPosition, because the
        // clamp reads these half extents.
        halfHeight = this.m_camera.orthographicSize;
        halfWidth = this.m_camera.aspect * halfHeight;
    }

    public void SetCameraSize(float size)
    {
        // Sets the zoom from outside and refreshes the half extents used by the clamp.
        this.m_camera.orthographicSize = size;
        SetCameraSize();
    }
    private void ScaleAndMoveCamera()
    {
        // The spread change is in pixels and the size change grows with its square. Example:
        // spread +60 gives adjust 2, then 2 * 60 / 1153.8 ≈ 0.104, so a start size of 1.5 becomes
        // about 1.396. A spread of -60 raises the size by the same amount.
        this.meDistance = this.m_neardistancePos.magnitude - this.m_fardistancePos.magnitude;
        this.adjustMoveDis = Mathf.Abs(this.meDistance / pinchRatio);
        this.calzoomSize = this.orthographicSize - this.adjustMoveDis * (this.meDistance / this.sqrt);
        // The floor is 0.7. Above the floor, a size is accepted only if it is at most 1.87 and the
        // view still fits inside the bounds; otherwise the size is left unchanged this frame.
        // LateUpdate later eases any size outside [1, 1.7] back into range.
        if (this.calzoomSize < this.minCameraSize * 0.7f)
        {
            this.m_camera.orthographicSize = this.minCameraSize * 0.7f;
        }
        else if (this.calzoomSize <= this.maxCameraSize * 1.1f
        && this.calzoomSize <= this.bound.extents.y
        && this.m_camera.aspect * this.calzoomSize <= this.bound.extents.x)
        {
            this.m_camera.orthographicSize = this.calzoomSize;
        }
        ScaleMoveToword();
    }

    private void ScaleMoveToword()
    {
        // Measures how far the world pivot has drifted on screen after resizing, then shifts the
        // camera's screen centre by that amount so the pivot returns under the original midpoint.
        this.pos0 = this.m_camera.WorldToScreenPoint(this.m_camera.transform.position);
        this.m_midPoint = this.m_camera.WorldToScreenPoint(this.prefarWorldPos2);
        this.pos0 += this.m_midPoint - this.guessMidPos;

        Vector3 dir = this.prefarWorldPos - this.afterfarWorldPos;
        Vector3 fingerDir = this.prelastWorldPos - this.afterlastWorldPos;

        float pivotFactorX = 0.0f;
        float pivotFactorY = 0.0f;

        // Pans only when both fingers moved the same way on an axis, using the smaller of the two
        // movements. For example, 20 and 12 give 12, while 20 and -5 give 0 because that is a pure
        // pinch.
        if ((dir.x * fingerDir.x) > 0)
        {
            if (dir.x > 0) { pivotFactorX = fingerDir.x < dir.x ? fingerDir.x : dir.x; }
            else { pivotFactorX = fingerDir.x > dir.x ? fingerDir.x : dir.x; }
        }
        if ((dir.y * fingerDir.y) > 0)
        {
            if (dir.y > 0) { pivotFactorY = fingerDir.y < dir.y ? fingerDir.y : dir.y; }
            else { pivotFactorY = fingerDir.y > dir.y ? fingerDir.y : dir.y; }
        }
        pos0.x += pivotFactorX;
        pos0.y += pivotFactorY;


        // The screen position is converted back to world space, the half extents are refreshed for
        // the new size, and the position is clamped.
        this.m_camera.transform.position = this.m_camera.ScreenToWorldPoint(pos0);
        SetCameraSize();
        CheckPosition();
    }


    private void UpdateParticle()
    {
    }

}
