using UnityEngine;
using Debuger;

public enum SCENE_TYPE {
    MAIN,
    WORLD_MAP
}
