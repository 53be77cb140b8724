/*
 * Shows a monster's health bar. It stays hidden until the monster first drops below max HP, then
 * follows its facing and writes the HP ratio into a per-monster copy of the bar material.
 */
using UnityEngine;

public class MonsterHPBarBehaviour : MonoBehaviour
{
    Transform HPFrameRenderer;
    SpriteRenderer HPRenderer;

    public Material HPMaterial;

    MonsterInfo mMonsterInfo;
    MonsterAnimation mAnimation;

    int State;
    float mHpRatio;
    float mPrevHpRatio;

    // Use this for initialization
    void Awake ()
    {
        State = 0;

        HPFrameRenderer = transform.Find("HPFrame");
        
        HPRenderer = HPFrameRenderer.Find("HPBar").GetComponent<SpriteRenderer>();

        // Each monster gets its own material copy, so setting _FillX on one bar does not change
        // the others.
        HPMaterial = Instantiate<Material>(HPMaterial);

        HPRenderer.material = HPMaterial;

        mMonsterInfo = GetComponent<MonsterInfo>();

        mAnimation = GetComponent<MonsterAnimation>();

        mHpRatio = 1.0f;
        // Starting at 0 guarantees the first visible tick writes the fill.
        mPrevHpRatio = 0.0f;
    }

	void Start ()
    {
        
    }

    void FixedUpdate()
    {
        if(State == 0)
        {
            // 풀피가 아닐 경우 체력판을 활성화
            if (mMonsterInfo.MonsterStats.HP < mMonsterInfo.MaxHP)
            {
                if (HPFrameRenderer.gameObject.activeInHierarchy == false)
                {
                    HPFrameRenderer.gameObject.SetActive(true);
                }

                // State only moves from 0 to 1, so the bar stays shown even after HP is restored.
                State = 1;
            }
        }
        else if(State == 1)
        {
            // 몬스터의 방향에 맞추어서 체력판을 뒤집어준다.
                HPFrameRenderer.localScale = mAnimation.mRenderingArrow;

            // For example, 30 HP of 120 max gives 0.25. The material is updated only when the
            // ratio changes.
            mHpRatio = (float)(mMonsterInfo.MonsterStats.HP / mMonsterInfo.MaxHP);
            {
                // 이전 체력과 다른 체력일 경우만 변경
                if (mPrevHpRatio != mHpRatio)
                {
                    mPrevHpRatio = mHpRatio;

                    HPRenderer.material.SetFloat("_FillX", mHpRatio);
                }
            }
        }
	}
}
