/*
 * Hides a damage text after a delay: BeginDeactivateSelf waits the given time, FadeOut fades the
 * alpha to zero over fadeoutTime, and then the object is deactivated.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageTextFeedback : MonoBehaviour {

    public Text TextUI { get { return textUI; } }

    [SerializeField]
    private Text textUI;

    [SerializeField]
    private float fadeoutTime = 0.5f;

    public void BeginDeactivateSelf(float time)
    {
        Invoke("FadeOut", time);
    }

    void DeactivateSelf()
    {
        gameObject.SetActive(false);
    }

    void FadeOut()
    {
        textUI.CrossFadeAlpha(0, fadeoutTime, true);
        Invoke("DeactivateSelf", fadeoutTime);
    }
}
