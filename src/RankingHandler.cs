/*
 * Each time the object is enabled, turns the stored star count into a rank from 1 to 50. It then
 * unlocks the highest rank-milestone achievement reached, submits the rank to a leaderboard and
 * shows one of ten badges labelled with the number. Star progress within the rank goes to a
 * RankingStars component on the same object, if one exists. Stars fall into five bands of
 * cumulative thresholds, and each band costs a different number of stars per rank.
 */
using UnityEngine;
using com.zaltelio.standards;


public class RankingHandler : MonoBehaviour
{
	[SerializeField] private GameObject[] ranks;

	private int stars;
	private int rank;
    private int[] starsThreshold;
    private bool hasLostStars;

    private const string achieve10 = "YOUR_ACHIEVEMENT_ID_RANK_10";
    private const string achieve20 = "YOUR_ACHIEVEMENT_ID_RANK_20";
    private const string achieve30 = "YOUR_ACHIEVEMENT_ID_RANK_30";
    private const string achieve40 = "YOUR_ACHIEVEMENT_ID_RANK_40";
    private const string achieve50 = "YOUR_ACHIEVEMENT_ID_RANK_50";

    public bool HasLostStars { get => hasLostStars; set => hasLostStars = value; }

    void OnEnable()
    {
        rank = LocalGameData.RankingData.Ranking;
        stars = LocalGameData.RankingData.Stars;

        if (starsThreshold == null)
            InitArray();

         SetRank();
    }

    /// <summary>
    /// The thresholds are cumulative: 27, 67, 117, 177, 247.
    /// </summary>
    void InitArray() {
        starsThreshold = new int[5];
        starsThreshold[0] = 27;
        starsThreshold[1] = starsThreshold[0] + 40;
        starsThreshold[2] = starsThreshold[1] + 50;
        starsThreshold[3] = starsThreshold[2] + 60;
        starsThreshold[4] = starsThreshold[3] + 70;
    }


	private void SetRank(){
        // Counts above 247 are clamped to 248, which always takes the final rank-50 branch.
        if (stars > starsThreshold[4])
            stars = starsThreshold[4] + 1;

		if (stars <= starsThreshold[0])
			CalculateRank(_startRank:1, _previousThreshold:0, _starsTier:3, _starsGroup:0);
		else if (stars <= starsThreshold[1])
			CalculateRank(_startRank:10, _previousThreshold:starsThreshold[0], _starsTier:4, _starsGroup:1);
		else if (stars <= starsThreshold[2])
			CalculateRank(_startRank:20, _previousThreshold:starsThreshold[1], _starsTier:5, _starsGroup:2);
		else if (stars <= starsThreshold[3])
			CalculateRank(_startRank:30, _previousThreshold:starsThreshold[2], _starsTier:6, _starsGroup:3);
		else if (stars <= starsThreshold[4])
			CalculateRank(_startRank:40, _previousThreshold:starsThreshold[3], _starsTier:7, _starsGroup:4);
		else
			CalculateRank(_startRank:50, _previousThreshold:starsThreshold[4], _starsTier:7, _starsGroup:4);
	}

	private void CalculateRank(int _startRank, int _previousThreshold, int _starsTier, int _starsGroup){
		// Stars count from one above the previous threshold, so diff starts at 0, or at -1 for
		// zero stars. For example, 30 stars gives 10 + (30-28)/4 = 10. The integer division floors
		// the result before CeilToInt, so -1/3 still yields rank 1.
		int diff = stars - (_previousThreshold+1);
		
		rank = _startRank + Mathf.CeilToInt(diff/_starsTier);
		
		if(rank >= 50){
			GamePlatform.UnlockAchievement(achieve50);
		}
		else if (rank >= 40){
			GamePlatform.UnlockAchievement(achieve40);
		}
		else if (rank >= 30){
			GamePlatform.UnlockAchievement(achieve30);
		}
		else if (rank >= 20){
			GamePlatform.UnlockAchievement(achieve20);
		}
		else if (rank >= 10){
			GamePlatform.UnlockAchievement(achieve10);
		}

        GamePlatform.SubmitScore("YOUR_LEADERBOARD_ID_RANK", rank);

        bool isLastRank = false;
		foreach(GameObject go in ranks){
			go.SetActive(false);
		}
		
		// Each badge covers five ranks, so rank 23 gives index 4. Rank 50 gives 10, which is
		// clamped to the last badge and flagged as the final rank.
		int rkIndex = Mathf.CeilToInt(rank / 5);
		if(rkIndex >= 10){
			isLastRank = true;
			rkIndex = 9;
		}
		ranks[rkIndex].SetActive(true);
		ranks[rkIndex].GetComponentInChildren<UILabel>().text = rank.ToString();
		
		// Enables dispatch stars
		if(gameObject.GetComponent<RankingStars>())
			gameObject.GetComponent<RankingStars>().ShowStars(_starsGroup, diff, _starsTier, isLastRank, HasLostStars);
	}

    void DeactivateGameObject() {
        gameObject.SetActive(false);
    }
}
