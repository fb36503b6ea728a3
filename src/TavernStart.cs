/*
 * Tavern parts reach the shared model, view and controller through a TavernManager that is
 * searched for in the scene on every access.
 */
using UnityEngine;

public class TavernElement : MonoBehaviour
{
    public TavernManager manager {
        get => FindObjectOfType<TavernManager>();
    }
}
public class TavernManager : MonoBehaviour
{
    public TavernModel model;
    public TavernView view;
    public TavernController controller;
}
