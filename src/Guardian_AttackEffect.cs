/*
 * Slides a short-lived effect forward from the shield while fading it out, and hits any layer-10
 * monster it touches for damage based on the player's defense.
 */
using UnityEngine;

public class Guardian_AttackEffect : MonoBehaviour
{
    private float XMove;
    public SpriteRenderer mRenderer;

    private float mAlpha;

    private double AddDamage;
    private double resultdamage;

    void Awake()
    {
        AddDamage = 0.01 * (PlayerManager.getInstance().mSkillManager.GetSkillLevel("Guardian") - 1);
        // Fixed at spawn: level 6 with TotalDEF 1000 gives 1000 × (0.1 + 0.05) = 150.
        resultdamage = PlayerManager.getInstance().TotalDEF * (0.1 + AddDamage);
    }


    // Use this for initialization
    void Start()
    {
        XMove = 0;
        mAlpha = 1;
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;
        
        // At 4 units per second the 1.15 travel takes about 0.29 s; over that span the alpha falls
        // from 1.2 to 0.2.
        XMove += Time.deltaTime * 4;
        mRenderer.transform.localPosition = new Vector3(0.3f + XMove, -0.5f, 0);
        if (XMove >= 1.15f)
        {
            XMove = 1.15f;
            DestroyObject(gameObject);
        }

        mAlpha = 1f - XMove / 1.15f + 0.2f;
        mRenderer.color = new Color(1,1,1, mAlpha);
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            collision.gameObject.GetComponent<MonsterMoveColliderChecker>()
                .Hit((int) PlayerManager.getInstance().GetLevel(), 0,
                    resultdamage,
                    0, 0, false, 1);
        }
    }
}
