/*
 * Pulls the coin toward an enabled magnet field, at speed units a second, once that field has
 * touched it, and drops the pull when the coin touches the player. The field is recognised as the
 * collider that is its player's _PickUpManager.follow object.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    [HideInInspector]
    public Vector3 origin;
    public float speed = 25f;

    Collider magnet;

    void Start()
    {
        origin = transform.localPosition;
    }

    void Update()
    {
        if (magnet != null && magnet.enabled)
        {
            transform.position = Vector3.MoveTowards(transform.position, magnet.transform.position, speed * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        _PickUpManager pickUp = other.GetComponentInParent<_PickUpManager>();
        if (other.CompareTag("Player"))
        {
            magnet = null;
        }
        else if (pickUp != null && other.gameObject == pickUp.follow)
        {
            magnet = other;
        }
    }
}
