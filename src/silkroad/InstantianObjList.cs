/*
 * Builds scrollable NGUI lists from copies of template objects laid out under a root, viewed
 * through a separate draggable camera that CreateCamera makes from the panel's box collider. One
 * of the two Init overloads must run first: the first sets up a single-template grid, and the
 * second sets up a set of group templates with per-group spacing. The matching GopInstantiate
 * overloads then reserve a camera from UICameraManeger, reuse pooled copies before cloning new
 * ones, place the copies, bind their drag handles to the camera and hide leftovers. For long
 * single-template lists, SetDynamic plus SetLayerMaxIdx keep only about a screenful of copies. On
 * every LateUpdate, through DynamicInstantList, those copies are rebound to the data indices near
 * the camera, and a caller-supplied delegate fills each one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InstantianObjList
{
    public enum ScrollDirection
    {
        Horizontal = 0,
        Vertical = 1,
        none = 2,
    }

    string m_prefab_path = "prefab/ui/scroll_view_camera_tmp";
    UIPanel m_panel;
    /// <summary>
    /// Holds the panel collider's size, not a position: x is the visible width and y the visible
    /// height, used to size the dynamic window, to centre the root and by PreviewIndex.
    /// </summary>
    Vector3 m_panel_pos;

    public Transform m_panel_transform;


    /// <summary>
    /// Pool for single-template mode; a copy's index here is the tran_idx recorded in
    /// m_order_childs, and the first entry may be the root's original child.
    /// </summary>
    List<Transform> m_instantiate_objs = new List<Transform>();
    /// <summary>
    /// Scratch list reused while wiring each item's UIDragCamera components; it is cleared before
    /// each item and after each fill.
    /// </summary>
    List<UIDragCamera> m_all_dragView = new List<UIDragCamera>();
    /// <summary>
    /// Per-group pools for the multi-row GopInstantiate; slot k holds copies of m_group_objs[k] and
    /// is added lazily the first time group k is reached.
    /// </summary>
    List<List<Transform>> m_instantiate_lists = new List<List<Transform>>();
    public UIDraggableCamera m_drag_camera;
    Transform m_drag_camera_transform;

    public Transform m_obj_root;

    /// <summary>
    /// Template cloned in single-template mode: either the root's first existing child or the
    /// object passed to Init.
    /// </summary>
    GameObject m_prafab_obj;
    string m_base_obj_name;
    float m_ui_height;
    float m_ui_width;

    /// <summary>
    /// Items per row in the grid formulas; GetLocalPosByIndex and GetIndexByLocalPos divide by it
    /// with integer arithmetic, so it has to be at least 1.
    /// </summary>
    int m_ui_side_num;
    /// <summary>
    /// Set once the root has been vertically placed, so that adjustment happens only on the first
    /// GopInstantiate or SetLayerMaxIdx call.
    /// </summary>
    bool m_set_from_obj;
    GameObject m_obj_camera;
    // camera 中心点的初始位置
    public Vector3 m_camera_center;
    /// <summary>
    /// Local-space start position that every camera reset in this class restores.
    /// </summary>
    Vector3 m_camera_center_local;
    ScrollDirection m_type;
    /// <summary>
    /// Camera slot currently held from UICameraManeger; a nonzero m_PreDepth means one is held, and
    /// it is returned before another is taken.
    /// </summary>
    CameraQueueObj m_camera_obj;
    /// <summary>
    /// Item count from the last GopInstantiate, used by UpdateList and by PreviewIndex outside
    /// dynamic mode.
    /// </summary>
    int m_max_idx;
    /// <summary>
    /// Total data count in dynamic mode; copies are bound only to indices below it.
    /// </summary>
    int m_layer_max_idx;
    /// <summary>
    /// Running vertical extent for grouped layout; it persists across calls, so groups filled with
    /// needClear false stack below earlier ones.
    /// </summary>
    float m_add_height;
    bool m_is_dynamic = false;
    List<GameObject> m_group_objs = new List<GameObject>();
    List<Vector3> m_group_offsets = new List<Vector3>();
    /// <summary>
    /// Per-group pools of every copy created so far, keyed by group index.
    /// </summary>
    Dictionary<int, List<Transform>> m_group_obj_list = new Dictionary<int, List<Transform>>();
    /// <summary>
    /// Per-group copies handed out since the last clear; each is a prefix of the matching pool in
    /// m_group_obj_list, which is what lets reuse pick group_list[used.Count].
    /// </summary>
    Dictionary<int, List<Transform>> m_group_obj_used = new Dictionary<int, List<Transform>>();

    /// <summary>
    /// Called with a copy and its data index whenever dynamic mode binds that copy to an index, so
    /// the caller can fill its content.
    /// </summary>
    public delegate void OnInitializeItem(Transform tran, int idx);
    public OnInitializeItem dele;

    /// <summary>
    /// Sets up single-template mode by recording the item size, items per row and scroll axis. When
    /// the root already has children, only its first child becomes both template and first pooled
    /// copy; otherwise the passed object is the template. It then creates the drag camera.
    /// </summary>
    public void Init(Transform panel_trans, Transform obj_root, GameObject go, float item_height, float item_width = 0f, int side_num = 1, ScrollDirection scroll_dir = ScrollDirection.Vertical)
    {
        m_panel_transform = panel_trans;
        m_obj_root = obj_root;

        if (obj_root.childCount > 0)
        {
            Transform tran = obj_root.GetChild(0);
            m_instantiate_objs.Add(tran);

            m_prafab_obj = tran.gameObject;
        }
        else
        {
            m_prafab_obj = go;
        }

        m_base_obj_name = m_prafab_obj.name;

        m_ui_height = item_height;
        m_ui_width = item_width;
        m_ui_side_num = side_num;
        m_type = scroll_dir;

        m_drag_camera_transform = CreateCamera(panel_trans, scroll_dir);

        if (m_drag_camera_transform == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }

        // Both start positions are stored; the local one is what autoRepos, PreviewIndex and
        // UpdateList snap the camera back to.
        m_camera_center = m_drag_camera_transform.position;
        m_camera_center_local = m_drag_camera_transform.localPosition;

        // Drag limits are computed from everything under the item root.
        m_drag_camera.rootForBounds = obj_root;

        m_camera_obj = new CameraQueueObj();
    }

    /// <summary>
    /// Instantiates the scroll camera prefab under the panel and restricts its drag axis. When the
    /// panel has a BoxCollider, that collider's role moves to the camera: the camera gets a
    /// matching collider and a viewport framed by two new corner anchors, and the panel's collider
    /// is destroyed. Returns null if the prefab or the UI source camera is missing. The camera
    /// object starts inactive until a fill activates it.
    /// </summary>
    public Transform CreateCamera(Transform panel_trans, ScrollDirection dir = ScrollDirection.Vertical)
    {
        m_obj_camera = UnityEngine.Object.Instantiate(ResourceManager.Load(m_prefab_path)) as GameObject;

        if (m_obj_camera == null)
        {
            Debug.Log("[scroll_view_camera load fail].");
            return null;
        }

        m_obj_camera.name = panel_trans.name + "_scroll_camera";

        m_drag_camera = m_obj_camera.GetComponent<UIDraggableCamera>();

        UiUtil.SetUICameraLayer(m_obj_camera, panel_trans.gameObject.layer);

        // The scale vector masks drag movement: (0,1) allows only y, (1,0) only x, and zero locks
        // both for ScrollDirection.none.
        if (dir == ScrollDirection.Vertical)
        {
            m_drag_camera.scale = new Vector2(0, 1);
        }
        else if (dir == ScrollDirection.Horizontal)
        {
            m_drag_camera.scale = new Vector2(1, 0);
        }
        else
        {
            m_drag_camera.scale = Vector2.zero;
        }
        m_obj_camera.transform.parent = panel_trans;
        m_obj_camera.transform.localScale = Vector3.one;

        m_obj_camera.gameObject.SetActive(false);

        UIViewport view_port = m_obj_camera.GetComponent<UIViewport>();


        BoxCollider panel_col = panel_trans.GetComponent<BoxCollider>();
        // Without a panel collider, none of the viewport setup runs and m_panel_pos stays zero.
        if (panel_col != null)
        {
            // 根据panel的aabb信息 设置viewport 大小 和 设置aabb大小 并且由两个锚点
            m_obj_camera.transform.localPosition = new Vector3(panel_col.center.x, panel_col.center.y, 0);
            // 添加可碰撞的区域
            BoxCollider scroll_col = m_obj_camera.AddComponent<BoxCollider>();
            // 设置aabb中心点位置 Z轴10分的偏移量
            scroll_col.center = Vector3.forward * 10;
            // 与原来的aabb大小保持一致
            scroll_col.size = panel_col.size;

            view_port.sourceCamera = UICameraManeger.GetInstance().GetUICamera();

            if (view_port.sourceCamera == null)
            {
                Debug.Log("[important err.view port camera null]");
                return null;
            }

            // Sizes are made positive before the corners are computed, so top_left really lies up
            // and left of bottom_right even for a collider with negative size.
            panel_col.size = new Vector2(Mathf.Abs(panel_col.size.x), Mathf.Abs(panel_col.size.y));

            // 添加左上角锚点
            GameObject go1 = new GameObject("top_left");
            go1.transform.parent = panel_trans;
            go1.transform.localScale = Vector3.one;
            // TransformPoint turns the collider-space corner into world space because position is
            // set in world space; a centre (0,0) and size (400,300) give local corners (-200,150)
            // and (200,-150).
            go1.transform.position = panel_trans.TransformPoint(panel_col.center +
                new Vector3(-panel_col.size.x / 2, panel_col.size.y / 2, 0));
            view_port.topLeft = go1.transform;

            // 添加右下角锚点
            GameObject go2 = new GameObject("bottom_right");
            go2.transform.parent = panel_trans;
            go2.transform.localScale = Vector3.one;
            go2.transform.position = panel_trans.TransformPoint(panel_col.center +
                new Vector3(panel_col.size.x / 2, -panel_col.size.y / 2, 0));
            view_port.bottomRight = go2.transform;

            // Kept for the later layout maths because the collider is destroyed next.
            m_panel_pos = panel_col.size;

            // From here on, the copy on the camera object is the collider that SetScrollviewEnable
            // toggles.
            GameObject.Destroy(panel_col);
        }

        UICamera.ReSortCamera();

        return m_obj_camera.transform;
    }

    /// <summary>
    /// Shows num copies of the template in a grid, reusing pooled copies first and cloning more as
    /// needed, and returns them in trans_list in index order. Pooled copies beyond num are hidden
    /// but kept. trans_list is cleared first, so anything the caller had in it is lost.
    /// </summary>
    public void GopInstantiate(int num, ref List<Transform> trans_list, bool autoRepos = true, bool canReturnCamera = false)  //直接复制且根据m_width高度生成ui
    {
        // The slot held from a previous fill is handed back before a new one is requested, so
        // repeated fills do not accumulate cameras.
        if (m_camera_obj.m_PreDepth != 0)
        {
            UICameraManeger.GetInstance().ReturnCamera(m_camera_obj);
        }
        if (!canReturnCamera)
        {
            UICameraManeger.GetInstance().ReturnScrollCamera(m_panel_transform);
        }
        m_camera_obj = UICameraManeger.GetInstance().GetCamera(m_panel_transform, false, 0);

        UICameraManeger.SetUILayerDepth(m_panel_transform, m_drag_camera.gameObject, m_camera_obj);

        trans_list.Clear();

        // A running SpringPosition would keep moving the camera toward its old target after the
        // reset below, so it is stopped.
        SpringPosition sp = m_obj_camera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        if (autoRepos)
        {
            m_drag_camera.transform.localPosition = m_camera_center_local;
        }

        // With no items, the camera object and its drag collider are deactivated.
        if (num <= 0)
        {
            m_obj_camera.gameObject.SetActive(false);
        }
        else
        {
            m_obj_camera.gameObject.SetActive(true);
        }

        Transform tran = null;
        int m_instantiate_len = num;
        int inst_count = m_instantiate_objs.Count;
        for (int i = 0; i < m_instantiate_len; i++)  //根据width和高度计算实例化数量 然后从list中取出实例化的对象
        {
            if (i < inst_count)
            {
                tran = m_instantiate_objs[i];
            }
            else
            {
                tran = UnityEngine.Object.Instantiate(m_prafab_obj).transform;
                m_instantiate_objs.Add(tran);
            }
            Util.SetLayer(tran.gameObject, m_obj_root.gameObject.layer);
            tran.parent = m_obj_root;
            tran.name = m_base_obj_name;
            tran.localScale = Vector3.one;
            // With side_num 2, width 100 and height 50, i=3 lands in column 1, row 1 at (100,
            // -75); the +0.5 puts each item's centre half a row below the row's top edge.
            tran.localPosition = new Vector3(i % m_ui_side_num * m_ui_width, -(i / m_ui_side_num + 0.5f) * m_ui_height, 0);
            tran.localEulerAngles = Vector3.zero;

            // Drag components anywhere inside the item are pointed at this list's camera, so
            // dragging on an item scrolls the list.
            m_all_dragView.Clear();
            GetAllDragContents(tran, ref m_all_dragView);


            for (int j = 0, max = m_all_dragView.Count; j < max; j++)
            {
                m_all_dragView[j].draggableCamera = m_drag_camera;
            }

            Util.SetActive(tran, true);
            trans_list.Add(tran);
        }
        // Pooled copies past num are renamed and hidden, not destroyed, so a later larger fill
        // reuses them.
        for (int i = m_instantiate_len, max = m_instantiate_objs.Count; i < max; i++)
        {
            m_instantiate_objs[i].name = m_base_obj_name;
            Util.SetActive(m_instantiate_objs[i], false);
        }

        m_max_idx = num;

        m_all_dragView.Clear();


        // Runs only once per list: the root's y becomes the camera's y plus half the panel height,
        // minus the template's own bounds centre y, and later fills keep that origin.
        if (!m_set_from_obj)
        {
            m_set_from_obj = true;
            // trick to get the ui to the center of the panel without computing the aabb of the panel
            Vector3 obj_root_local = m_obj_root.localPosition;
            obj_root_local.y = -NGUIMath.CalculateRelativeWidgetBounds(m_prafab_obj.transform).center.y;
            obj_root_local.y += m_obj_camera.transform.localPosition.y + m_panel_pos.y / 2;
            m_obj_root.localPosition = obj_root_local;
        }


    }

    public void SetCameraPos(Vector3 pos)
    {
        m_drag_camera.transform.localPosition = pos;
    }



    /// <summary>
    /// Same as the first GopInstantiate, but allocates and returns a new list instead of filling
    /// one passed by reference.
    /// </summary>
    public List<Transform> LuaInstantiate(int num, bool autoRepos = true, bool canReturnCamera = false)
    {
        List<Transform> trans_list = new List<Transform>();
        GopInstantiate(num, ref trans_list, autoRepos, canReturnCamera: canReturnCamera);
        return trans_list;
    }

    /// <summary>
    /// Depth-first collection of every UIDragCamera on tran and all its descendants, appended to
    /// list without clearing it first.
    /// </summary>
    public static void GetAllDragContents(Transform tran, ref List<UIDragCamera> list)
    {
        UIDragCamera drag_content = tran.GetComponent<UIDragCamera>();
        if (drag_content != null)
        {
            list.Add(drag_content);
        }

        for (int i = 0, max = tran.childCount; i < max; i++)
        {
            GetAllDragContents(tran.GetChild(i), ref list);
        }
    }

    /// <summary>
    /// Sets up grouped mode. It stores the caller's template and offset lists themselves, not
    /// copies, so later edits to them change subsequent fills. The grouped fills read each offset's
    /// x as the row height, y as the column spacing and z as items per row. The item size and
    /// template fields used by the single-template and dynamic paths are not set here.
    /// </summary>
    public void Init(Transform panel_trans, Transform obj_root, List<GameObject> go_list, List<Vector3> offset_list, ScrollDirection scroll_dir = ScrollDirection.Vertical)
    {
        m_panel_transform = panel_trans;
        m_obj_root = obj_root;
        m_drag_camera_transform = CreateCamera(panel_trans, scroll_dir);

        if (m_drag_camera_transform == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }

        m_camera_center = m_drag_camera_transform.position;
        m_camera_center_local = m_drag_camera_transform.localPosition;

        m_drag_camera.rootForBounds = obj_root;
        m_group_objs = go_list;
        m_group_offsets = offset_list;
        m_camera_obj = new CameraQueueObj();
    }

    /// <summary>
    /// Adds num copies of group group_idx below what is already laid out, or starts over when
    /// needClear is true, and returns just the new copies in trans_list. Reused copies come from
    /// the group's pool in order, new clones join the pool, and pool copies not handed out are
    /// hidden. An out-of-range group_idx logs an error and returns with trans_list empty, after the
    /// camera has already been swapped.
    /// </summary>
    public void GopInstantiate(int num, ref List<Transform> trans_list, int group_idx, bool needClear = true, bool autoRepos = true, bool canReturnCamera = false)  //直接复制且根据m_width高度生成ui
    {
        if (m_camera_obj.m_PreDepth != 0)
        {
            UICameraManeger.GetInstance().ReturnCamera(m_camera_obj);
        }
        if (!canReturnCamera)
        {
            UICameraManeger.GetInstance().ReturnScrollCamera(m_panel_transform);
        }
        m_camera_obj = UICameraManeger.GetInstance().GetCamera(m_panel_transform, false, 0);

        UICameraManeger.SetUILayerDepth(m_panel_transform, m_drag_camera.gameObject, m_camera_obj);

        trans_list.Clear();
        // Clearing resets every group's used list and hides all pooled copies, so each group's
        // next fill reuses from its start, and the stacked height goes back to zero.
        if (needClear)
        {
            //清除数据
            m_group_obj_used.Clear();
            foreach (var each in m_group_obj_list)
            {
                foreach (var obj in each.Value)
                {
                    Util.SetActive(obj, false);
                }
            }
            m_add_height = 0;
            if (autoRepos)
            {
                m_drag_camera.transform.localPosition = m_camera_center_local;
            }
        }



        SpringPosition sp = m_obj_camera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }



        // A count of zero still activates the camera here; only a negative count hides it.
        if (num >= 0)
        {
            m_obj_camera.gameObject.SetActive(true);
        }
        else
        {
            m_obj_camera.gameObject.SetActive(false);
        }

        Transform tran = null;

        List<Transform> group_list = new List<Transform>();

        List<Transform> group_list_used = new List<Transform>();

        // Fetches or registers this group's pool and used list; the fresh lists declared above are
        // stored only when the key is new.
        if (group_idx < m_group_objs.Count)
        {
            if (m_group_obj_list.ContainsKey(group_idx))
            {
                group_list = m_group_obj_list[group_idx];
            }
            else
            {
                m_group_obj_list.Add(group_idx, group_list);
            }

            if (m_group_obj_used.ContainsKey(group_idx))
            {
                group_list_used = m_group_obj_used[group_idx];
            }
            else
            {
                m_group_obj_used.Add(group_idx, group_list_used);
            }
        }
        else
        {
            Debug.LogError("ERROR, NO THIS OBJECT");
            return;
        }


        //当前偏移
        float xOffset = m_group_offsets[group_idx].x;
        float yOffset = m_group_offsets[group_idx].y;
        int line_num = (int)m_group_offsets[group_idx].z;

        // Free copies are those past the used prefix, and each reuse takes the first one after it.
        int group_list_count = group_list.Count - group_list_used.Count;
        for (int i = 0; i < num; i++)  //根据width和高度计算实例化数量 然后从list中取出实例化的对象
        {
            if (i < group_list_count)
            {
                tran = group_list[group_list_used.Count];
                group_list_used.Add(tran);
            }
            else
            {
                tran = UnityEngine.Object.Instantiate(m_group_objs[group_idx]).transform;
                group_list.Add(tran);
                group_list_used.Add(tran);
            }

            Util.SetActive(tran, true);
            Util.SetLayer(tran.gameObject, m_obj_root.gameObject.layer);
            tran.parent = m_obj_root;
            tran.name = m_group_objs[group_idx].name;
            tran.localScale = Vector3.one;
            // 相对格子居中
            if ((i) % line_num == 0)
            {
                m_add_height += xOffset / 2;
            }
            // Each row takes xOffset of height with its items centred in it: half is added at the
            // row's first item and half after its last item or the final item. With xOffset 80,
            // line_num 3 and num 4 starting from zero, items 0-2 sit at y -40, item 3 sits at
            // -120, and m_add_height ends at 160 for the next group.
            tran.localPosition = new Vector3((i) % line_num * yOffset, -m_add_height, 0);

            if ((i + 1) % line_num == 0 || i == num - 1)
            {
                m_add_height += xOffset / 2;
            }


            tran.localEulerAngles = Vector3.zero;

            m_all_dragView.Clear();
            GetAllDragContents(tran, ref m_all_dragView);

            for (int j = 0, max = m_all_dragView.Count; j < max; j++)
            {
                m_all_dragView[j].draggableCamera = m_drag_camera;
            }

            trans_list.Add(tran);
        }

        // Copies in this group's pool that were not handed out are hidden.
        for (int i = group_list_used.Count, max = group_list.Count; i < max; i++)
        {
            group_list[i].name = m_group_objs[group_idx].name;
            Util.SetActive(group_list[i], false);
        }

        m_max_idx = num;

        m_all_dragView.Clear();


    }

    /// <summary>
    /// Builds a list of entries, each made of several groups: idx_List[j][k] gives how many copies
    /// of group k entry j holds, and trans_lists returns them as [entry][group][copy]. Groups are
    /// stacked downward in entry order, each taking as many rows as its count needs. The pools in
    /// m_instantiate_lists are reused from their start on every call, and unused copies are hidden
    /// at the end.
    /// </summary>
    public void GopInstantiate(int num, ref List<List<List<Transform>>> trans_lists, List<List<int>> idx_List, bool autoRepos = true, bool canReturnCamera = false)  //多行实例化
    {
        if (m_camera_obj.m_PreDepth != 0)
        {
            UICameraManeger.GetInstance().ReturnCamera(m_camera_obj);
        }
        if (!canReturnCamera)
        {
            UICameraManeger.GetInstance().ReturnScrollCamera(m_panel_transform);
        }
        m_camera_obj = UICameraManeger.GetInstance().GetCamera(m_panel_transform, false, 0);

        UICameraManeger.SetUILayerDepth(m_panel_transform, m_drag_camera.gameObject, m_camera_obj);

        trans_lists.Clear();

        SpringPosition sp = m_obj_camera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        if (autoRepos)
        {
            m_drag_camera.transform.localPosition = m_camera_center_local;
        }

        if (num <= 0)
        {
            m_obj_camera.gameObject.SetActive(false);
        }
        else
        {
            m_obj_camera.gameObject.SetActive(true);
        }

        // reusedal[k] counts the copies of group k handed out in this call; it is both the next
        // pool slot to reuse and the point where hiding starts afterwards.
        int designMaxType = m_group_objs.Count;
        List<int> reusedal;
        reusedal = new List<int>();
        for (int i = 0; i < designMaxType; i++)
        {
            reusedal.Add(0);
        }


        Transform tran = null;
        // Layout starts from the root's world position truncated to whole units, and
        // height_position moves down as each group is placed.
        int height_position = (int)m_obj_root.transform.position.y;
        int widthh = (int)m_obj_root.transform.position.x;
        for (int j = 0; j < num; j++)
        {
            List<List<Transform>> rows;
            rows = new List<List<Transform>>();
            for (int k = 0; k < idx_List[j].Count; k++)
            {
                if (m_instantiate_lists.Count <= k)
                {
                    m_instantiate_lists.Add(new List<Transform>());
                }
                List<Transform> currentlyAll = m_instantiate_lists[k];
                List<Transform> row;
                row = new List<Transform>();

                int offset_width = (int)m_group_offsets[k].x;
                int offset_height = (int)m_group_offsets[k].y;
                int line_num = (int)m_group_offsets[k].z;
                // A zero or negative items-per-row value is treated as one.
                if (line_num < 1)
                {
                    line_num = 1;
                }
                int init_x = widthh;
                // With three per row, the columns sit at -spacing, 0 and +spacing, centred on x 0;
                // any other count starts at widthh.
                if (line_num == 3)
                {
                    init_x = -offset_height;
                }
                // A group with no copies still contributes an empty list, which keeps
                // trans_lists[j][k] aligned with idx_List[j][k], and it takes no height.
                if (idx_List[j][k] == 0)
                {
                    rows.Add(row);
                    continue;
                }
                // Positions use integer maths: with row height 80 and three per row, copy 4 is in
                // row 1, column 1, so its y is -80 + height_position - 40.
                for (int i = 0; i < idx_List[j][k]; i++)  //根据width和高度计算实例化数量 然后从list中取出实例化的对象
                {
                    int idx = reusedal[k];
                    if (idx < currentlyAll.Count)
                    {
                        tran = currentlyAll[idx];
                        reusedal[k] = idx + 1;
                    }
                    else
                    {
                        tran = UnityEngine.Object.Instantiate(m_group_objs[k]).transform;
                        currentlyAll.Add(tran);
                        reusedal[k] = idx + 1;
                    }
                    Util.SetLayer(tran.gameObject, m_obj_root.gameObject.layer);
                    tran.parent = m_obj_root;
                    // The entry index is appended to the template name, so a template named item
                    // used in entry 2 becomes item2.
                    tran.name = m_group_objs[k].name + j;
                    tran.localScale = Vector3.one;

                    // 相对格子居中
                    tran.localPosition = new Vector3((i) % line_num * offset_height + init_x,
                        -(i / line_num) * offset_width + height_position - offset_width/2, 0);


                    tran.localEulerAngles = Vector3.zero;

                    m_all_dragView.Clear();
                    GetAllDragContents(tran, ref m_all_dragView);

                    for (int l = 0, max = m_all_dragView.Count; l < max; l++)
                    {
                        m_all_dragView[l].draggableCamera = m_drag_camera;
                    }
                    Util.SetActive(tran, true);
                    row.Add(tran);
                }
                rows.Add(row);
                // Moves down by the number of rows used, rounded up: 5 copies at 3 per row take
                // (5+2)/3 = 2 rows.
                height_position -= (((idx_List[j][k] + line_num - 1) / line_num) * offset_width);
            }
            trans_lists.Add(rows);
        }


        // For each group, hides pool copies from the first one not reused in this call; the break
        // covers groups that never got a pool.
        for (int i = 0; i < designMaxType; i++)
        {
            if (i >= m_instantiate_lists.Count)
            {
                break;
            }
            for (int j = reusedal[i], max = m_instantiate_lists[i].Count; j < max; j++)
            {
                Util.SetActive(m_instantiate_lists[i][j], false);
            }
        }

        m_max_idx = num;

        m_all_dragView.Clear();
    }

    // 设置动态实例化
    public void SetDynamic(OnInitializeItem init_fun_dele)
    {
        // 根据屏幕大小确定实例化多少数目
        if (m_type == ScrollDirection.Horizontal)
        {
            // The window size is the panel extent in items plus three spare rows, times items per
            // row: a 400-high panel with 100-high items and side_num 2 keeps (4+3)*2 = 14 copies.
            // It uses the sizes from the first Init.
            m_layer_used = ((int)(m_panel_pos.x / m_ui_width + 3)) * m_ui_side_num;
        }
        else
        {
            m_layer_used = ((int)(m_panel_pos.y / m_ui_height + 3)) * m_ui_side_num;
        }

        dele = init_fun_dele;
        m_is_dynamic = true;
        // add comp 更新布局数据
        DynamicInstantList comp = m_panel_transform.gameObject.GetComponent<DynamicInstantList>();
        if (comp == null)
        {
            // One list per panel is driven: setting m_cur_dynamic replaces any list registered
            // there before.
            comp = m_panel_transform.gameObject.AddComponent<DynamicInstantList>();
        }
        comp.m_cur_dynamic = this;
    }

    /// <summary>
    /// Number of copies kept in dynamic mode, computed by SetDynamic.
    /// </summary>
    int m_layer_used = 0;      // 多少子物体

    /// <summary>
    /// One entry per pooled copy, mapping it to the data index it shows, or -1 for none.
    /// </summary>
    BetterList<IdxToList> m_order_childs = new BetterList<IdxToList>();
    /// <summary>
    /// Data indices inside the current window that no copy shows yet; rebuilt on each reorder.
    /// </summary>
    BetterList<int> m_absent_idx = new BetterList<int>();

    /// <summary>
    /// Starts or refreshes dynamic mode for num data items. On first use it grows the pool to
    /// m_layer_used hidden copies. It then reserves a camera, binds copies to the indices around
    /// the camera and calls the fill delegate for every copy shown. SetDynamic has to run first;
    /// otherwise m_layer_used is zero and no copies are made.
    /// </summary>
    public void SetLayerMaxIdx(int num, bool autoRepos = true, bool canReturnCamera = false)
    {
        // 第一次 添加一个子物体 保证当前界面有东西 用来选取需要哪个实例化对象 在讨论layer的时候计算出layer用了多少子物体
        if (m_instantiate_objs.Count <= 1)
        {
            for (int i = 0; i < m_layer_used; ++i)
            {
                Transform tran = null;
                //list添加的
                if (i == 0 && m_instantiate_objs.Count == 1)
                {
                    // The root's original child, if Init pooled one, is kept as slot 0 rather than
                    // cloned.
                    tran = m_instantiate_objs[0];
                }
                // 需要手动添加的 并且附一些初始值
                else
                {
                    tran = UnityEngine.Object.Instantiate(m_prafab_obj).transform;
                    m_instantiate_objs.Add(tran);

                    Util.SetLayer(tran.gameObject, m_obj_root.gameObject.layer);
                    tran.parent = m_obj_root;
                    tran.name = m_base_obj_name;
                    tran.localScale = Vector3.one;
                    // New copies start at the grid spot of their own pool index until ReUseItem
                    // moves them.
                    tran.localPosition = GetLocalPosByIndex(i);
                    tran.localEulerAngles = Vector3.zero;
                }
                Util.SetActive(tran, false);

                m_all_dragView.Clear();
                GetAllDragContents(tran, ref m_all_dragView);


                for (int j = 0, max = m_all_dragView.Count; j < max; j++)
                {
                    m_all_dragView[j].draggableCamera = m_drag_camera;
                }
            }
        }

        m_layer_max_idx = num;
        // 生成摄像机
        if (m_camera_obj.m_PreDepth != 0)
        {
            UICameraManeger.GetInstance().ReturnCamera(m_camera_obj);
        }
        if (!canReturnCamera)
        {
            UICameraManeger.GetInstance().ReturnScrollCamera(m_panel_transform);
        }
        m_camera_obj = UICameraManeger.GetInstance().GetCamera(m_panel_transform, false, 0);

        UICameraManeger.SetUILayerDepth(m_panel_transform, m_drag_camera.gameObject, m_camera_obj);

        SpringPosition sp = m_obj_camera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }

        if (autoRepos)
        {
            m_drag_camera.transform.localPosition = m_camera_center_local;
        }

        ReOrderByCamera();

        // Each copy with an index below num is rebound and refilled through the delegate, even if
        // it already showed that index; copies at -1 or beyond num are hidden.
        for (int i = 0; i < m_order_childs.size; ++i)
        {
            IdxToList obj_idx = m_order_childs[i];

            // 已经记录这个子物体不用当前界面的index 所以不显示
            if (obj_idx.index == -1)
            {
                Util.SetActive(m_instantiate_objs[obj_idx.tran_idx], false);
            }
            // 否则的话显示当前界面的index
            else if (obj_idx.index < m_layer_max_idx)    //显示
            {
                ReUseItem(m_instantiate_objs[obj_idx.tran_idx], obj_idx.index);
            }
            else       //不显示
            {
                Util.SetActive(m_instantiate_objs[obj_idx.tran_idx], false);
            }
        }

        if (!m_set_from_obj)
        {
            m_set_from_obj = true;
            // trick to get the ui to the center of the panel without computing the aabb of the panel
            Vector3 obj_root_local = m_obj_root.localPosition;
            obj_root_local.y = -NGUIMath.CalculateRelativeWidgetBounds(m_prafab_obj.transform).center.y;
            obj_root_local.y += m_obj_camera.transform.localPosition.y + m_panel_pos.y / 2;
            m_obj_root.localPosition = obj_root_local;
        }
    }

    /// <summary>
    /// Finds the copy currently bound to data index idx by scanning the map, or returns null when
    /// no copy holds that index.
    /// </summary>
    public Transform GetTransfromByIdx(int idx)
    {
        for (int i = 0; i < m_order_childs.size; ++i)
        {
            IdxToList obj_idx = m_order_childs[i];

            if (obj_idx.index == idx)
            {
                return m_instantiate_objs[obj_idx.tran_idx];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the pool list itself, hidden copies included, so changes to it change the pool.
    /// </summary>
    public List<Transform> GetTransfromList()
    {
        return m_instantiate_objs;
    }

    /// <summary>
    /// Called every LateUpdate by DynamicInstantList; does nothing until SetDynamic has run.
    /// </summary>
    public void OnUpdate()
    {
        if (!m_is_dynamic)
        {
            return;
        }

        ResetCreateItem();
    }

    // 重排地
    void ResetCreateItem()
    {
        ReOrderByCamera();
    }

    /// <summary>
    /// Moves copies so they cover the data indices around the camera. Copies already on an index in
    /// the new window stay put. Copies outside it are rebound through ReUseItem to the window's
    /// uncovered indices. The map is then rebuilt from each copy's position.
    /// </summary>
    void ReOrderByCamera()
    {
        // 获取相机的坐标高度
        float last_camera_pos = 0;



        if (m_type == ScrollDirection.Horizontal)
        {
            last_camera_pos = m_drag_camera.transform.localPosition.x;
        }
        else
        {
            last_camera_pos = m_drag_camera.transform.localPosition.y;
        }

        // On the first call, every pooled copy is registered as unbound.
        if (m_order_childs.size == 0)
        {
            for (int i = 0; i < m_instantiate_objs.Count; ++i)  //存储方式 子物体的transform对象的下标 （无idx）
            {
                IdxToList obj_idx;
                obj_idx = new IdxToList();
                obj_idx.index = -1;
                obj_idx.tran_idx = i;
                m_order_childs.Add(obj_idx);
            }
        }

        // The camera's offset from the root, less half an item, is converted to an index as if it
        // were a y position.
        int index = GetIndexByLocalPos(Vector3.up * (last_camera_pos - m_obj_root.localPosition.y
            - m_ui_height / 2));

        // 带入每一列
        index = index - m_ui_side_num / 2 - m_layer_used / 2;
        // The start, shifted back by half a row and half the window so the camera sits mid-window,
        // is rounded up to a row start: with side_num 2 and 14 copies, a raw index 21 becomes
        // 21-1-7 = 13, then (13+1)/2*2 = 14.
        index = (index + m_ui_side_num - 1) / m_ui_side_num * m_ui_side_num;
        if (index < 0)
        {
            index = 0;
        }

        // For each window index below the data count, a copy already on it is taken off the map
        // and left alone, and an index with no copy is queued as absent. The entries left in the
        // map afterwards are the copies free to move.
        m_absent_idx.Clear();

        // 获取当前显示 界面现在没显示的 保存到absent_idx 列表内
        for (int i = 0; i < m_instantiate_objs.Count; i++)
        {
            if (index + i >= m_layer_max_idx)
            {
                break;
            }
            int idx = ContainsIndex(m_order_childs, index + i);
            if (idx != -1)
            {
                m_order_childs.RemoveAt(idx);
            }
            else
            {
                m_absent_idx.Add(index + i);
            }
        }

        // 如果有新添加的 迭代对象
        for (int i = 0; i < m_absent_idx.size; ++i)
        {
            // 默认子物体 number小于nst_objs对象 因为保存的时候nst对象 和导入的 对象是一样的
            if (i < m_order_childs.size)
            {

                // Free copies are paired with absent indices in order, and each one is moved and
                // refilled.
                Transform tran = m_instantiate_objs[m_order_childs[i].tran_idx];
                ReUseItem(tran, m_absent_idx[i]);
            }
        }

        // The map is rebuilt from scratch: copies whose pool slot is at or beyond the data count
        // are hidden and get -1, and the others get the index their current position maps back to.
        m_order_childs.Clear();

        for (int i = 0; i < m_instantiate_objs.Count; ++i)
        {
            IdxToList obj_idx;
            obj_idx = new IdxToList();

            // 大于当前显示的总行数
            if (i >= m_layer_max_idx)
            {
                obj_idx.index = -1;          // 搬走吧
                Util.SetActive(m_instantiate_objs[i], false);
            }
            else
            {
                obj_idx.index = GetIndexByLocalPos(m_instantiate_objs[i].localPosition);  // 否则的话就更新
            }
            obj_idx.tran_idx = i;
            m_order_childs.Add(obj_idx);
        }
    }

    /// <summary>
    /// Map entry pairing a pool slot with the data index bound to it; -1 marks no index.
    /// </summary>
    struct IdxToList
    {
        public int index;     // 当前显示界面的index
        public int tran_idx;  // idx等于保存的instantianObjList的index 
    };

    /// <summary>
    /// Binds a copy to a data index: moves it to that index's grid spot, shows it and lets the
    /// delegate fill its content.
    /// </summary>
    void ReUseItem(Transform tran, int index)
    {
        tran.name = m_base_obj_name;
        tran.localPosition = GetLocalPosByIndex(index);
        Util.SetActive(tran, true);
        if (dele != null)
        {
            // 填充数据
            dele(tran, index);
        }
    }

    /// <summary>
    /// Linear search for the first map entry on dst_idx; returns its position in the list, or -1.
    /// </summary>
    int ContainsIndex(BetterList<IdxToList> src_list, int dst_idx)
    {
        for (int i = 0; i < src_list.size; ++i)
        {
            if (src_list[i].index == dst_idx)
            {
                return i;
            }
        }

        return -1;
    }
    // postion to order
    int GetIndexByLocalPos(Vector3 pos)
    {
        // Inverse of GetLocalPosByIndex: with side_num 2, width 100 and height 50, position (100,
        // -125) gives (int)(125/50)*2 = 4, plus (int)(100/100) = 1, so index 5. Casts truncate
        // toward zero, and a zero width skips the column term.
        int index = (int)(-pos.y / m_ui_height) * m_ui_side_num;

        if (m_ui_width != 0)
        {
            index += (int)(pos.x / m_ui_width);
        }

        return index;
    }
    // order to position
    Vector3 GetLocalPosByIndex(int idx)
    {
        // The row is idx / side_num and the column idx % side_num, and y is negative so rows go
        // down: idx 5 with side 2, width 100 and height 50 gives (100, -125).
        Vector3 pos = new Vector3(idx % m_ui_side_num * m_ui_width, -(idx / m_ui_side_num + 0.5f) * m_ui_height, 0);

        return pos;
    }

    /// <summary>
    /// Orders by ascending local x; it never returns 0, so equal x compares as 1, and a null
    /// argument gives -1.
    /// </summary>
    int SortByX(Transform b, Transform a)
    {
        if (a == null || b == null)
        {
            return -1;
        }

        int cmp;

        if (b.localPosition.x < a.localPosition.x)
        {
            cmp = -1;
        }
        else
        {
            cmp = 1;
        }
        return cmp;
    }

    /// <summary>
    /// Orders by descending local y, so higher items come first; equal y gives 1, and a null
    /// argument gives -1.
    /// </summary>
    int SortByY(Transform b, Transform a)
    {
        if (a == null || b == null)
        {
            return -1;
        }

        int cmp;

        if (b.localPosition.y > a.localPosition.y)
        {
            cmp = -1;
        }
        else
        {
            cmp = 1;
        }
        return cmp;
    }

    /// <summary>
    /// Toggles the collider that CreateCamera placed on the camera object, turning the list's drag
    /// area on or off.
    /// </summary>
    public void SetScrollviewEnable(bool enable)
    {
        BoxCollider panel_col = m_obj_camera.GetComponent<BoxCollider>();
        panel_col.enabled = enable;
    }

    /// <summary>
    /// Moves the camera along y so item max_idx is in view, while keeping the view inside the
    /// content. The item limit is the dynamic data count in dynamic mode, otherwise the last fill's
    /// count.
    /// </summary>
    public void PreviewIndex(int max_idx)
    {
        int _maxIndex = m_max_idx;
        if (m_is_dynamic)
        {
            _maxIndex = m_layer_max_idx;
        }

        max_idx = Mathf.Clamp(max_idx, 0, _maxIndex);

        float offset = 0;  //偏移上下的余量

        float max_top_height = GetLocalPosByIndex(max_idx).y + m_obj_root.localPosition.y;          //最顶下标的高
        float panel_center_height = m_obj_root.localPosition.y;                                     //ScrollView的中心高
        // When the content height, root y minus this bottom edge, is at most the panel height,
        // everything fits and the camera is just reset.
        float max_bottom = GetLocalPosByIndex(_maxIndex - 1).y - m_ui_height * 0.5f + m_obj_root.localPosition.y;  //最底下标的高

        //测试在scrollView可视范围内
        if (panel_center_height - max_bottom <= m_panel_pos.y)                  //panel_pos.y是ScrollView的高
        {
            m_drag_camera.transform.localPosition = m_camera_center_local;
            return;
        }

        Vector3 pos = m_drag_camera.transform.localPosition;

        pos.y = max_top_height;

        // With panel height 400, the root at 0 and one column of 10 items 100 high (bottom -1000),
        // item 0 has centre -50 and overflow -50+200-0 = 150, so the camera goes to -200. Item 9
        // has centre -950, and the bottom check gives -950-200+1000 = -150, so the camera rises to
        // -800.
        offset = max_top_height + m_panel_pos.y / 2 - panel_center_height;  //顶部内容下标偏移量
        if (offset > 0)
        {
            pos.y -= offset;
        }
        else
        {
            offset = max_top_height - m_panel_pos.y / 2 - max_bottom;     //目标最后一个对象下标
            if (offset < 0)
            {
                pos.y -= offset;
            }
        }
        m_drag_camera.transform.localPosition = pos;
    }

    /// <summary>
    /// 项的内容变了之后，按下标重新排列显示中的项，并把相机放回开头
    /// </summary>
    public void UpdateList()
    {
        // In dynamic mode only the window at the current camera position is recomputed; the camera
        // is not moved.
        if (m_is_dynamic)
        {
            ResetCreateItem();
            return;
        }
        // Restores grid positions for the first m_max_idx pooled copies, bounded by the pool size.
        for (int i = 0; i < m_max_idx && i < m_instantiate_objs.Count; i++)
        {
            m_instantiate_objs[i].localPosition = new Vector3(i % m_ui_side_num * m_ui_width, -(i / m_ui_side_num + 0.5f) * m_ui_height, 0);
        }
        m_drag_camera.transform.localPosition = m_camera_center_local;
    }
}
