/*
 * Pools instances of one prefab under a parent. AddItem reuses the most recently freed instance or
 * instantiates a new one, then places it as the next cell of a grid. ReturnItem deactivates an
 * instance and moves it to the free list. Instantiate returns every used instance and takes count
 * afresh, so placement restarts at cell 0. Clear destroys every pooled object, used or free, and
 * empties both lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 实例化对象池: 同一个预设的实例, 用完收回, 再取时重用
/// </summary>
public class ObjInstantian
{
    private Transform mParent;
    private GameObject mPrefab;
    private float mItemHeight;
    private float mItemWidth;
    private int mSideNum = 1;

    private List<Transform> mUsedItems = new List<Transform>();
    private List<Transform> mFreeItems = new List<Transform>();

    // _item_height, _item_width, _side_num: 取出的第 i 个按每行 _side_num 个排开
    public void Init(Transform _parent, GameObject _prefab, float _item_height = 0f, float _item_width = 0f, int _side_num = 1)
    {
        mParent = _parent;
        mPrefab = _prefab;
        mItemHeight = _item_height;
        mItemWidth = _item_width;
        // A side count of zero or less becomes 1, so the modulo and division in SetItemPosition
        // never divide by zero.
        mSideNum = _side_num > 0 ? _side_num : 1;
    }

    public Transform AddItem()
    {
        if (mPrefab == null)
        {
            Debuger.LogError("[ObjInstantian]: no prefab.");
            return null;
        }

        Transform _item;
        if (mFreeItems.Count > 0)
        {
            // Taking from the end of the list reuses the last freed instance, and removing the
            // last element shifts nothing.
            _item = mFreeItems[mFreeItems.Count - 1];
            mFreeItems.RemoveAt(mFreeItems.Count - 1);
        }
        else
        {
            _item = Object.Instantiate(mPrefab).transform;
            // Unity adds "(Clone)" to an instantiated object's name, so the name is reset to the
            // prefab's.
            _item.name = mPrefab.name;
        }
        _item.parent = mParent;
        _item.localScale = Vector3.one;
        _item.gameObject.SetActive(true);
        mUsedItems.Add(_item);
        // The cell comes from how many items are in use. For example, the third item (index 2),
        // with mSideNum 2, width 100 and height 50, lands at (0, -50).
        SetItemPosition(_item, mUsedItems.Count - 1);
        return _item;
    }

    // _to_parent: 收回到池的父节点下 (取出后挂到别处的)
    public void ReturnItem(Transform _item, bool _to_parent = true)
    {
        mUsedItems.Remove(_item);
        _item.gameObject.SetActive(false);
        if (_to_parent)
        {
            _item.parent = mParent;
        }
        // The Contains check keeps an item that is returned twice from being in the free list
        // twice and handed out twice.
        if (!mFreeItems.Contains(_item))
        {
            mFreeItems.Add(_item);
        }
    }

    public void ReturnAllItem()
    {
        // ToArray takes a copy because ReturnItem removes from mUsedItems, and a List changed
        // while foreach walks it throws.
        foreach (Transform _item in mUsedItems.ToArray())
        {
            ReturnItem(_item);
        }
    }

    // Shows count items, in the order of the list.
    public void Instantiate(int count, ref List<Transform> items)
    {
        ReturnAllItem();
        items.Clear();
        for (int i = 0; i < count; i++)
        {
            items.Add(AddItem());
        }
    }

    public void Clear()
    {
        foreach (Transform _item in mUsedItems)
        {
            // Objects already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (_item != null)
            {
                Object.Destroy(_item.gameObject);
            }
        }
        foreach (Transform _item in mFreeItems)
        {
            if (_item != null)
            {
                Object.Destroy(_item.gameObject);
            }
        }
        mUsedItems.Clear();
        mFreeItems.Clear();
    }

    private void SetItemPosition(Transform _item, int _idx)
    {
        // The remainder gives the column and integer division gives the row; rows go downward
        // through negative y.
        _item.localPosition = new Vector3(_idx % mSideNum * mItemWidth, -(_idx / mSideNum) * mItemHeight, 0);
    }
}
