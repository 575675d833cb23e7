/*
 * Creates the free-object pool and the block creator at init and shares both through static
 * WorldMapCamera fields. Each open centres the map root on a coordinate, either "cur_coord" or the
 * current city, and requests the blocks around it. Open and close each broadcast an
 * ":action_open:end" or ":action_close:end" message named after the plugin, which is the transform
 * name without SceneManager.SceneSign. A server map update redraws every block, and hide and show
 * toggle the root of the march arrows.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 世界地图场景的视图：MapBlockCreate按地图根的位置建出屏幕周围的地块（块名为坐标ID，MapBlockControl画），
/// 向服务器要这些地块（MapModel.Request → map_get），地块数据到了重画；打开到一个坐标时移过去并选中中心的地块
/// </summary>
public class WorldMapView : SceneBaseView
{
    private MapBlockCreate m_creator;

    public override void view_init(Hashtable param)
    {
        // A new pool is made on each init and replaces whatever WorldMapCamera held before.
        WorldMapCamera.FreeMapGobjPool = new GameObjectPool();
        WorldMapCamera.FreeMapGobjPool.Init(uit["map_free_root"].transform);
        m_creator = uit["map_root"].transform.GetComponent<MapBlockCreate>();
        m_creator.Init(uit["map_block_root"].transform, uit["map_block"].gameObject, (int)WorldMapCamera.CELL_WIDTH, (int)WorldMapCamera.CELL_HEIGHT);
        WorldMapCamera.TerrianCreator = m_creator;
    }

    public override void view_uninit(Hashtable param)
    {
    }

    public override IEnumerator view_open(Hashtable param)
    {
        Util.SetActive(m_trans, true);
        bool jump = param.ContainsKey("cur_coord");
        Coord center = jump ? (Coord)param["cur_coord"] : MapModel.GetCurrCityCoord();
        // The root is offset by one cell less than the coordinate. For example, centre (10, 20)
        // with cells of 100 by 50 puts the root at (900, -950).
        m_creator.transform.localPosition = new Vector3((center.x - 1) * m_creator.CellWidth, -(center.y - 1) * m_creator.CellHeight, 0);
        m_creator.CalCellByCamera();
        // The request reaches m_more_than_screen plus 2 cells on each side of the centre. For
        // example, 3 gives half 5, so x runs from the centre minus 5 to the centre plus 5.
        int half = m_creator.m_more_than_screen + 2;
        MapModel.Request(center.x - half, center.x + half, center.y - half, center.y + half);
        // The centre block is selected only when the open named a coordinate, not when it falls
        // back to the current city.
        if (jump)
        {
            m_creator.SelectCenterChild();
        }
        Hashtable end = new Hashtable();
        end.Add("plugin", m_trans.name.Replace(SceneManager.SceneSign, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SceneSign, string.Empty) + ":action_open:end", end);
        yield break;
    }

    public override IEnumerator view_close(Hashtable param)
    {
        Util.SetActive(m_trans, false);
        Hashtable end = new Hashtable();
        end.Add("plugin", m_trans.name.Replace(SceneManager.SceneSign, string.Empty));
        MsgManager.Broadcast(m_trans.name.Replace(SceneManager.SceneSign, string.Empty) + ":action_close:end", end);
        yield break;
    }

    void view_svr_map_update(Hashtable param)
    {
        m_creator.UpdateAllWorldMap();
    }

    // The marches' arrows (map_task_root) are hidden while WorldMapCtl.action_draw_map_arrow gathers them, then shown.
    void view_hide(Hashtable param)
    {
        uit["map_task_root"].active = false;
    }

    void view_show(Hashtable param)
    {
        uit["map_task_root"].active = true;
    }
}
