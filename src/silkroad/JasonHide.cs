/*
 * MonoBehaviour whose OnEnable checks Application.isPlaying but takes no action.
 */
using UnityEngine;


public class JasonHide : MonoBehaviour
{
    void OnEnable()
    {
        if (Application.isPlaying)
        {
        }
    }
}
