using System;
using UnityEngine;
using com.zaltelio.standards;

public class OpenZalteLioLink : MonoBehaviour {
    
    public event Action LinkClicked;

    public enum LinkType {
        MoreGames,
        Facebook,
        Twitter,
    }

    public LinkType linkType;

    private string URL;

	// Use this for initialization
	void Start () {
        // URL is chosen once in Start, so changing linkType later has no effect.
        switch (linkType) {
            case LinkType.Facebook:
                URL = ZalteLio_URLs.Facebook;
                break;
            case LinkType.Twitter:
                URL = ZalteLio_URLs.Twitter;
                break;
            case LinkType.MoreGames:
                URL = ZalteLio_URLs.MoreGamesURL;
                break;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Called through the NGUI click message.
    /// </summary>
    private void OnClick() {
        OpenLink();
    }

    private void OpenLink() {
        // Do any custom stuff based on which link was clicked, before opening the link
        if (LinkClicked != null) {
            LinkClicked();
        }

        if (!String.IsNullOrEmpty(URL)) {
            Application.OpenURL(URL);
        }
    }
}
