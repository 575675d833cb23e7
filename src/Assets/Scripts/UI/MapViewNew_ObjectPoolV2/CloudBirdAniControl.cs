/*
 * Keeps a pool of bird or cloud objects wandering around a view center. Init selects the prefab by
 * type and sets up the ObjInstantian pool. GenerateItem is called with the current center and may
 * spawn a few items, each one set up and started through BirdAnim or CloudAni. Those components
 * call back DestoryItem when a flight ends, and the item either keeps flying or goes back to the
 * pool. mUsedItem lists the live items, and every area check measures against mCenter, the latest
 * center passed in.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudBirdAniControl 
{
    private const string BIRD_PRE_NAME = "map_birds";
    private const string CLOUD_PRE_NAME = "map_cloud";

    //飞鸟
    private const int BIRD_ANI = 0;
    //云彩
    private const int CLOUD_ANI = 1;

    private int mMaxNum;
    private int mNumInScene;
    private int mType;

    private Vector2 mArea;

    private Vector3 mCenter;

    private ObjInstantian mInstantian = new ObjInstantian();

    private List<Transform> mUsedItem = new List<Transform>();

    private string PRE_PATH = "prefab/scene/WorldMap/";

    //区域延展
    private int EXTEND = 10;

        private float mScale;
        public void Init(Transform _pare,Vector2 _area, int _type,int _max_num = 10, int _num_in_scene = 3,float _scale = 1)
        {
            this.mMaxNum = _max_num;
            this.mNumInScene = _num_in_scene;

            this.mArea = _area;
            this.mType = _type;
            this.mScale = _scale;

            string _type_name = string.Empty;
            switch (_type)
            {
                case BIRD_ANI:
                    _type_name = BIRD_PRE_NAME;
                    break;
                case CLOUD_ANI:
                    _type_name = CLOUD_PRE_NAME;
                    break;
            }

            GameObject _app = ResourceManager.Load(PRE_PATH + _type_name) as GameObject;
            mInstantian.Init(_pare,_app,0,0, 1);
        }

        public void Close()
        {
            mInstantian.ReturnAllItem();
        }

        public void Clear()
        {
            mInstantian.Clear();
            mUsedItem.Clear();
        }

        public void GenerateItem(Vector3 _cneter)
        {
            mCenter = _cneter;
            // Spawns at most two items per call (0 to 2, upper bound excluded). Each spawn needs
            // fewer than mMaxNum live items overall and fewer than mNumInScene inside the area.
            // The first time either limit is hit, the whole call stops.
            int _count = Random.Range(0, 3);
            for (int i = 0; i < _count; i++)
            {
                if (mUsedItem.Count < mMaxNum && CaculateBirdNumInArea() < mNumInScene)
                {
                    Transform _item = mInstantian.AddItem();
                    mUsedItem.Add(_item);
                    if (mType == BIRD_ANI)
                    {
                        BirdAnim _anim = _item.GetComponent<BirdAnim>();
                        _anim.Init(this, mArea,mScale);
                        _anim.BirdRandomMove(mCenter);
                    }
                    else if (mType == CLOUD_ANI)
                    {
                        CloudAni _anim = _item.GetComponent<CloudAni>();
                        _anim.Init(this, mArea, mScale);
                        _anim.CloudRandomMove(mCenter);
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Counts the live items whose local position lies inside the area around mCenter, widened
        /// by EXTEND on every side.
        /// </summary>
        private int CaculateBirdNumInArea()
        {
            int _count = 0;
            foreach (Transform item in mUsedItem)
            {
                if (CheckInArea(item.localPosition))
                {
                    _count++;
                }
            }

            return _count;
        }

        private bool CheckInArea(Vector3 _pos)
        {
            bool _ret = false;
            // The bounds are strict. With area (800, 600), center (0, 0) and EXTEND 10, x must lie
            // in (-410, 410) and y in (-310, 310).
            if (_pos.x > mCenter.x-mArea.x/2 - EXTEND 
                && _pos.x < mCenter.x + mArea.x / 2 + EXTEND 
                && _pos.y > mCenter.y - mArea.y / 2 - EXTEND
                && _pos.y < mCenter.y + mArea.y / 2 + EXTEND)
            {
                _ret = true;
            }
            return _ret;
        }

        public void DestoryItem(Transform _item)
        {
            // mCenter may have moved since the item spawned, so the item is judged against the
            // current view. If it is still inside, it gets another flight leg. If it is outside,
            // it goes back to the pool and is dropped from mUsedItem.
            if (CheckInArea(_item.localPosition))
            {
                if (mType == BIRD_ANI)
                {
                    BirdAnim _anim = _item.GetComponent<BirdAnim>();
                    _anim.ExtendMoveTime();
                }
                else if (mType == CLOUD_ANI)
                {
                    CloudAni _anim = _item.GetComponent<CloudAni>();
                    _anim.ExtendMoveTime();
                }
            }
            else
            {
                mInstantian.ReturnItem(_item, false);
                mUsedItem.Remove(_item);
            }
        }
}
