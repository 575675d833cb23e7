// Stand-in for NGUI's NGUITools: helpers on the object tree (a child copy of a prefab, turning a tree on, layers, a component above).
using UnityEngine;

public static class NGUITools {
    // A copy of the prefab under parent, at the parent's origin with no rotation and scale 1, on the parent's layer.
    public static GameObject AddChild(GameObject parent, GameObject prefab) {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (parent != null) {
            var t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Turns the object on or off. Turning on an object none of whose children is on turns its children on too,
    // and theirs, as Unity's older SetActiveRecursively did.
    public static void SetActive(GameObject go, bool state) {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(UnityEngine.Transform t) {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; i++) {
            if (t.GetChild(i).gameObject.activeSelf) return;
        }
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    // Puts the object and everything below it on the layer.
    public static void SetLayer(GameObject go, int layer) {
        go.layer = layer;
        var t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // The first T on the object or above it, or null.
    public static T FindInParents<T>(GameObject go) where T : Component {
        if (go == null) return null;
        for (var t = go.transform; t != null; t = t.parent) {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }
}
