/*
 * Fills a card-detail popup with the strings that Modals.CardDescription passes in, setting label
 * texts and sprite names directly. Escape outside the tutorial hides it and clears Modals' shared
 * isPopupOpen flag.
 */
using UnityEngine;

public class ShowCardDescription : MonoBehaviour
{
    #region FIELDS
    [SerializeField] UILabel cardName = null;
    [SerializeField] UILabel cardDescription = null;
    [SerializeField] UILabel mana = null;
    [SerializeField] UISprite cardSprite = null;
    [SerializeField] UISprite frameSprite = null;
    [SerializeField] UISprite weaponSprite = null;
    #endregion

    #region COMMAND_METHODS
    /// <summary>
    /// Each value is assigned as is, with no checks.
    /// </summary>
    public void Show(string _cardName, string _cardDesc, string _cardSprite, string _frameSprite, string _mana, string _weaponSprite)
    {
        cardName.text = _cardName;
        cardDescription.text = _cardDesc;
        mana.text = _mana;
        cardSprite.spriteName = _cardSprite;
        frameSprite.spriteName = _frameSprite;
        weaponSprite.spriteName = _weaponSprite;
    }
    #endregion

    #region PRIVATE_METHODS
    void ClosePopup()
    {
        Modals.Instance.isPopupOpen = false;
        gameObject.SetActive(false);
    }
    #endregion

    #region AWAKE & UPDATE
    /// <summary>
    /// Unlike PopupModal, this has no CanBlockClose check, so Escape hides it whenever the tutorial
    /// is inactive.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !LocalSaveData.TutorialData.IsTutorialActive)
        {
            ClosePopup();
        }
    }
    #endregion
}
