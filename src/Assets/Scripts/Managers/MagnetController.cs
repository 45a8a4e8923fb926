/*
 * Spins a pickup each frame. On any trigger contact it plays its sound, sets the shared IsMagnet
 * flag and moves itself 360 units back along z. While IsMagnet is set, Update shows image and
 * counts the static timer down from 2.5 seconds, then clears the flag and resets the timer.
 */
using UnityEngine;

public class MagnetController : MonoBehaviour
{
    public int RotationSpeed;
    static public float timer = 2.5f;
    static public bool IsMagnet = false;

    public AudioSource CollectionSound;

    public GameObject thisMagnet;
    public GameObject image;

    private MeshRenderer meshR;

    // Use this for initialization
    void Start()
    {
        meshR = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    void Update ()
    {
        RotationSpeed = 2;

        transform.Rotate(0, RotationSpeed, 0, Space.World);

        if(IsMagnet)
        {
            image.SetActive(true);

            timer -= Time.deltaTime;

            if(timer <= 0)
            {
                timer = 2.5f;
                IsMagnet = false;
            }
        }

        else
        {
            image.SetActive(false);
        }
	}

    void Regen()
    {
        meshR.enabled = true;
    }

    void OnTriggerEnter()
    {
        CollectionSound.Play();
        IsMagnet = true;
        transform.position = transform.position + new Vector3(0, 0, -360);
    }
}
