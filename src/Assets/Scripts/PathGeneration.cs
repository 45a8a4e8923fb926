/*
 * Builds a track ahead of this object by instantiating random piece prefabs, parenting each here
 * and placing it at an anchor transform that starts as this object's own. The first child of each
 * new piece becomes the next anchor, pushed forward by pathLenght along world z, so pieces chain
 * end to end. pathList keeps pieces oldest first: GeneratePath appends, DeletePath removes from
 * the front, and ResetPath destroys them all and rebuilds maxOnScreen pieces from this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathGeneration : MonoBehaviour
{
    //set random path Generate
    public GameObject[] straightPath, leftTurn, rightTurn;
    /// <summary>
    /// Anchor for the next piece, pointing at the first child of the newest piece.
    /// </summary>
    Transform lastPrefab;
    GameObject path;
    /// <summary>
    /// Shared by all three pickers, so a pick avoids the index last returned by any of them, not
    /// only by the same array.
    /// </summary>
    int lastPrefabIndex;
    public int maxOnScreen;
    public float pathLenght;
    float SpawnZ;
    bool _leftTurn, _rightTurn, _straightLine;
    List<GameObject> pathList = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        lastPrefab = gameObject.transform;
        for (int i = 0; i < maxOnScreen; i++)
        {
            GeneratePath();
        }
    }
    public void GeneratePath()
    {
        // The result is 0..99: 0-49 picks straight (50%), 50-75 left (26%), 76-99 right (24%).
        int i = Random.Range(0, 100);
        if (i < 50)
        {
            path = Instantiate(straightPath[RandomStraightPath()]);
        }
        else if (i >= 50 && i <= 75)
        {
            path = Instantiate(leftTurn[RandomLeftPath()]);
        }
        else if (i >= 76 && i <= 100)
        {
            path = Instantiate(rightTurn[RandomRightPath()]);
        }

        // Every prefab needs at least one child, or GetChild(0) throws.
        Transform child = path.transform.GetChild(0).transform;
        NewPathGenerate(child);
    }
    void NewPathGenerate(Transform child)
    {
        path.transform.SetParent(gameObject.transform);
        path.transform.position = lastPrefab.transform.position;
        path.transform.position = new Vector3(path.transform.position.x, 0, path.transform.position.z);
        lastPrefab = child.transform;
        // lastPrefab is now that child itself, so this moves the child forward.
        lastPrefab.position = child.transform.position + Vector3.forward * pathLenght;

        pathList.Add(path);

    }
    public void DeletePath()
    {
        // The object is destroyed 3 seconds later but leaves the list at once; the list must not
        // be empty.
        Destroy(pathList[0], 3);
        pathList.RemoveAt(0);
    }
    public void ResetPath()
    {
        foreach (GameObject go in pathList)
        {
            go.SetActive(false);
            // Hidden first because Destroy only takes effect at the end of the frame.
            Destroy(go);
        }

        pathList.Clear();
        lastPrefab = gameObject.transform;
        for (int i = 0; i < maxOnScreen; i++)
        {
            GeneratePath();
        }
    }
    int RandomStraightPath()
    {
        int randomIndex = lastPrefabIndex;
        while (randomIndex == lastPrefabIndex && straightPath.Length > 1)
        {
            lastPrefabIndex = Random.Range(0, straightPath.Length);
        }
        return lastPrefabIndex;
    }
    int RandomLeftPath()
    {
        int randomIndex = lastPrefabIndex;
        while (randomIndex == lastPrefabIndex && leftTurn.Length > 1)
        {
            lastPrefabIndex = Random.Range(0, leftTurn.Length);
        }
        return lastPrefabIndex;
    }
    int RandomRightPath()
    {
        int randomIndex = lastPrefabIndex;
        while (randomIndex == lastPrefabIndex && rightTurn.Length > 1)
        {
            lastPrefabIndex = Random.Range(0, rightTurn.Length);
        }
        return lastPrefabIndex;
    }
}
