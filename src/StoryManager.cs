using UnityEngine;
using SylaRiaFramework;

/// <summary>
/// Sits on the Story level's skip button. Shows a story's cuts one at a time on cut: a drag moves
/// the cut, and 200 pixels upward since it was shown bring the next one. Past the last cut, or on
/// a tap of the button, the story ends and Main is loaded.
/// </summary>
public class StoryManager : SMonoBehaviour<StoryManager> {

	public GameObject cut;

	// The story asked for from Main, started once the Story level is up; -1 for none.
	static int nextStory = -1;
	string[] cuts;
	int index;
	float slide;
	Vector3 basePos;

	void Start () {
		if (nextStory >= 0 && Application.loadedLevelName == "Story") {
			StartStory(nextStory);
			nextStory = -1;
		}
	}

	// Row "Story<n>" holds the cuts' art paths from column 1.
	public void StartStory (int n) {
		cuts = DataManager.Instance.tableSomething["Story" + n];
		basePos = cut.transform.position;
		ShowCut(1);
	}

	void ShowCut (int i) {
		index = i;
		slide = 0;
		cut.transform.position = basePos;
		if (index >= cuts.Length) {
			OnTouch();
			return;
		}
		cut.GetComponent<SpriteRenderer>().sprite = Util.GetSprite(cuts[index], new Vector2(0.5f, 0.5f));
	}

	public void OnSlide (float dy) {
		if (cuts == null) return;
		slide += dy;
		cut.transform.position += new Vector3(0, dy / Global.PixelToUnits, 0);
		if (slide > 200) ShowCut(index + 1);
	}

	void OnTouch () {
		cuts = null;
		Application.LoadLevel("Main");
	}

	public void ChangeStoryScene (int n) {
		nextStory = n;
		Application.LoadLevel("Story");
	}
}
