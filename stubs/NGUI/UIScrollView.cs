// Stand-in for NGUI's UIScrollView: lets a person drag a panel's content; the game only turns it on and off.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
}
