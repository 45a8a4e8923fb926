/*
 * Reuses a fixed pool of Paths pieces as a track. StartPath puts path[0] at the origin and chains
 * two more; each GeneratePaths picks a random inactive index, marks it active, queues it and snaps
 * it to the newest piece's nextSpawnPoint. RecyclePath parks the oldest queued piece away from the
 * track and chains a new one, and DestroyPaths parks them all. Start must run first, since it
 * creates the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathManager : MonoBehaviour {
	public Paths[] path;
	public Paths temp;
	/// <summary>
	/// last is the index of the newest piece, whose nextSpawnPoint the next piece attaches to.
	/// </summary>
	int random, last, pathNo = 0;
    GameObject spawnPoint;
    Vector3 previous = Vector3.zero;
    public static PathManager instance = null;
    Paths disable;
    float forwardDistance;
    Queue<Paths> toDestroy;
	// Use this for initialization
	void Start () {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(this.gameObject);

        toDestroy = new Queue<Paths>();
        spawnPoint = new GameObject();
    }
    public void StartPath()
    {
        spawnPoint = path[0].gameObject;
        spawnPoint.transform.position = Vector3.zero;
        path[0].active = true;
        path[0].gameObject.transform.position = Vector3.zero;
        temp = path[0];
        toDestroy.Enqueue(path[0]);
        last = 0;
        pathNo = 0;
        GeneratePaths(8);
        GeneratePaths(8);
    }
    public void GeneratePaths(int range)
    {
        // The upper bound is exclusive and index 0 is never chosen here; range 8 gives 1..7. range
        // must not exceed path.Length, and an inactive piece must exist in that span.
        pathNo = Random.Range(1,range);
        while (path[pathNo].active)
        {
            Debug.Log(path[pathNo].active);
            pathNo = Random.Range(1, range);
        }
        random = pathNo;
        path[random].active = true;
        toDestroy.Enqueue(path[random]);
        spawnPoint = path[random].gameObject;
        previous = path[last].nextSpawnPoint.position;
        spawnPoint.transform.position = previous;

        spawnPoint.transform.rotation = Quaternion.Euler(path[last].nextSpawnPoint.rotation.eulerAngles);
        last = random ;
    }
    public void RecyclePath(int setRange)
    {
        temp = path[last];

        disable = toDestroy.Dequeue();
        disable.active = false;
        disable.gameObject.transform.position = new Vector3(0, -1000, -750);
        GeneratePaths(setRange);
    }
    public void DestroyPaths()
    {
        toDestroy.Clear();
        for (int i=0;i<path.Length;i++)
        {
            path[i].gameObject.transform.position = new Vector3(0, 0, -750);
            path[i].active = false;
        }
        temp = path[0];
    }
}
