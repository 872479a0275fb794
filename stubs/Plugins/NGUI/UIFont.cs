// Stand-in for NGUI's UIFont: a bitmap font that labels refer to (no glyphs here).
using UnityEngine;

public class UIFont : MonoBehaviour {
}
