/*
 * Shows each frame once on its Image for frameTime seconds, then hides its own object. Play shows
 * the object and restarts from the first frame if it is already playing; with no frames, the
 * object is hidden at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 序列帧动画：在本物体的 Image 上播放一遍，然后隐藏本物体（对象池据此回收）
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    public Sprite[] frames = new Sprite[0];
    public float frameTime = 0.1f;

    private Image image;

    void Awake()
    {
        image = gameObject.GetComponent<Image>();
    }

    public void Play()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(CoPlay());
    }

    IEnumerator CoPlay()
    {
        for (int i = 0; i < frames.Length; i++)
        {
            image.sprite = frames[i];
            yield return new WaitForSeconds(frameTime);
        }
        gameObject.SetActive(false);
    }
}
