using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Stacked boss bar: one layer per 100 HP plus a partial top layer, with an "X n" counter of layers
/// left.
/// </summary>
public class BossHPBarBehaviour : MonoBehaviour {

	
	public int Type;

	Transform HPFrameRenderer;
	SpriteRenderer HPRenderer_Prefab;
	public Material HPMaterial;

	MonsterInfo mMonsterInfo;
	MonsterAnimation mAnimation;

	int State;
	float mHpRatio;
	float mPrevHpRatio;

	List<SpriteRenderer> HPRendererList;
	int mnHpChoice_Prev;
	int mnHpChoice;
	float mfHpChoice;
	float mHpChoiceMax;

	public Canvas HPTextCanvas;
	public Text HPText;

	void Awake()
	{
		HPRendererList = new List<SpriteRenderer>();
		State = 0;

		HPFrameRenderer = transform.Find("HPFrame");
		HPFrameRenderer.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("UI/BossHP/monster_hp{0}frame", Type + 1));
		HPRenderer_Prefab = HPFrameRenderer.Find("HPBar").GetComponent<SpriteRenderer>();

		mMonsterInfo = GetComponent<MonsterInfo>();
		mAnimation = GetComponent<MonsterAnimation>();


		mHpRatio = 1.0f;
		mPrevHpRatio = 0.0f;

		//일단 기본적으로 1/100 만큼의 체력바, 혹은 그 단위 미만의 체력바가 생성될것. 
		//즉 체력바의 최대값 또는 최소값이 정규화되버림

		int totalHP = (int)mMonsterInfo.BaseMonsterStats.HP;
		// Example: 1250 HP gives 12 full layers and a remainder of 50, drawn as a half-filled 13th
		// layer.
		int hpunit = totalHP / 100;
		int hpsubunit = totalHP % 100;
		mfHpChoice = 0;

		for (int i = 0; i < hpunit ; ++i)
		{
			SpriteRenderer renderer = Instantiate(HPRenderer_Prefab, HPFrameRenderer);
			// Sprites cycle through six colours; each later layer sorts above the one below it.
			renderer.sprite = Resources.Load<Sprite>(string.Format("UI/BossHP/monster_hp{0}_{1}", Type + 1, i % 6));
			// Each layer gets its own material copy so its _FillX can be set independently.
			HPMaterial = Instantiate(HPMaterial);
			renderer.material = HPMaterial;
			renderer.sortingOrder = 3 + i;

			HPRendererList.Add(renderer);
			// After the loop mfHpChoice is the number of full layers, 12 for 1250 HP (it held the last
			// index, 11, which left the top layer empty at full HP and gave the part layer its colour).
			mfHpChoice = i + 1;
		}

		if (hpsubunit > 0)
		{
			SpriteRenderer renderer = Instantiate(HPRenderer_Prefab, HPFrameRenderer);
			// Remainder layer always uses the type-1 sprite set, regardless of Type.
			renderer.sprite = Resources.Load<Sprite>(string.Format("UI/BossHP/monster_hp1_{0}", mfHpChoice % 6));
			HPMaterial = Instantiate(HPMaterial);
			renderer.material = HPMaterial;
			renderer.sortingOrder = 3 + (int)mfHpChoice + 1;

			// Example: 12 + 0.5 gives 12.5, which becomes mHpChoiceMax.
			mfHpChoice += ((float)hpsubunit / 100.0f);
			renderer.material.SetFloat("_FillX", mfHpChoice);

			HPRendererList.Add(renderer);
		}

		

		HPTextCanvas.sortingOrder = 3 + (int)mfHpChoice + 2;
		// Shows the rounded-up layer count, e.g. 12.5 shows "X13".
		HPText.text = string.Format("X{0}", Mathf.CeilToInt(mfHpChoice));
		mHpChoiceMax = mfHpChoice;
		mnHpChoice = (int)mfHpChoice;
		mnHpChoice_Prev = mnHpChoice;

		// The template bar is removed once its copies are made, so it is never drawn itself.
		DestroyObject(HPRenderer_Prefab.gameObject);
	}

	// Use this for initialization
	void Start () {
		

	}

	void FixedUpdate () {

		// State 0 only reveals the frame on the first fixed step.
		if (State == 0)
		{
			HPFrameRenderer.gameObject.SetActive(true);

			State = 1;
		}
		else if (State == 1)
		{
			// Mirrors the bar with the boss's facing.
			HPFrameRenderer.localScale = mAnimation.mRenderingArrow;

			mHpRatio = (float)(mMonsterInfo.MonsterStats.HP / mMonsterInfo.MaxHP);

			if (mPrevHpRatio != mHpRatio)
			{
				mPrevHpRatio = mHpRatio;
				// Example: half health of a 12.5 max gives 6.25; layer i gets fill 6.25 - i, so
				// layers above are empty and those below are full.
				mfHpChoice = mHpRatio * mHpChoiceMax;

				
				if (mfHpChoice > 1.0f)
				{
					HPText.text = string.Format("X{0}", Mathf.CeilToInt(mfHpChoice));
				}
				else
				{
					HPText.text = string.Empty;
				}

				mnHpChoice = (int)mfHpChoice;

				int loopnum = mnHpChoice;

				// Every layer is always refreshed so emptied ones fall to zero fill.
				if (HPRendererList.Count > mnHpChoice)
				{
					loopnum = HPRendererList.Count;
				}

				for (int i = 0; i < loopnum; ++i)
				{
					HPRendererList[i].material.SetFloat("_FillX", (mfHpChoice - i));
				}
			}
			
		}

	}
}
