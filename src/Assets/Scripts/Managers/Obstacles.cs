/*
 * Replaces each slot in hurdlesPositions with a randomly chosen hurdles prefab spawned as that
 * slot's child.
 */
using UnityEngine;

public class Obstacles : MonoBehaviour
{
    public GameObject[] hurdles;
    public GameObject[] hurdlesPositions;

    void Start()
    {
        for (int x = 0; x < hurdlesPositions.Length; x++)
        {
            hurdlesPositions[x] = Instantiate(hurdles[UnityEngine.Random.Range(0, hurdles.Length)], hurdlesPositions[x].transform);
        }
    }
}
