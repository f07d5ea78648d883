using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message at a place in the world, taken from the MonoPull pool and given back once shown.
/// </summary>
public class InGamePopup : MonoBehaviour
{
    public Text text;

    float show_time = 1f;

    public void Show(Vector3 position, Color color, string message, float delay)
    {
        transform.position = position;
        text.color = color;
        text.text = message;
        StartCoroutine(ReturnToPool(delay + show_time));
    }

    IEnumerator ReturnToPool(float time)
    {
        yield return new WaitForSeconds(time);
        MonoPull.Instance.Return(gameObject);
    }
}
