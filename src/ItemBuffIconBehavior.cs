/*
 * Buff icon that counts its remaining time down each frame and darkens by the elapsed share; when
 * time runs out it removes its guid from the player's icon dictionary and destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemBuffIconBehavior : MonoBehaviour
{
    public string guid;
    public Image mIcon;
    public Image mFade;
    public Text mNumber;
    public float mRemainTime;
    public float mEndTime;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        mRemainTime -= Time.deltaTime;
        if (mRemainTime <= 0)
        {
            if (PlayerManager.getInstance().mExpendabilityBuffIconDic.ContainsKey(guid))
            {
                PlayerManager.getInstance().mExpendabilityBuffIconDic.Remove(guid);
            }
            Destroy(this.gameObject);
        }
        SetTime(mRemainTime, mEndTime);
    }

    public void SetTime(float now, float max)
    {
        // Fill is the elapsed share: now 30 of max 120 gives 0.75.
        mFade.fillAmount = 1 - (now / max);
    }

    public void SetNumber(int num)
    {
        mNumber.text = num.ToString();
    }
}
