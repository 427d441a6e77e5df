/*
 * Moves its object back and forth at constant speed between two local positions with iTween,
 * starting at fromVec. Each leg takes animTime seconds.
 */
using UnityEngine;

public class SpriteMove : MonoBehaviour
{

    public Vector3 fromVec;
    public Vector3 toVec;
    public float animTime = 1f;

    void Start()
    {
        transform.localPosition = fromVec;
        iTween.MoveTo(gameObject, iTween.Hash("position", toVec, "time", animTime, "islocal", true, "looptype", "pingPong", "easetype", "linear"));
    }

}
