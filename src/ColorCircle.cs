/*
 * Raises getPos with this marker's anchored position when setShowColor is called; calling it with
 * no subscriber throws.
 */
using UnityEngine;

public class ColorCircle : MonoBehaviour {

    public delegate void RetureTextuePosition(Vector2 pos);

    public event RetureTextuePosition getPos;

    private RectTransform rt;

    void Awake() {
        rt = GetComponent<RectTransform>();
    }

    public void setShowColor() {
        getPos(rt.anchoredPosition);
    }
	
}
