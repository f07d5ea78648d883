/*
 * At start, puts one log instance, rotated -90 degrees around X, on each child of this object
 * except the last, and parents the log to that child.
 */
using UnityEngine;

public class TreesKostil : MonoBehaviour
{
    public Transform treesContainer;
    public GameObject log;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < gameObject.transform.childCount - 1 ; i++)
        {
            GameObject parentObject = gameObject.transform.GetChild(i).gameObject;

            // The log is spawned at the child's world position and parented afterwards, so it
            // keeps that position.
            GameObject logObj = Instantiate(log, parentObject.transform.position, Quaternion.Euler(-90f, 0f, 0f));
            logObj.transform.SetParent(parentObject.transform);
        }
    }
}
