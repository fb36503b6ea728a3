/*
 * Shows chat emojis in a networked match. A picker box fades in and out. A clicked emoji pops up
 * over the local player, and a Photon RPC asks every other client to pop the same emoji index over
 * the opponent. Each bubble scales up, plays a sound and hides itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using com.zaltelio.standards;

public class EmojiHandler : Photon.MonoBehaviour {
    [SerializeField] private GameObject emojiBox;
    [SerializeField] private UIButton[] btnEmojis;

    [SerializeField] private GameObject playerEmoji;
    [SerializeField] private UISprite spritePlayerEmoji;
    [SerializeField] private GameObject opponentEmoji;
    [SerializeField] private UISprite spriteOpponentEmoji;
    [SerializeField] private string[] emojiSpriteNames;

    [SerializeField] private AudioClip emojiSound;
    
    private UISprite currentSprite;
    private bool isOpen;


    void Start () {

        //play emoji
        for (int i = 0; i < btnEmojis.Length; i++)
        {
            // Each button gets its own delegate with its single parameter fixed to the loop index,
            // so button i shows emojiSpriteNames[i]. The two arrays must line up.
            EventDelegate onClickEvent = new EventDelegate(this, "OnClickEmoji");
            onClickEvent.parameters[0].value = i;
            EventDelegate.Add(btnEmojis[i].onClick, onClickEvent);
        }

    }

    public void ShowEmojiBox()
    {
        if (!emojiBox.activeSelf)
        {
            emojiBox.SetActive(true);
        }

        // This acts as a toggle. A call while the box is open cancels the pending auto-hide and
        // fades the box out. Otherwise the box fades to alpha 1 in 0.3 s and a hide is scheduled
        // for 3 s later.
        if (isOpen)
        {
            CancelInvoke("HideEmojiBox");
            HideEmojiBox();
        }
        else {
            TweenAlpha.Begin(emojiBox, 0.3f, 1, 0);
            Invoke("HideEmojiBox",3);
            isOpen = true;
        }
    }

    private void HideEmojiBox() {
        TweenAlpha.Begin(emojiBox, 0.3f, 0, 0);
        isOpen = false;
    }

    private void OnClickEmoji(int _i)
    {
        CancelInvoke("HideEmojiBox");
        HideEmojiBox();

        ShowEmoji(playerEmoji,spritePlayerEmoji,_i,true);

        ShowEmojiToOpponent(_i);
    }

    private void ShowEmojiToOpponent(int _i) {

        // Only the index travels; each receiver looks the sprite up in its own emojiSpriteNames.
        photonView.RPC("RpcShowEmojiToOpponent", PhotonTargets.Others,_i);

    }

    //RPC receiver
    [PunRPC]
    public void RpcShowEmojiToOpponent(int _i) {
        ShowEmoji(opponentEmoji, spriteOpponentEmoji, _i,false);
    }


    private void ShowEmoji(GameObject _go, UISprite _sprite, int _i, bool _isPlayer)
    {
        // Cancelling the pending hide for this bubble lets an emoji shown within 2 s of the last
        // one stay its full time, instead of vanishing on the older timer.
        if (_isPlayer)
        {
            CancelInvoke("HidePlayerEmoji");
        }
        else {
            CancelInvoke("HideOpponentEmoji");
        }

        _go.transform.localScale = Vector3.zero;
        _sprite.spriteName = emojiSpriteNames[_i];
        _go.SetActive(true);
        TweenScale.Begin(_go, 0.1f, Vector3.one).method = UITweener.Method.EaseInOut;
        SoundManager.Instance.PlaySound(emojiSound, 2);


        // The coroutine reads this shared field 0.15 s later, after the 0.1 s scale tween has
        // finished, and refreshes that sprite's anchors.
        currentSprite = _sprite;
        StartCoroutine(UpdateSpriteAnchor());

        if (_isPlayer)
        {
            Invoke("HidePlayerEmoji", 2);
        }
        else {
           Invoke("HideOpponentEmoji", 2);
        }
    }

    IEnumerator UpdateSpriteAnchor() {
        yield return new WaitForSeconds(0.15f);
        currentSprite.UpdateAnchors();
    }

    private void HidePlayerEmoji()
    {
        TweenScale.Begin(playerEmoji, 0.2f, Vector3.zero);
    }
    private void HideOpponentEmoji()
    {
        TweenScale.Begin(opponentEmoji, 0.2f, Vector3.zero);
    }
}
