// Stand-in for Unity's standard Blur image effect: a camera component switched on and off; nothing is drawn.
using UnityEngine;

public class Blur : MonoBehaviour
{
}
