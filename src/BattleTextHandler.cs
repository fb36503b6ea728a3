/*
 * Shows floating combat text over heroes from a fixed pool of prefab instances created in Start.
 * Each Show method takes the first inactive pooled object, moves it to the hero's parent position,
 * starts a short rise tween and a timed deactivation, then sets the text and color. Becoming
 * inactive again is what returns an object to the pool. When every object is active, the request
 * is dropped without any text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleTextHandler : MonoBehaviour
{
    [SerializeField]
    private Camera worldCam;

    [SerializeField]
    private Camera uiCam;

    [SerializeField]
    private GameObject damagePoolParent;

    [SerializeField]
    private GameObject damageTextPrefab;

    /// <summary>
    /// Upper bound on texts visible at once; with 0, every Show call does nothing.
    /// </summary>
    [SerializeField]
    private int damagePoolAmount;

    /// <summary>
    /// Indexed by the integer value of EffectType, so it needs entries at the BLOCK and DIALOGUE
    /// positions.
    /// </summary>
    public Color[] textColors;

    List<GameObject> damagePoolList;

    public List<GameObject> cardEffectsPoolList;

    /// <summary>
    /// Must run before any Show call, since those read damagePoolList.
    /// </summary>
    void Start ()
    {
        damagePoolList = new List<GameObject>();
        for (int i = 0 ; i < damagePoolAmount ; i++)
        {
            GameObject goDamageText = Instantiate(damageTextPrefab, damagePoolParent.transform);
            goDamageText.SetActive(false);
            damagePoolList.Add(goDamageText);
        }
    }

    /// <summary>
    /// The sign is dropped, so both -25 and 25 display as "25". goHero must have a parent
    /// transform, whose position places the text.
    /// </summary>
    public void ShowDamage(GameObject goHero, int damageAmount, Color color)
    {
        DamageTextFeedback damageFeedback = GetPooledDamageText(goHero.transform.parent.position);
        if (damageFeedback == null)
        {
            return;
        }
        damageAmount = Mathf.Abs(damageAmount);

        StartDamageTextAnim(damageFeedback);
        string damageText = string.Empty;

        damageFeedback.TextUI.text = damageText + damageAmount.ToString();
        damageFeedback.TextUI.color = color;
    }

    public void ShowArmorReduction(GameObject goHero, int armorAmount, Color color)
    {
        DamageTextFeedback damageFeedback = GetPooledDamageText(goHero.transform.parent.position);
        if (damageFeedback == null)
        {
            return;
        }

        StartDamageTextAnim(damageFeedback);

        // An armorAmount of 5 displays as "(5)".
        damageFeedback.TextUI.text = "(" + armorAmount.ToString() + ")";
        damageFeedback.TextUI.color = color;
    }

    public void ShowBlock(GameObject goHero)
    {
        DamageTextFeedback damageFeedback = GetPooledDamageText(goHero.transform.parent.position);
        if (damageFeedback == null)
        {
            return;
        }

        StartDamageTextAnim(damageFeedback);
            string blockText = Localization.Get("Block");

        damageFeedback.TextUI.text = "(" + blockText + ")";
        damageFeedback.TextUI.color = textColors[(int)EffectType.BLOCK];
    }

    /// <summary>
    /// Raises the local position by 0.5 over 0.5 seconds with ease-out, and calls
    /// BeginDeactivateSelf with 1 second; pool reuse relies on the object becoming inactive again.
    /// </summary>
    private void StartDamageTextAnim(DamageTextFeedback _damage)
    {
        Vector3 pos = _damage.transform.localPosition;
        pos.y += .5f;
        TweenPosition.Begin(_damage.gameObject, .5f, pos).method = UITweener.Method.EaseOut;
        _damage.BeginDeactivateSelf(1f);
    }

    /// <summary>
    /// Scans the pool in creation order. The returned object is already active and placed at the
    /// given world position.
    /// </summary>
    private DamageTextFeedback GetPooledDamageText(Vector3 _newPos)
    {
        for (int i = 0; i < damagePoolList.Count; i++)
        {
            if (!damagePoolList[i].activeInHierarchy)
            {
                damagePoolList[i].SetActive(true);
                damagePoolList[i].transform.position = _newPos;
                return damagePoolList[i].GetComponent<DamageTextFeedback>();
            }
        }
        return null;
    }

    /// <summary>
    /// Shows the text as given, without localization, in the DIALOGUE color.
    /// </summary>
    public void ShowCustomText(string text , GameObject goHero)
    {
        DamageTextFeedback damageFeedback = GetPooledDamageText(goHero.transform.parent.position);
        if (damageFeedback == null)
        {
            return;
        }

        StartDamageTextAnim(damageFeedback);

        damageFeedback.TextUI.text = text;
        damageFeedback.TextUI.color = textColors[(int)EffectType.DIALOGUE];
    }

    public void RPCShowEffect()
    {
    }
}
