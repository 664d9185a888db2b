// Stand-in for HTExplosion_UI (the UI variant of an outside sprite-sheet explosion asset): plays as
// HTExplosion does, for the UI camera mainCam, and deactivates its object when it has ended, which
// is how the game knows the effect is over.
using UnityEngine;

public class HTExplosion_UI : HTExplosion
{
    public tk2dCamera mainCam;
}
