// Stands in for iTween (Hash, MoveTo, PunchScale): a component added to the target moves or punches
// its transform over the given time on the engine clock, then removes itself. Easing is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private bool punch;
    private Vector3 target;
    private Vector3 start;
    private float time = 1f;
    private float delay;
    private float elapsed;
    private bool started;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd trailing argument is silently dropped here, whereas iTween logs an error and
        // returns null when the argument count is odd.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Only a Vector3 position is accepted here, whereas iTween also takes a Transform for
        // position.
        Launch(target, false, (Vector3)args["position"], args);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        PunchScale(target, Hash("amount", amount, "time", time));
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, true, (Vector3)args["amount"], args);
    }

    private static void Launch(GameObject go, bool punch, Vector3 target, Hashtable args)
    {
        iTween tween = go.AddComponent<iTween>();
        tween.punch = punch;
        tween.target = target;
        if (args.ContainsKey("time"))
        {
            tween.time = Convert.ToSingle(args["time"]);
        }
        if (args.ContainsKey("delay"))
        {
            tween.delay = Convert.ToSingle(args["delay"]);
        }
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!started)
        {
            started = true;
            start = punch ? transform.localScale : transform.position;
        }
        float t = time <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / time);
        if (punch)
        {
            // Swings around the start scale and settles back on it.
            float swing = (float)(Math.Sin(t * Math.PI * 4) * (1 - t));
            transform.localScale = start + target * swing;
        }
        else
        {
            transform.position = start + (target - start) * t;
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}
