/*
 * Moves one pooled cloud across the map view. CloudRandomMove fades the cloud in, gives it one of
 * five cloud textures scaled by mScale, places it just outside a random edge of the area, and
 * tweens it along a random straight line. The tween's completion goes to the owning
 * CloudBirdAniControl, which either calls ExtendMoveTime or returns the cloud to the pool. Init
 * must be called first to set the owner, the area and the scale.
 */
using UnityEngine;
using DG.Tweening;

public class CloudAni : MonoBehaviour 
{
    private string IMG_DIR = "Img/";

    //*******临时变量*********
    private CloudBirdAniControl mControl;

    private Vector2 mArea;

    private Vector3 mCenter;
    private Vector3 mStart;

    private Vector3 mMoveDir;

    private float mScale;
    
    public void Init(CloudBirdAniControl _ct, Vector2 _area, float _scale)
    {
        mControl = _ct;
        mArea = _area;
        mScale = _scale;
    }

    public void CloudRandomMove(Vector3 _center)
    {
        TweenAlpha.Begin(this.gameObject, 0.5f, 0.8f);
        // Picks texture index 0 to 4 (the upper bound is excluded), which is loaded from Resources
        // as Img/cloud_0N.
        int _rand_pic = Random.Range(0, 5);
        
        Util.SetActive(Util.GetTrans(this.transform, "cloud_light"), false);

        string _path = "cloud_0" + _rand_pic;
        Texture _tex = Resources.Load(IMG_DIR + _path, typeof(Texture)) as Texture;
        UITexture _cloud_tex = Util.GetTrans(this.transform, "cloud_bg").GetComponent<UITexture>();
        _cloud_tex.mainTexture = _tex;
        // MakePixelPerfect resets the widget to the texture's native size before scaling, so
        // repeated calls on a reused cloud do not compound the scale. For example, a 300×150
        // texture with mScale 0.5 becomes 150×75.
        _cloud_tex.MakePixelPerfect();
        _cloud_tex.width = Mathf.RoundToInt(_cloud_tex.width * mScale);
        _cloud_tex.height = Mathf.RoundToInt(_cloud_tex.height * mScale);

        Vector3 _start = new Vector3();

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

        int _rand_dir = Random.Range(-180, 180);
        Vector3 _dir = new Vector3(Mathf.Cos(Mathf.Deg2Rad * _rand_dir), Mathf.Sin(Mathf.Deg2Rad * _rand_dir), 0);

        // Speed is 7 to 15 units per second, reaching lower than the birds' range. It is kept in
        // mMoveDir so ExtendMoveTime moves at the same velocity.
        mMoveDir = Random.Range(0.7f, 1.5f) * 10 * _dir;

        int _random_time = Random.Range(10, 21);
        mCenter = _start;
        mStart = _start + mMoveDir * _random_time;
        transform.DOKill(false);
        transform.DOLocalMove(mStart, _random_time, false).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    public void ExtendMoveTime()
    {
        int _random_time = Random.Range(10, 21);
        mCenter = mStart;
        mStart = mCenter + mMoveDir * _random_time;
        transform.DOKill(false);
        transform.DOLocalMove(mStart, _random_time, false).SetEase(Ease.Linear).OnComplete(DestoryItem);
    }

    private void DestoryItem()
    {
        mControl.DestoryItem(this.transform);
    }

}
