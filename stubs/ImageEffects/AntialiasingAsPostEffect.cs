// Stand-in for Unity's standard AntialiasingAsPostEffect image effect and its AAMode: keeps the chosen
// method (seven of them); nothing is drawn.
using UnityEngine;

public enum AAMode
{
    FXAA2,
    FXAA3Console,
    FXAA1PresetA,
    FXAA1PresetB,
    NFAA,
    SSAA,
    DLAA
}

public class AntialiasingAsPostEffect : MonoBehaviour
{
    public AAMode mode = AAMode.FXAA3Console;
}
