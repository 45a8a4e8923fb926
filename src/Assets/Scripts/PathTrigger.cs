/*
 * When an object tagged Player enters this trigger, the scene's PathGeneration adds one piece
 * ahead and drops the oldest, keeping the count steady.
 */
using UnityEngine;

public class PathTrigger : MonoBehaviour
{
    PathGeneration pathGeneration;
    const string _PlayerTag = "Player";

    private void Awake()
    {
        pathGeneration = FindObjectOfType<PathGeneration>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(_PlayerTag))
        {
            pathGeneration.GeneratePath();
            pathGeneration.DeletePath();
        }
    }
}
