/*
 * On start, spawns two random prefabs from objects, each moved by the position of an independently
 * chosen spawn transform, given its rotation and parented here, so both may use the same spawn.
 */
using UnityEngine;

public class ObjectShowUp : MonoBehaviour {
    public GameObject[] objects;
    public Transform[] spawn;
    int rand;
	// Use this for initialization
	void Start () {
        GameObject go = Instantiate(objects[Random.Range(0, objects.Length)]);
        rand = Random.Range(0, spawn.Length);
        go.transform.position += spawn[rand].position;
        go.transform.rotation = spawn[rand].rotation;
        go.transform.SetParent(this.gameObject.transform);
        GameObject go2 = Instantiate(objects[Random.Range(0, objects.Length)]);
        rand = Random.Range(0, spawn.Length);
        go2.transform.position += spawn[rand].position;
        go2.transform.rotation = spawn[rand].rotation;
        go2.transform.SetParent(this.gameObject.transform);
    }
}
