/*
 * Public methods that show or hide this object's own GameObject.
 */
using UnityEngine;

public class SetActiveRoot : MonoBehaviour {

    public void EnableRoot() {
        gameObject.SetActive(true);
    }


    public void DisableRoot() {
        gameObject.SetActive(false); 
    }
}
