/*
 * Cycles an Image through mSprites, moving one frame ahead each time Delay seconds pass in
 * FixedUpdate while not paused, and restarts from the first frame whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPassiveEffect : MonoBehaviour {

	public Sprite[] mSprites;

	private Image mRenderer;
	private int Index = 0;
	public float Delay;
	private float ElapsedTime;

	private void Awake() {
		mRenderer = gameObject.GetComponent<Image>();
	}

	private void OnEnable() {
		ElapsedTime = 0.0f;
		Index = 0;
	}

	void Start() {

	}

	void FixedUpdate() {
		if (MainSystem.instance.GamePaused) {
			return;
		}

		ElapsedTime += Time.deltaTime;
		if (ElapsedTime >= Delay) {
			++Index;
			if (Index >= mSprites.Length) {
				Index = 0;
			}
			ElapsedTime = 0.0f;
			mRenderer.sprite = mSprites[Index];
		}
	}
}
