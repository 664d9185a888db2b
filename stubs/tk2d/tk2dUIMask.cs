// Stand-in for 2D Toolkit's tk2dUIMask: hides what lies behind it; nothing is drawn here, so it holds nothing.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
}
