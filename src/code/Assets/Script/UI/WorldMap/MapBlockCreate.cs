/*
 * Keeps a staggered grid of map block objects covering the camera's view, reusing blocks that
 * scroll out of view instead of creating new ones. Init must run first because it sets the cell
 * size, template, parent and this component's transform, and sizes the view in cells.
 * CalCellByCamera then reads that transform's local position as the view center. It moves blocks
 * outside the view rectangle into a pool and fills every empty grid slot from that pool or from
 * the template. The new or moved blocks go to UpdateMapCell, and rows with an even y coordinate
 * sit half a cell to the right.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 世界地图大地块～～建一个地块～～
/// </summary>
public class MapBlockCreate : MonoBehaviour {

    /// <summary>
    /// Cell size in local units; Init overwrites both.
    /// </summary>
    public int CellWidth = 120;
    public int CellHeight = 40;

    /// <summary>
    /// Only blocks currently in view, keyed by the grid id from DataUtil.CoordToId; the key always
    /// equals the block's name.
    /// </summary>
    Dictionary<int, GameObject> m_allBlocks = new Dictionary<int, GameObject>();//<地块坐标, 自身>

    /// <summary>
    /// Pool of blocks that left the view, keyed by the id parsed from their names; they stay here,
    /// still positioned, until CalCellByCamera reuses them.
    /// </summary>
    Dictionary<int, GameObject> m_outsideOfScreen = new Dictionary<int, GameObject>();

    /// <summary>
    /// Blocks placed or moved in the current pass; UpdateMapCell drains it.
    /// </summary>
    BetterList<GameObject> m_accountForUpdateList = new BetterList<GameObject>();


    Transform m_trans;


    Transform m_slotTrans;
    GameObject m_template;
    /// <summary>
    /// Extra cells added to each view dimension when Init sizes the view.
    /// </summary>
    public int m_more_than_screen = 1;
    public Vector2 cur_camera_center;

    /// <summary>
    /// Columns and rows of cells that cover the view, set by Init.
    /// </summary>
    int w_maxc;
    int h_maxc;

    /// <summary>
    /// 
    /// </summary>
    /// <param name="grid_width">格子宽度</param>
    /// <param name="grid_height">格子高度</param>
    /// <param name="slot_tratns">地块父级transform</param>
    /// <param name="template">地块逻辑组件</param>
    /// <param name="more_than_screen">多创建的块数</param>
    public void Init(Transform slot_tratns, GameObject template,int grid_width, int grid_height, int more_than_screen = 2)
    {
        CellWidth = grid_width;
        CellHeight = grid_height;

        m_slotTrans = slot_tratns;
        m_template = template;
        m_more_than_screen = more_than_screen;

        m_trans = transform;
        if (m_trans == null)
        {
            print("[world map camera err].");
        }
        //摄像机视野内大块数量
        int screenW = Screen.width;
        int screenH = Screen.height;
        // For example a 1920x1080 screen with 120x40 cells and 2 extra gives 16+2=18 columns and
        // 27+2=29 rows.
        w_maxc = Mathf.CeilToInt(screenW / (float)CellWidth) + m_more_than_screen;
        h_maxc = Mathf.CeilToInt(screenH / (float)CellHeight) + m_more_than_screen;

    }


    /// <summary>
    /// Converts a 1-based grid coordinate to a local position with y growing downward. With 120x40
    /// cells, (3,2) has an even row, so x=(3-1)*120+60=300 and y=-(2-1)*40=-40.
    /// </summary>
    public Vector3 CoordToLocalPos(Vector3 coord)
    {

        int offset = coord.y % 2 == 0 ? CellWidth / 2 : 0;
        float newX = (coord.x - 1) * CellWidth + offset;
        float newY = -(coord.y - 1) * CellHeight;
        return new Vector3(newX, newY, coord.z);

    }

    /// <summary>
    /// Inverse of CoordToLocalPos for points on the grid: (300,-40) gives row 40/40+1=2, which is
    /// even so the 60 shift is removed, then column (300-60)/120+1=3, and the id of (3,2).
    /// </summary>
    public int CoordToId(float x, float y)
    {
        int posY = (int)-y;
        posY = posY / CellHeight + 1;
        int offset = posY % 2 == 0 ? CellWidth / 2 : 0;
        // Logs when x does not fall exactly on a slot of its row; the column is still truncated.
        if ((x - offset) / CellWidth != (int)((x - offset) / CellWidth))
        {
            UnityEngine.Debug.LogError(((x - offset) / CellWidth) + "   ,   " + (int)((x - offset) / CellWidth));
        }
        int posX = (int)((x - offset) / CellWidth) + 1;
        return DataUtil.CoordToId(new Coord(posX,posY));
    }
    //偶数行减左半个cell 再逻辑坐标
    public Vector3 FormatLocation(float x, float y)
    {
        // Snaps a point to a grid slot, rounding row index and column up. With 120x40 cells,
        // (130,-50) gives row ceil(1.25)=2, no shift since 2+1 is odd, column ceil(130/120)=2, so
        // (240,-80); a row index of 1 would add the 60 shift.
        float posY = Mathf.CeilToInt(-y / CellHeight);
        int offset = (posY + 1) % 2 == 0 ? CellWidth / 2 : 0;
        float posX = Mathf.CeilToInt((x - offset) / CellWidth) * CellWidth + offset;
        return new Vector3(posX, -posY * CellHeight, 0);
    }


    /// <summary>
    /// Scratch state for CalCellByCamera, kept as fields and overwritten on each pass.
    /// </summary>
    int m_idInCreate = -1;
    Vector3 m_lastPos;


    int cur_cmp_x = 0;
    int cur_cmp_y = 0;
    Vector2 screen_left_top;
    Vector2 screen_right_bottom;
    float width_top = 0;
    float height_left = 0;
    GameObject create_block;
    GameObject enque_child;
    float half_w = 0;
    float half_h = 0;
    int row_offset = 0;
    public void CalCellByCamera()
    {
        // Skips the pass when the camera has not moved; a zero position always recalculates, so a
        // first call at the origin still builds the grid although m_lastPos starts at zero.
        if (m_trans.localPosition != Vector3.zero && m_lastPos == m_trans.localPosition)
        {
            return;
        }
        m_lastPos = m_trans.localPosition;
        
        //-------------开始算 从左上角开始创建吧！
        //得到屏幕左上角  由左上角开始创建
        half_w = w_maxc / 2.0f;
        half_h = h_maxc / 2.0f;
        // The left edge reaches one cell past half the view width and the bottom stops one cell
        // short of half the height, before FormatLocation snaps both corners.
        screen_left_top =(Vector2) FormatLocation(m_trans.localPosition.x -  (half_w + 1) * CellWidth, m_trans.localPosition.y + half_h * CellHeight);

        screen_right_bottom = (Vector2)FormatLocation(m_trans.localPosition.x + (half_w) * CellWidth, m_trans.localPosition.y - (half_h - 1) * CellHeight);

        // Blocks outside the rectangle, edges inclusive, go to the pool; they leave m_allBlocks in
        // a second loop because a Dictionary cannot change while it is enumerated.
        foreach(var enum_c in m_allBlocks)
        {
            enque_child = enum_c.Value;
            if (enque_child.transform.localPosition.x >= screen_left_top.x
                && enque_child.transform.localPosition.x <= screen_right_bottom.x
                && enque_child.transform.localPosition.y <= screen_left_top.y
                && enque_child.transform.localPosition.y >= screen_right_bottom.y)
            {
                //屏幕内
                continue;
            }
            m_idInCreate = NameToCoord((enque_child).name);
            m_outsideOfScreen.Add(m_idInCreate, enque_child);
            
        }
        foreach (var keyp in m_outsideOfScreen)
        {
            if (m_allBlocks.ContainsKey(keyp.Key))
            {
                m_allBlocks.Remove(keyp.Key);
            }
        }
        cur_cmp_x = 0;
        cur_cmp_y = 0;
        // Scans the rectangle row by row from the top-left slot; cur_cmp_x counts columns and
        // cur_cmp_y rows.
        while (true)
        {
            width_top = cur_cmp_x * CellWidth + screen_left_top.x;
            //从左到右 出屏幕了～～
            if (width_top <= screen_right_bottom.x)
            {
                height_left = -cur_cmp_y * CellHeight + screen_left_top.y;
                

                // If the top row is unshifted, alternate rows move half a cell left, otherwise
                // right, so each lands on its own row's slots. With 120-wide cells and an
                // unshifted top row starting at x=240, the next row starts at 180.
                if (-(int)screen_left_top.y / CellHeight % 2 == 0)
                {
                    row_offset = ((cur_cmp_y + 1) % 2 == 0) ? -CellWidth / 2 : 0;
                }
                else
                {
                    row_offset = ((cur_cmp_y + 1) % 2 == 0) ? CellWidth / 2 : 0;
                }
                width_top += row_offset;
                m_idInCreate =  CoordToId(width_top, height_left);
                
                if (!m_allBlocks.ContainsKey(m_idInCreate))
                {
                    // Reuse order: the pooled block that had this id, then whichever pooled block
                    // enumerates first, and only with an empty pool a new instance.
                    if (m_outsideOfScreen.Count != 0)//不用new了
                    {
                        if (m_outsideOfScreen.ContainsKey(m_idInCreate))
                        {
                            create_block = m_outsideOfScreen[m_idInCreate];
                            m_outsideOfScreen.Remove(m_idInCreate);
                        }
                        else
                        {
                            int temp_c = -1;
                            foreach (var keyP in m_outsideOfScreen)
                            {
                                create_block = keyP.Value;
                                temp_c = keyP.Key;
                                break;
                            }
                            m_outsideOfScreen.Remove(temp_c);
                        }
                        
                    }
                    else
                    {
                        // New blocks get CellControl.Init once, then the slot transform as parent,
                        // its layer and unit scale.
                        create_block = (GameObject)Instantiate(m_template);
                        CellControl cellc = create_block.GetComponent<CellControl>();
                        if (cellc != null)
                        {
                            cellc.Init();
                        }
                        create_block.transform.parent = m_slotTrans;
                        Util.SetLayer(create_block, m_slotTrans.gameObject.layer);
                        create_block.transform.localScale = Vector3.one;
                    }
                    // Reused and new blocks both get position and name here; the name is the id
                    // NameToCoord reads back.
                    create_block.transform.localPosition = new Vector3((int)width_top, height_left, 0);
                    create_block.name = m_idInCreate + "";
                    m_allBlocks.Add( m_idInCreate,create_block);
                    m_accountForUpdateList.Add(create_block);
                }
                
            }else
            {
                // Past the right edge: step down a row and stop once it is below the bottom;
                // cur_cmp_x becomes -1 so the increment below restarts it at 0.
                cur_cmp_y++;
                cur_cmp_x = -1;
                height_left = -cur_cmp_y * CellHeight + screen_left_top.y;
                if (height_left < screen_right_bottom.y)//出屏幕了～break；
                {
                    break;
                }
            }
            cur_cmp_x++;
        }
        // Only blocks placed in this pass are refreshed; pooled blocks not reused are left as they
        // are.
        UpdateMapCell();
    }

    /// <summary>
    /// Caches each block's CellControl so GetComponent runs once per block.
    /// </summary>
    Dictionary<GameObject, CellControl> cell_controler = new Dictionary<GameObject, CellControl>();
    /// <summary>
    /// Calls SetMapBlock on each queued block, then empties the queue.
    /// </summary>
    public void UpdateMapCell()
    {
        CellControl cell_c = null;
        for(int iter = 0, to = m_accountForUpdateList.size; iter<to;iter++)
        {
            if (cell_controler.ContainsKey(m_accountForUpdateList[iter]))
            {
                cell_c = cell_controler[m_accountForUpdateList[iter]];
            }
            else
            {
                cell_c = m_accountForUpdateList[iter].GetComponent<CellControl>();
                cell_controler.Add(m_accountForUpdateList[iter], cell_c);
            }
            cell_c.SetMapBlock();
        }
        m_accountForUpdateList.Clear();
    }

    int curcam_pos_x = 0;
    int curcam_pos_y = 0;
    public GameObject GetCenterChild()
    {
        // Rounds the camera position to the nearest column and row and adds 1; with 120x40 cells,
        // (300,-40) gives ceil(2.5-0.5)=2 and ceil(1-0.5)=1, so (3,2), which is also stored in
        // cur_camera_center.
        curcam_pos_x = Mathf.CeilToInt(m_trans.localPosition.x / CellWidth - 0.5f);
        curcam_pos_y = Mathf.CeilToInt(-(m_trans.localPosition.y) / CellHeight - 0.5f);
        cur_camera_center = new Vector2(curcam_pos_x + 1, curcam_pos_y + 1);
        int cur_id = DataUtil.CoordToId((int)cur_camera_center.x, (int)cur_camera_center.y);
        if (m_allBlocks.ContainsKey(cur_id)) 
        {
            return m_allBlocks[cur_id];
        }
        return null;
    }
    /// <summary>
    /// 摄像机位置改变～～～～～
    /// </summary>
    public void UpdateAllWorldMap()
    {
        // Refreshes every block in view, unlike UpdateMapCell which handles only queued ones;
        // blocks without CellControl are skipped.
        CellControl cell_c = null;
        foreach (var kp in m_allBlocks)
        {
            cell_c = kp.Value.GetComponent<CellControl>();
            if (cell_c != null)
            {
                cell_c.SetMapBlock();
            }
        }
    }

    /// <summary>
    /// 当前中心坐标
    /// </summary>
    /// <returns></returns>
    public Coord GetCurCameraCenter()
    {
        // Same rounding as GetCenterChild, without touching cur_camera_center.
        int curcam_pos_x = Mathf.CeilToInt(m_trans.localPosition.x / CellWidth - 0.5f);
        int curcam_pos_y = Mathf.CeilToInt(-(m_trans.localPosition.y) / CellHeight - 0.5f);
        return new Coord(curcam_pos_x+1,curcam_pos_y+1);
    }

    /// <summary>
    /// 通知大地图组件选择中心的武闪
    /// </summary>
    public void SelectCenterChild()
    {
        // Nothing is broadcast when no in-view block sits at the center.
        GameObject center_child = GetCenterChild();
        if (center_child != null)
        {
            Hashtable blockClick = new Hashtable();
            blockClick.Add("block", center_child);
            MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_block_click"), blockClick);
        }
    }

    /// <summary>
    /// 根据坐标获取地块
    /// </summary>
    /// <param name="c"></param>
    public GameObject GetBlock(Coord c)
    {
        // Only blocks currently in view are found; pooled or never placed coordinates return null.
        int id = DataUtil.CoordToId(c.x, c.y);
        if (m_allBlocks.ContainsKey(id))
        {
            return m_allBlocks[id];
        }
        else
        {
            return null;
        }
    }

    public int NameToCoord(string str)
    {
        // Returns -1 and logs when a block name is not a number.
        int success_c = 0;
        if (!int.TryParse(str, out success_c))
        {
            UnityEngine.Debug.LogError("NameToCoord err: " + str);
            return -1;
        }
        return success_c;
    }
}
