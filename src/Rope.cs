/*
 * Draws a two-point line between two transforms, refreshes it every frame and hides it when they
 * are more than 5 units apart.
 */
using UnityEngine;

[RequireComponent (typeof(LineRenderer))]
public class Rope : MonoBehaviour
{
    public Transform startPosition;
    public Transform endPosition;

    [HideInInspector] public LineRenderer lr;
    Vector3[] positions;

    public float width = 0.05f;

    void Start()
    {
        positions = new Vector3[2] { startPosition.position, endPosition.position };
        lr = GetComponent<LineRenderer>();
        lr.SetPositions(positions);
        lr.SetWidth(width, width);
    }

    private void Update()
    {
        positions = new Vector3[2] { startPosition.position, endPosition.position };

        lr.SetPositions(positions);

        // At exactly 5 units apart, the line stays visible.
        if (Vector3.Distance(startPosition.position, endPosition.position) > 5)
            lr.enabled = false;
        else
            lr.enabled = true;
    }
}
