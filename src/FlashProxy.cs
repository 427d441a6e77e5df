/*
 * Fades an Image's alpha linearly from startAlpha down to zero over flashTime seconds after each
 * Flash call, then deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashProxy : MonoBehaviour
{
    public float startAlpha = 0.7f;

    float curTime;
    float flashTime = 0.3f;
    Image imgFlash;
    float curAlpha;

    void Awake()
    {
        imgFlash = gameObject.GetComponent<Image>();
    }

    void Update()
    {
        // Before any Flash call curAlpha is 0, so the first Update hides the object until Flash
        // reactivates it.
        if (curAlpha <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
        curTime += Time.deltaTime;
        // For example, startAlpha 0.7 and curTime 0.15 give (0.3-0.15)/0.3*0.7 = 0.35.
        curAlpha = (flashTime - curTime) / flashTime * startAlpha;
        curAlpha = Mathf.Max(0, curAlpha);
        SetAlpha();
    }

    public void Flash()
    {
        gameObject.SetActive(true);
        curAlpha = startAlpha;
        SetAlpha();
        curTime = 0;
    }

    void SetAlpha()
    {
        Color c = imgFlash.color;
        c.a = curAlpha;
        imgFlash.color = c;
    }
}
