// Stand-in for NGUI's SpringPosition: pulls its object a little nearer its target position each frame, then stops there and turns itself off.
using System;
using UnityEngine;

public class SpringPosition : MonoBehaviour {
    public Vector3 target;
    public float strength = 10f;
    // Whether target is a world position rather than a local one.
    public bool worldSpace;

    void Update() {
        Vector3 now = worldSpace ? transform.position : transform.localPosition;
        float pull = 1f - (float)Math.Exp(-strength * Time.deltaTime);
        now = now + (target - now) * pull;
        if ((target - now).magnitude < 0.01f) {
            now = target;
            enabled = false;
        }
        if (worldSpace) transform.position = now;
        else transform.localPosition = now;
    }

    // The spring of the object (added if it has none), pulling it towards pos with that strength.
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
