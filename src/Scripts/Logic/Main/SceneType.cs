/*
 * Two scene kinds: MAIN as 0 and WORLD_MAP as 1.
 */
using UnityEngine;

public enum SCENE_TYPE {
    MAIN,
    WORLD_MAP
}
