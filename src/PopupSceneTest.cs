/*
 * Test buttons request rewarded videos from AdsController, passing true for TestUnityAds and false
 * for the other two, and show a warning modal on success; another button loads SandboxPlayground.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PopupSceneTest : MonoBehaviour
{
	[SerializeField]
	private UILabel testLabel;
	
	private int totalSeconds = 0;

	void Awake()
	{
		
	}
	void Start ()
	{
		UM_ExampleStatusBar.text = "TEST";
		totalSeconds = 10;		
	}

	public void TestUnityAds()
	{
		AdsController.Instance.WatchRewardedVideo(Watched, null,true);
	}
	
	public void TestAdmobAds()
	{
		AdsController.Instance.WatchRewardedVideo(Watched, null,false);		
	}
	
	public void TestAdmobAds2()
	{
		AdsController.Instance.WatchRewardedVideo(Watched2, null,false);		
	}

	private void Watched()
	{
		Modals.ShowWarning(null, LangKeys.VideoCongratulations, LangKeys.Ok);
	}
	
	private void Watched2()
	{
		Modals.ShowWarning(null, LangKeys.ForgeUnlockCongratulations, LangKeys.Ok);
	}
	
	public void ChangeScene()
	{
	 	SceneManager.LoadScene("SandboxPlayground");		
	}

	IEnumerator WaitUpdateTime()
	{		
		// The loop runs while totalSeconds is at least 0, so a start of 10 shows 00:00:10 down to
		// 00:00:00 in eleven updates.
		while (totalSeconds >= 0)
		{
			UpdateTime();
			yield return new WaitForSeconds(1.0f);
			totalSeconds --;
		}
		print("break");
		yield break;
	}

	void UpdateTime()
	{
		print(totalSeconds);
		
		var t = TimeSpan.FromSeconds(totalSeconds);
		// TimeSpan splits the seconds into parts, so 3725 formats as 01:02:05.
		var answer = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
		testLabel.text = answer;
	}
}
