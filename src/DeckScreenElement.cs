/*
 * Gives deck screen components a manager property that searches the scene on each access.
 */
using UnityEngine;

public class DeckScreenElement : MonoBehaviour
{
    public DeckScreenManager manager
    {
        get
        {
            return FindObjectOfType<DeckScreenManager>();
        }
    }
}
