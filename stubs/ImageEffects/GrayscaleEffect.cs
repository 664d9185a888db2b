// Stand-in for Unity's standard GrayscaleEffect image effect: keeps how grey the picture is (0..1); nothing is drawn.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
    public float effectAmount = 1f;
}
