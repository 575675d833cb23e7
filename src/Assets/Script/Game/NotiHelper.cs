/*
 * Empty MonoBehaviour that NotificationUtil adds to the manager object so it can run its
 * coroutine.
 */
using UnityEngine;
public class NotiHelper : MonoBehaviour
{

}
