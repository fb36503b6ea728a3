/*
 * Holds references linking the deck screen's model, view and controller.
 */
using UnityEngine;

public class DeckScreenManager : MonoBehaviour
{
    public DeckScreenModel model;
    public DeckScreenView view;
    public DeckScreenController controller;
}
