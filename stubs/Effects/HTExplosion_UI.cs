// Stand-in for HTExplosion_UI (the UI variant of an outside sprite-sheet explosion asset): plays its
// frames over its duration for the UI camera mainCam at the given size (nothing is drawn), then
// deactivates its object, which is how the game knows the effect has ended.
using UnityEngine;

public class HTExplosion_UI : MonoBehaviour
{
    public tk2dCamera mainCam;
    public Vector3 size = Vector3.one;
    public int frameCount = 16;
    public float duration = 1f;
    public int currentFrame;
    float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
        currentFrame = 0;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            gameObject.SetActive(false);
            return;
        }
        currentFrame = (int)(elapsed / duration * frameCount);
    }
}
