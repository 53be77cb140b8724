/*
 * Shows the player's stats in three text blocks, rebuilt from PlayerManager each time the panel is
 * enabled. One StringBuilder created in Awake is cleared and reused for each block: the top block
 * holds level and experience, the left holds resources and offensive stats, and the right holds
 * defenses, attributes and recovery. Update keeps the scroll content's height equal to the main
 * text's height. The close button plays a sound and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class StatusUIManager : MonoBehaviour
{
    public RectTransform mContent;
    public Text mText;
    /// <summary>
    /// Shared scratch buffer; it is emptied before each block, so no text carries over from one
    /// block to the next.
    /// </summary>
    private StringBuilder mBuilder;
    public Button Btn_Close;

    public Text mTopText;
    public Text mLeftText;
    public Text mRightText;
    void Awake()
    {
        // Created in Awake rather than Start so it exists for the first OnEnable, which runs ahead
        // of Start.
        mBuilder = new StringBuilder();
        Btn_Close.onClick.AddListener(CloseBtn);
    }
    private void OnEnable()
    {
        // Remove(0, Length) empties the builder while keeping its allocated capacity.
        mBuilder.Remove(0,mBuilder.Length);

        mBuilder.Append(string.Format("레벨 {0}",PlayerManager.getInstance().GetLevel().ToString("F0")));
        mBuilder.AppendLine();
        // The percentage is current over next times 100, shown with two decimals; for example, 250
        // of 1000 shows 25.00.
        mBuilder.Append(string.Format("경험치 : {0}/{1} ({2}%)",
            PlayerManager.getInstance().GetCurrentExp().ToString("F0"),
            PlayerManager.getInstance().GetNextExp().ToString("F0"),
        (PlayerManager.getInstance().GetCurrentExp() / PlayerManager.getInstance().GetNextExp() * 100d).ToString("F2")));
        

        mTopText.text = mBuilder.ToString();

        mBuilder.Remove(0, mBuilder.Length);

        // Whole-number stats use F0, and rates and percentages use one decimal.
        mBuilder.Append(string.Format("최대 체력 {0}", PlayerManager.getInstance().TotalHP.ToString("F0")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("최대 마나 {0}", PlayerManager.getInstance().TotalMP.ToString("F0")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("최대 스태미너 {0}", PlayerManager.getInstance().TotalSP.ToString("F0")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("공격력 {0}", PlayerManager.getInstance().TotalATK.ToString("F0")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("공격속도 초당 {0}회", PlayerManager.getInstance().TotalATKSpeed.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("치명타확률 {0}%", PlayerManager.getInstance().TotalCriticalChance.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("치명타데미지 {0}%", PlayerManager.getInstance().TotalCriticalDamage.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("스텀블파워 {0}", PlayerManager.getInstance().TotalStumblePower.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("회피율 {0}", PlayerManager.getInstance().TotalEVA.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("명중율 {0}", PlayerManager.getInstance().TotalACC.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("무기 무게 {0}", PlayerManager.getInstance().TotalWeight.ToString("F1")));

        mLeftText.text = mBuilder.ToString();
        mBuilder.Remove(0, mBuilder.Length);

        // 방어력만 계산 레벨별 적용 %

        double tmp = (double)PlayerManager.getInstance().TotalDEF / ((int)PlayerManager.getInstance().GetLevel() * 0.5);


        // The reduction shown is defense divided by half the truncated level; for example, 30
        // defense at level 20 gives 30 / 10 = 3.0%.
        mBuilder.Append(string.Format("방어력 {0} ({1}%감소)",PlayerManager.getInstance().TotalDEF.ToString("F1"), tmp.ToString("F1")));
        mBuilder.AppendLine();
        // Magic defense uses the same divisor of half the truncated level.
        tmp = (double)PlayerManager.getInstance().TotalMagicDEF / ((int)PlayerManager.getInstance().GetLevel() * 0.5);

        mBuilder.Append(string.Format("마법방어력 {0} ({1}%감소)", PlayerManager.getInstance().TotalMagicDEF.ToString("F1"), tmp.ToString("F1")));
        mBuilder.AppendLine();
        // Strength alone is printed with three decimals.
        mBuilder.Append(string.Format("힘 {0}", PlayerManager.getInstance().TotalSTR.ToString("F3")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("바이탈 {0}", PlayerManager.getInstance().TotalVIT.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("덱스 {0}", PlayerManager.getInstance().TotalDEX.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("스태미너 회복량 {0}", PlayerManager.getInstance().TotalRecoverySP.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("이동속도 증가 {0}%", PlayerManager.getInstance().TotalMoveSpeedRate.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("마나 회복량 {0}", PlayerManager.getInstance().TotalRecoveryMP.ToString("F2")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("체력 회복량 {0}", PlayerManager.getInstance().TotalRecoveryHP.ToString("F2")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("피해감소 {0}%", PlayerManager.getInstance().TotalReduceDmg.ToString("F1")));
        mBuilder.AppendLine();
        mBuilder.Append(string.Format("마법피해감소 {0}%", PlayerManager.getInstance().TotalReduceMagicDmg.ToString("F1")));

        mRightText.text = mBuilder.ToString();

        // Leaves the buffer empty after the last block.
        mBuilder.Remove(0,mBuilder.Length);
    }

    void DotAppend(string text)
    {
       
        if (text.IndexOf(".") != -1)
        {
            if (text.Substring(text.Length - 1).CompareTo("0") == 0)
            {
                text = text.Substring(0, text.Length - 1);
            }
        }

    }
    void Start()  
    {
        
    }

    /// <summary>
    /// Hiding the panel means the next show runs OnEnable again, so the stats are refreshed on
    /// every open.
    /// </summary>
    void CloseBtn()
    {
        SoundManager.instance.PlayDefaultBtnSound();
        
        gameObject.SetActive(false);
    }

  
    void Update()
    {
        // Writes sizeDelta only when the heights differ, so the content rect resizes once per
        // change in the text's height instead of every frame.
        if(mContent.sizeDelta.y != mText.GetComponent<RectTransform>().sizeDelta.y)
        {
            mContent.sizeDelta = new Vector2(mContent.sizeDelta.x, mText.GetComponent<RectTransform>().sizeDelta.y);
        }
    }
}
