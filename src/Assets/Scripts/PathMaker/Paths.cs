/*
 * Marks a pooled track piece: active means in use, and nextSpawnPoint anchors the following piece.
 */
using UnityEngine;

public class Paths : MonoBehaviour
{
    public Transform DestroyPoint;
    public bool active;
    public Transform nextSpawnPoint;
}
