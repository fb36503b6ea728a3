/*
 * Shows a selected variant of a sprite by appending a suffix to its original name: with default
 * name tab and suffix _on, the selected sprite is tab_on. The default name is captured in Awake
 * before any change, and each IsSelected assignment reapplies the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISelectedButton : MonoBehaviour {

	public string selectedSpriteNameSuffix;
	public bool startSelected;
	
	private UISprite sprite;
	private string defaultSpriteName;
	
	private bool isSelected;
	public bool IsSelected {
		get {
			return isSelected;
		}
		set {
			this.isSelected = value;
			UpdateSprite();
		}
	}
	
	void Awake() {
		sprite = GetComponent<UISprite>();
		this.defaultSpriteName = sprite.spriteName;
	}
	
	// Use this for initialization
	void Start () {
		if(startSelected) {
			IsSelected = true;
		} else {
			IsSelected = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void UpdateSprite() {
		// Guards against setter calls that arrive before Awake has found the sprite.
		if(sprite == null) {
			return;
		}
		if(IsSelected) {
			sprite.spriteName = defaultSpriteName + selectedSpriteNameSuffix;
		} else {
			sprite.spriteName = defaultSpriteName;
		}
	}
}
