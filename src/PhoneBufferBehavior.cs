using UnityEngine;

/// <summary>
/// Spacer added above older messages; its height makes room for the new one.
/// </summary>
public class PhoneBufferBehavior : MonoBehaviour
{
    public void SetHeight(float height)
    {
        RectTransform _rect = GetComponent<RectTransform>();
        _rect.sizeDelta = new Vector2(_rect.sizeDelta.x, height);
    }
}
