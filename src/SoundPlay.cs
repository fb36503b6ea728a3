/*
 * Plays the set clip at the set volume through the shared SoundManager whenever the UIButton on
 * the same object is clicked. Start registers the handler, so an object without a UIButton makes
 * no sound.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
    /// <summary>
    /// The audio clip.
    /// </summary>
    public AudioClip audioClip;
    /// <summary>
    /// The m button.
    /// </summary>
    private UIButton mButton;
    /// <summary>
    /// The volume.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float volume = 0.5f;

    /// <summary>
    /// Actions on start.
    /// </summary>
    private void Start()
    {
        mButton = GetComponent<UIButton>();

        if (mButton != null)
        {
            EventDelegate.Add(mButton.onClick, () => { this.OnClick(); });
        }
    }

    /// <summary>
    /// Play sound on click.
    /// </summary>
    private void OnClick()
    {
        SoundManager.Instance.PlaySound(audioClip, volume);
    }
}
