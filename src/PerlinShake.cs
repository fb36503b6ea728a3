using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the object it sits on (the battle camera) for a moment, then puts it back.
/// </summary>
public class PerlinShake : MonoBehaviour
{
    private static PerlinShake mInstance;

    /// <summary>
    /// The scene's PerlinShake, or one added to the main camera (or a new object) when none exists.
    /// </summary>
    public static PerlinShake instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PerlinShake>();
                if (mInstance == null)
                {
                    GameObject target = Camera.main != null ? Camera.main.gameObject : new GameObject("PerlinShake");
                    mInstance = target.AddComponent<PerlinShake>();
                }
            }
            return mInstance;
        }
    }

    private Vector3 restPosition;
    private IEnumerator shake;

    public void PlayShake(float duration, float speed, float magnitude)
    {
        // A new shake replaces one still running, starting from the rest position.
        if (shake != null)
        {
            StopCoroutine(shake);
            transform.localPosition = restPosition;
        }
        shake = Shake(duration, speed, magnitude);
        StartCoroutine(shake);
    }

    /// <summary>
    /// The offset follows smooth noise sampled at speed per second, and fades out over the duration.
    /// </summary>
    IEnumerator Shake(float duration, float speed, float magnitude)
    {
        restPosition = transform.localPosition;
        float seed = Random.Range(0f, 100f);
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float damper = elapsed >= duration ? 0f : 1f - elapsed / duration;
            float t = seed + elapsed * speed;
            float x = Noise(t) * magnitude * damper;
            float y = Noise(t + 37.5f) * magnitude * damper;
            transform.localPosition = restPosition + new Vector3(x, y, 0f);
            yield return null;
        }

        transform.localPosition = restPosition;
        shake = null;
    }

    /// <summary>
    /// Smooth one-dimensional value noise in [-1, 1].
    /// </summary>
    static float Noise(float t)
    {
        int i = Mathf.FloorToInt(t);
        float f = t - i;
        float u = f * f * (3f - 2f * f);
        return Hash(i) + (Hash(i + 1) - Hash(i)) * u;
    }

    static float Hash(int n)
    {
        n = (n << 13) ^ n;
        return 1f - ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 1073741824f;
    }
}
