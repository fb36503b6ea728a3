/*
 * Lights the star row for the current rank band. Only the given group is shown; stars up to the
 * position within the current rank are filled and the rest emptied. The newest star gets a punch
 * animation unless stars were lost, and at the final rank every star is filled and punched.
 */
using UnityEngine;

public class RankingStars : MonoBehaviour
{
	[SerializeField] private GameObject[] starsGroup;
	
	public void ShowStars(int _groupIndex, int _diff, int _tier, bool _isLastRank, bool _hasLostStars){
		foreach(GameObject go in starsGroup){
			go.SetActive(false);
		}
		starsGroup[_groupIndex].SetActive(true);

		// For example, diff 6 with tier 4 gives index 2, so three stars show full. A diff of -1
		// gives a negative index and skips all star updates.
		int starIndexToShow = _diff % _tier;
		if(starIndexToShow >= 0){
			Transform t = starsGroup[_groupIndex].transform;
			if(!_hasLostStars)
				iTween.PunchScale(t.GetChild(starIndexToShow).gameObject, iTween.Hash("amount", new Vector3(1.5f, 1.5f, 1.5f), "time", 0.5f, "delay", 0.25f));
			
			for(int i=0; i<t.childCount; i++){
				if(i<=starIndexToShow)
					t.GetChild(i).GetComponent<UISprite>().spriteName = "RANKING_Star_Full";
				else
					t.GetChild(i).GetComponent<UISprite>().spriteName = "RANKING_Star_Empty";
			}
			
			if(_isLastRank){
				UISprite[] sprites = t.GetComponentsInChildren<UISprite>();
				foreach(var sprite in sprites){
					sprite.spriteName = "RANKING_Star_Full";
					iTween.PunchScale(sprite.gameObject, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
				}			
			}
		}
	}

}
