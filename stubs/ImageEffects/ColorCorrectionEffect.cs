// Stand-in for Unity's standard ColorCorrectionEffect image effect: a camera component switched on and off; nothing is drawn.
using UnityEngine;

public class ColorCorrectionEffect : MonoBehaviour
{
}
