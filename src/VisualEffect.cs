/*
 * Places a one-shot effect at a per-team start position, optionally tweens it to a per-team end
 * position, shakes the screen and plays a sound, then destroys it after timeToDestroy seconds.
 */
using UnityEngine;
using com.zaltelio.standards;

public class VisualEffect : MonoBehaviour {

    public bool isLocalStartPosition;
    public Vector3[] startPosition;
    public bool tweenToEnd;
    public float tweenDuration;
    public bool isLocalEndPosition;
    public Vector3[] EndPosition;
    public bool hasShakeScreen;
    public float shakeDuration;
    public float shakeSpeed;
    public float shakeMagnitude;
    public bool shakeAtEnd;

    public bool playSFX;
    public AudioClip sfx;

    public float timeToDestroy = 1f;

    [ContextMenu("Test Effect")]
    public void TestEffect()
    {
        StartEffect(0);
    }

    public void StartEffect(int teamID)
    {
        if(hasShakeScreen == true && shakeAtEnd == false)
        {
            // The shake plays now unless shakeAtEnd defers it to DestroyThis.
            PerlinShake.instance.PlayShake(shakeDuration, shakeSpeed, shakeMagnitude);
        }

        // teamID indexes startPosition and EndPosition, so each needs an entry for every team
        // used.
        if (isLocalStartPosition == true)
            gameObject.transform.localPosition = startPosition[teamID];
        else
            gameObject.transform.position = startPosition[teamID];

        if (tweenToEnd == true)
        {
            // The last argument is true when the end position is not local.
            TweenPosition.Begin(gameObject, tweenDuration, EndPosition[teamID], !isLocalEndPosition);
        }

        if(playSFX && sfx != null)
            Singleton<SoundManager>.Instance.PlaySound(sfx, 1f);

        Invoke("DestroyThis", timeToDestroy);
    }

    void DestroyThis()
    {
        if (hasShakeScreen == true && shakeAtEnd == true)
        {
            PerlinShake.instance.PlayShake(shakeDuration, shakeSpeed, shakeMagnitude);
        }
        Destroy(gameObject);
    }

    
}
