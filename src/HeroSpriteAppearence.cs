using UnityEngine;

/// <summary>
/// Sits in the hero prefab's children and holds the hero's portrait, which HeroView puts on the
/// slot.
/// </summary>
public class HeroSpriteAppearence : MonoBehaviour
{
    public Sprite sprite;
}
