/*
 * Plays the attached ship animation at random intervals. Through public calls it turns the parent
 * to one of four fixed angles, forwards camera shakes to menuMainScript and plays its audio
 * source.
 */
using UnityEngine;

public class animatedRandomShip : MonoBehaviour
{
    Vector3[] randomPositions;
    int currentPosition;
    public GameObject camera;
    float animationDelay;
    // Use this for initialization
    void Start() { }

    void Awake()
    {
        randomPositions = new Vector3[4];
        randomPositions[0] = new Vector3(0, 0, 0);
        randomPositions[1] = new Vector3(65, 0, 0);
        randomPositions[2] = new Vector3(0, 180, 0);
        randomPositions[3] = new Vector3(21, 320 , 335);
        // The integer Random.Range excludes its maximum, so the first wait is 10 to 24 whole
        // seconds.
        animationDelay = Random.Range(10, 25);
    }
    // Update is called once per frame
    void Update()
    {
        // Counts down every frame until the delay is negative and no animation is playing. It then
        // plays the animation and starts a new wait of 20 to 34 seconds.
        if (animationDelay < 0 && gameObject.GetComponent<Animation>().isPlaying == false)
        {
            gameObject.GetComponent<Animation>().Play();
            animationDelay = Random.Range(20, 35);
        }
        else
        {
            animationDelay -= Time.deltaTime;
        }
    }
    public void shake(float _intensity)
    {
        camera.GetComponent<menuMainScript>().shake(_intensity);
    }
    public void playSound()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
    public void startAnimation()
    {
        currentPosition = Random.Range(0, randomPositions.Length);
        transform.parent.transform.eulerAngles = randomPositions[currentPosition];
    }
    public void endAnimation()
    {
        animationDelay = Random.Range(10, 25);
    }
}
