/*
 * Drives one pooled bird across the map view. Init stores the owning CloudBirdAniControl, the
 * spawn area and the scale. BirdRandomMove then places the bird just outside a random edge of that
 * area, picks a random heading, swaps in the bird prefab that matches the heading, and tweens the
 * bird in a straight line. When the tween finishes, control goes to the owner's DestoryItem, which
 * either calls ExtendMoveTime to keep flying the same way or returns the object to the pool. Init
 * must run before BirdRandomMove, since it creates kTransContainer.
 */
using UnityEngine;
using DG.Tweening;

public class BirdAnim : MonoBehaviour 
{
    // 用户组件集
    private TransContainer kTransContainer;

    //*******临时变量*********
    private CloudBirdAniControl mControl;

    private Vector2 mArea;

    private Vector3 mCenter;
    private Vector3 mStart;

    private Vector3 mMoveDir;

    private float mScale;

    private string AtlasPath = "prefab/scene/WorldMap/Prefab/BirdCloud/";
    /// <summary>
    /// Name of the bird prefab currently parented under dynamic_root. BirdRandomMove compares it
    /// with the needed name, so a reused object reloads its prefab only when the heading calls for
    /// the other one.
    /// </summary>
    private string Atlas = string.Empty;

    public void Init(CloudBirdAniControl _ct, Vector2 _area, float _scale)
    {
        mControl = _ct;
        mArea = _area;
        mScale = _scale;

        kTransContainer = new TransContainer(transform);
    }

    public void BirdRandomMove(Vector3 _center)
    {
        TweenAlpha.Begin(transform.gameObject, 0.5f, 1);
        transform.localScale = Vector3.one * mScale;

        Vector3 _start = new Vector3();
        // Random.Range with ints excludes the upper bound, so this picks one of the four edges, 0
        // to 3. Each case puts the bird 10 units beyond that edge at a random spot along it. With
        // area (800, 600) and center (0, 0), case 0 gives x = -410 and y in [-300, 300].
        int _rand_pos = Random.Range(0, 4);
        switch (_rand_pos)
        {
            case 0:
                _start.x = _center.x - mArea.x / 2 - 10;
                _start.y = _center.y + Random.Range(-mArea.y / 2, mArea.y / 2);
                break;
            case 1:
                _start.x = _center.x + mArea.x / 2 + 10;
                _start.y = _center.y + Random.Range(-mArea.y / 2, mArea.y / 2);
                break;
            case 2:
                _start.x = _center.x + Random.Range(-mArea.x / 2, mArea.x / 2);
                _start.y = _center.y - mArea.y / 2 - 10;
                break;
            case 3:
                _start.x = _center.x + Random.Range(-mArea.x / 2, mArea.x / 2);
                _start.y = _center.y + mArea.y / 2 + 10;
                break;
        }

        _start.z = 0;
        transform.localPosition = _start;
        
        // Heading in whole degrees from -180 to 179. Headings up to 0 use bird1 and positive ones
        // use bird2. The rotation below turns the sprite 180° about Y for 1..89 and for -180..-90,
        // and leaves it unrotated for 90..179 and for -89..0.
        int _rand_dir = Random.Range(-180,180);
        Vector3 _dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad*_rand_dir), Mathf.Sin(Mathf.Deg2Rad * _rand_dir),0);

        string _bird_asset_name;
        if (_rand_dir <= 0 || _rand_dir == 180)
        {
            _bird_asset_name = "bird1";
        }
        else
        {
            _bird_asset_name = "bird2";
        }

        if (_rand_dir >= 90)
        {
            transform.localRotation =  Quaternion.Euler(Vector3.zero);
        }
        else if (_rand_dir > 0 && _rand_dir < 90)
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        else if (_rand_dir > -90 && _rand_dir <= 0)
        {
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }

        //更换资源
        if (Atlas != _bird_asset_name)
        {
            //清空资源
            Transform _trans = transform;
            // The old prefab lives under a child named dynamic_root. Destroying that whole child
            // at once and building a fresh one leaves only the new bird under this object.
            if (kTransContainer[_trans]["dynamic_root"] != null)
            {
                DestroyImmediate(kTransContainer[_trans]["dynamic_root"].gameObject);
            }

            GameObject _dynamic_root = new GameObject("dynamic_root");
            kTransContainer[_dynamic_root].parent = _trans;
            kTransContainer[_dynamic_root].transform.localPosition = Vector3.zero;

            //加载资源
            GameObject _bird_obj = null;
            _bird_obj = ResourceManager.LoadInstantiate(AtlasPath + _bird_asset_name);
            
            // On a failed load Atlas keeps its old value, so the next call tries the load again.
            // This call returns before any move tween is scheduled.
            if (_bird_obj == null)
            {
                Debuger.LogError("[bird_obj not exist]: " + _bird_obj);
                return;
            }

            kTransContainer[_bird_obj].parent = _dynamic_root.transform;
            kTransContainer[_bird_obj].transform.localScale = Vector3.one;

            Atlas = _bird_asset_name;
        }
        
        // Speed is 12 to 15 units per second along the heading. mMoveDir is kept so that
        // ExtendMoveTime continues at the same velocity.
        mMoveDir = Random.Range(1.2f,1.5f)*10*_dir;

        // Duration is 10 to 20 whole seconds. mStart holds the tween target and mCenter the point
        // the leg starts from. For example, mMoveDir (13, 0, 0) over 15 s puts mStart 195 units to
        // the right of _start.
        int _random_time = Random.Range(10, 21);
        mCenter = _start;
        mStart = _start + mMoveDir * _random_time;
        // Kills any running move without completing it, so the OnComplete of the previous flight
        // does not fire for this one.
        transform.DOKill(false);
        transform.DOLocalMove(mStart, _random_time, false).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    /// <summary>
    /// Called by the owner when a finished leg ends still inside the area. It starts a new 10 to 20
    /// s leg from the previous target along the unchanged mMoveDir.
    /// </summary>
    public void ExtendMoveTime()
    {
        int _random_time = Random.Range(10, 21);
        mCenter = mStart;
        mStart = mCenter + mMoveDir * _random_time;
        transform.DOKill(false);
        transform.DOLocalMove(mStart, _random_time, false).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    /// <summary>
    /// Completion callback of every move tween. It hands this transform to the owner, which decides
    /// between extending the flight and returning it to the pool.
    /// </summary>
    private void DestoryItem()
    {
        mControl.DestoryItem(this.transform);
    }
}
