/*
 * Ring skill that costs 30 MP: with too little MP it destroys itself at Start. Otherwise it keeps
 * a collider at the camera position for about 0.07 seconds. For each monster on layer 10 it
 * touches, it spawns a hit effect at the monster's collider center and deals damage scaled from
 * TotalMP.
 */
using UnityEngine;
using Torus;

public class ItemSkill_제사장반지 : MonoBehaviour
{
    public BoxCollider2D mCollider;
    private float mElapsedTime;

    double damage;
    ItemSkill_제사장반지_effect effectObject;


    private void Awake()
    {

        effectObject = null;
        this.transform.position = MainCameraManager.instance.transform.position;
        ObjectManager.instance.AddOtherObjects(this.transform);
    }
    // Use this for initialization
    void Start()
    {
        double skillMP = 30;
        if (PlayerManager.getInstance().CurrentMP < skillMP)
        {
            Destroy(this.gameObject);
        }
        else
        {


            PlayerManager.getInstance().AddMP(-skillMP);
            mElapsedTime = 0;
            mCollider.enabled = true;
            // Damage is TotalMP times (1 + 0.02 × (skill level − 1)): TotalMP 200 at Visionmissile
            // level 6 gives 200 + 20 = 220.
            int level = PlayerManager.getInstance().mSkillManager.GetSkillLevel("Visionmissile") - 1;
            damage = PlayerManager.getInstance().TotalMP * 1.0f + PlayerManager.getInstance().TotalMP * (0.02 * level);
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused == true) { return; }
        mElapsedTime += Time.deltaTime;
        if (mElapsedTime > 0.07f)
        {
            Destroy(this.gameObject);
        }
    }
    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 10)
        {
            // The effect prefab is loaded once per instance on the first hit and reused.
            if (effectObject == null)
            {
                effectObject = AssetsLoader.getInstance().LoadAsset<ItemSkill_제사장반지_effect>("ItemSkill/제사장반지/ItemSkill_제사장반지_effect");
            }
            ItemSkill_제사장반지_effect effect = Instantiate(effectObject);
            effect.transform.position = collision.transform.GetComponent<Collider2D>().bounds.center;
            bool die = collision.gameObject.GetComponent<MonsterMoveColliderChecker>().Hit(
                       (int)PlayerManager.getInstance().GetLevel(),
                       0.0f,
                       damage,
                       0.0f,
                       0.0f,
                       false
                   );
        }
    }
}
