/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using UnityEngine;
using DG.Tweening;

public class Form : MonoBehaviour
{

}
