using UnityEngine;

public class PlaySoundOnCollide : MonoBehaviour
{
    public AudioSource SoundToPlay;
    public float MinForce;
    public float MaxForce;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision collision)
    {
        float curForce = collision.impulse.magnitude;
        if (curForce > 0.001)
        {
        }
        
        // Both bounds are exclusive, so impulses exactly equal to MinForce or MaxForce make no
        // sound.
        if (curForce > MinForce && curForce < MaxForce)
        {
            SoundToPlay.Play();
        }

    }
}
