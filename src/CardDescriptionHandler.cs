/*
 * Keeps at most one card info button visible: showing a new button hides the one shown before, and
 * a deactivate call hides the last one shown.
 */
using UnityEngine;

/*! \class CardDescriptionHandler
 *  \brief Handles which card info button is shown.
 */
public class CardDescriptionHandler : MonoBehaviour {	
	private GameObject lastInfoButton;

	public void ShowInfoButton(GameObject _infoButton, bool _deactivate)
	{
		if (_deactivate) {
			if (lastInfoButton != null) {
				lastInfoButton.SetActive (false);
			}
		} else {
			_infoButton.SetActive(true);

			if (lastInfoButton != null && lastInfoButton != _infoButton) {
				lastInfoButton.SetActive (false);
			}

			lastInfoButton = _infoButton;
		}
	}
}
