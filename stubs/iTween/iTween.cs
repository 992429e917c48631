// Small working replacement of the iTween plug-in library, written from the game's calls: MoveTo (a
// path or a y over a time, then the oncomplete message), ShakePosition and Stop, run over frames.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3[] path;
    float duration;
    float elapsed;
    Vector3 shake;
    Vector3 origin;
    bool loop;
    string oncomplete;
    GameObject oncompletetarget;
    object oncompleteparams;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves along "path", or to "x"/"y"/"z" from where the object is, in "time" seconds.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        Vector3 from = target.transform.position;
        if (args.Contains("path"))
        {
            Vector3[] points = (Vector3[])args["path"];
            tween.path = new Vector3[points.Length + 1];
            tween.path[0] = from;
            points.CopyTo(tween.path, 1);
        }
        else
        {
            Vector3 to = from;
            if (args.Contains("x")) to.x = Number(args["x"]);
            if (args.Contains("y")) to.y = Number(args["y"]);
            if (args.Contains("z")) to.z = Number(args["z"]);
            tween.path = new Vector3[] { from, to };
        }
        tween.duration = Number(args["time"]);
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompletetarget = (args["oncompletetarget"] as GameObject) ?? target;
        tween.oncompleteparams = args["oncompleteparams"];
    }

    /// <summary>Shakes around the current position by up to "x" and "y", fading over "time"; a looping
    /// shake already running goes on.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.enabled && running.path == null) return;
        iTween tween = target.AddComponent<iTween>();
        tween.origin = target.transform.position;
        tween.shake = new Vector3(args.Contains("x") ? Number(args["x"]) : 0, args.Contains("y") ? Number(args["y"]) : 0, 0);
        tween.duration = Number(args["time"]);
        tween.loop = "loop".Equals(args["looptype"]);
    }

    /// <summary>Ends every tween on the object; a shake puts it back where it started.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.path == null && tween.enabled) target.transform.position = tween.origin;
            tween.enabled = false;
            Destroy(tween);
        }
    }

    static float Number(object value) { return value == null ? 0 : System.Convert.ToSingle(value); }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        if (path == null)
        {
            float fade = 1 - t;
            transform.position = origin + new Vector3(Random.Range(-1f, 1f) * shake.x * fade, Random.Range(-1f, 1f) * shake.y * fade, 0);
            if (t < 1) return;
            if (loop) { elapsed = 0; return; }
            transform.position = origin;
        }
        else
        {
            float along = t * (path.Length - 1);
            int leg = Mathf.FloorToInt(Mathf.Clamp(along, 0, path.Length - 2));
            transform.position = path[leg] + (path[leg + 1] - path[leg]) * (along - leg);
            if (t < 1) return;
        }
        enabled = false;
        Destroy(this);
        if (!string.IsNullOrEmpty(oncomplete)) oncompletetarget.SendMessage(oncomplete, oncompleteparams);
    }
}
