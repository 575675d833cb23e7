/*
 * Hands out UI drawing layers from a free list, together with a rising draw priority. GetCamera
 * takes the lowest free layer, or layer 31 when none is free, and every object shares one lazily
 * made UICamera. Scroll views are tracked by transform, so ReturnScrollCamera can find their
 * object. Windows must pass their own object to ReturnWindowCamera.
 */
using System.Collections.Generic;
using UnityEngine;

// Lends each open window and scroll view a layer of its own (CameraQueueObj.m_Queue), drawn in the order lent (m_PreDepth).
public class UICameraManeger
{
    public const int CAMERA_BEGIN_LAYER = 8;
    public const int CAMERA_END_LAYER = 31;

    private static UICameraManeger s_instance;
    private List<int> m_free_layers = new List<int>();
    private Dictionary<Transform, CameraQueueObj> m_lent = new Dictionary<Transform, CameraQueueObj>();
    private int m_priority = 0;
    private Camera m_ui_camera;

    private UICameraManeger()
    {
        // This makes 24 layers, 8 through 31 inclusive.
        for (int layer = CAMERA_BEGIN_LAYER; layer <= CAMERA_END_LAYER; ++layer)
        {
            m_free_layers.Add(layer);
        }
    }

    public static UICameraManeger GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new UICameraManeger();
        }
        return s_instance;
    }

    public Camera GetUICamera()
    {
        if (m_ui_camera == null)
        {
            m_ui_camera = new GameObject("UICamera").AddComponent<Camera>();
        }
        return m_ui_camera;
    }

    public CameraQueueObj GetCamera(Transform trans, bool is_window = false, int type = 0)
    {
        CameraQueueObj obj = new CameraQueueObj();
        // This is the fallback when no layer is free. Several objects may then hold layer 31 at
        // once.
        obj.m_Queue = CAMERA_END_LAYER;
        if (m_free_layers.Count > 0)
        {
            obj.m_Queue = m_free_layers[0];
            m_free_layers.RemoveAt(0);
        }
        // Priorities start at 1 and are never reset, so 0 can mark an object as returned.
        obj.m_PreDepth = ++m_priority;
        obj.m_gameObj = GetUICamera().transform;
        if (!is_window)
        {
            // kept only for ReturnScrollCamera; windows hand theirs back by ReturnWindowCamera.
            m_lent[trans] = obj;
        }
        return obj;
    }

    public void ReturnCamera(CameraQueueObj obj)
    {
        // An m_PreDepth of 0 means the object was returned already, so a second return does
        // nothing.
        if (obj == null || obj.m_PreDepth == 0)
        {
            return;
        }
        obj.m_PreDepth = 0;
        // The Contains check keeps duplicates out, for example when two objects that both got
        // fallback layer 31 are returned.
        if (!m_free_layers.Contains(obj.m_Queue))
        {
            m_free_layers.Add(obj.m_Queue);
            // Sorting keeps the lowest free layer at index 0, where GetCamera takes it.
            m_free_layers.Sort();
        }
    }

    public void ReturnWindowCamera(CameraQueueObj obj)
    {
        ReturnCamera(obj);
    }

    public void ReturnScrollCamera(Transform panel)
    {
        CameraQueueObj obj;
        if (m_lent.TryGetValue(panel, out obj))
        {
            // The entry is removed first, so a second ReturnScrollCamera for the same panel does
            // nothing.
            m_lent.Remove(panel);
            ReturnCamera(obj);
        }
    }

    // A scroll view's panel and its camera draw on the layer lent to it.
    public static void SetUILayerDepth(Transform panel, GameObject camera_obj, CameraQueueObj obj)
    {
        Util.SetLayer(panel.gameObject, obj.m_Queue);
        camera_obj.layer = obj.m_Queue;
        Camera camera = camera_obj.GetComponent<Camera>();
        if (camera != null)
        {
            // The mask has a single bit set; layer 9 gives 1 << 9 = 512, so this camera draws only
            // that layer.
            camera.cullingMask = 1 << obj.m_Queue;
        }
    }
}
