// Stand-in for HTExplosion (an outside sprite-sheet explosion asset): each time its object is
// activated it plays over its duration (nothing is drawn), then
// deactivates the object so the game's explosion pools can take it again.
using UnityEngine;

public class HTExplosion : MonoBehaviour, Explosion
{
    public float duration = 1f;
    public Vector3 size = Vector3.one;
    float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= duration)
        {
            gameObject.SetActive(false);
        }
    }

    public void setSize(Vector3 size)
    {
        this.size = size;
    }

    public Vector3 getSize()
    {
        return size;
    }
}
