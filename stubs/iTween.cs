/*
 * Stand-in for the iTween plug-in: Hash, and MoveTo, which really moves the object, linearly,
 * over its "time", to "position" (local with "islocal"), back and forth with looptype "pingPong".
 */
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;
    bool isLocal;
    bool pingPong;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd last argument is dropped silently; iTween's own Hash logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.pingPong = args.ContainsKey("looptype") && "pingPong".Equals(args["looptype"].ToString());
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : elapsed / time;
        if (pingPong)
        {
            t %= 2;
            if (t > 1) t = 2 - t;
        }
        else if (t >= 1)
        {
            t = 1;
            enabled = false;
        }
        Vector3 pos = Vector3.Lerp(from, to, t);
        if (isLocal) transform.localPosition = pos;
        else transform.position = pos;
    }
}
