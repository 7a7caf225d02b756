/*
 * Sets this object's RectTransform height to the given value, keeping its width.
 */
using UnityEngine;

public class StretchItem : MonoBehaviour
{
    public void Stretch(float value)
    {
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(gameObject.GetComponent<RectTransform>().sizeDelta.x, value);
    }
}
