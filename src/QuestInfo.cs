/*
 * Holds one quest's state and fills its panel. SetUI writes the number, description, reward text
 * and monster image for the quest type. ClearCheck tests the goal count and grants the reward, and
 * sets isClear only once the reward has been delivered. QUESTTYPE.출석체크 rewards HP and MP potions
 * by player level tier, QUESTTYPE.일반몬스터토벌 gives level times 1000 gold, and QUESTTYPE.보스몬스터토벌 gives
 * a time-limited item from QuestManager.EquipItemData. StampAnimation is a coroutine that the
 * caller starts to shrink the clear stamp onto the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


public class QuestInfo : MonoBehaviour
{
    public ObscuredBool isClear;

    public QUESTTYPE mQuestType;
        // 몬스터 고유 ID
    public ObscuredString Quest_MonsterGUID;

    public ObscuredInt MaxGoalCount;    //퀘스트 최대 달성 횟수
    public ObscuredInt CurrentGoalCount;    //퀘스트 현재 달성 횟수

    public ObscuredInt LimitRewardItemIndex;
    public ObscuredInt LimitDay;
    public Text mQuestIndex;    //퀘스트 번호
    public Text mQuestDescription;  //퀘스트 설명
    public Text mRewardDescription;     //퀘스트 보상 설명
    public Image mQuestMonster; //퀘스트 몬스터 이미지
    public Image mStamp;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// The stamp starts at 8x and shrinks by 0.32 every 0.02 seconds, clamped at 1; going from 8 to
    /// 1 takes 22 steps (8 - 21 * 0.32 = 1.28, then 0.96 is clamped), about 0.44 seconds plus frame
    /// delays.
    /// </summary>
    public IEnumerator StampAnimation()
    {
        float scale = 8;
        mStamp.transform.localScale = new Vector3(scale, scale, 1);
        mStamp.gameObject.SetActive(true);
        while(scale > 1)
        {
            scale -= 0.32f;
            if(scale < 1)
            {
                scale = 1;
            }
            mStamp.transform.localScale = new Vector3(scale, scale, 1);
            yield return new WaitForSeconds(0.02f);
        }
        yield break;
    }

    /// <summary>
    /// slot is zero-based and shown one-based, so slot 0 reads as quest 1; the stamp's visibility
    /// follows isClear, so redrawing a cleared panel keeps its stamp.
    /// </summary>
    public void SetUI(int slot)
    {
        Debug.Log("SetUI Slot : " + slot);
        if (isClear)
        {
            mStamp.gameObject.SetActive(true);
        }
        else
        {
            mStamp.gameObject.SetActive(false);
        }
       
        Debug.Log("퀘스트 타입 : " + mQuestType);
        mQuestIndex.text = string.Format("퀘스트 {0}", slot + 1);

        if (mQuestType == QUESTTYPE.출석체크)
        {
            //일일 출석체크 퀘스트, 고유 ID가 없음
            mQuestDescription.text = string.Format("일일 출석체크 임무\r\n매일매일 출석체크를 하십시오.");
            // This tier table must match the one in ClearCheck so the shown reward is the one
            // granted: levels up to 15 give 50 potions, 16 to 30 give 40, 31 to 45 give 30, and 46
            // and up give 20.
            int potionCount = 0;
            string potionDisplayName = string.Empty;
            if (PlayerManager.getInstance().GetLevel() <= 15)
            {
                potionCount = 50;
                potionDisplayName = "체력/마나 회복(소)";
            }
            else if (PlayerManager.getInstance().GetLevel() >= 16 && PlayerManager.getInstance().GetLevel() <= 30)
            {
                potionCount = 40;
                potionDisplayName = "체력/마나 회복(중)";
            }
            else if (PlayerManager.getInstance().GetLevel() >= 31 && PlayerManager.getInstance().GetLevel() <= 45)
            {
                potionCount = 30;
                potionDisplayName = "체력/마나 회복(대)";
            }
            else if (PlayerManager.getInstance().GetLevel() >= 46)
            {
                potionCount = 20;
                potionDisplayName = "체력/마나 회복(특대)";
            }
            mRewardDescription.text = string.Format("보상\r\n{0} {1}개", potionDisplayName, potionCount);
        }
        else if (mQuestType == QUESTTYPE.일반몬스터토벌)
        {
            // Quest_MonsterGUID has to resolve to a MonsterInfo, because its name and sprite are
            // read directly below.
            MonsterInfo temp = MonsterDataManager.instance.GetMonsterInfo(Quest_MonsterGUID);

            Debug.Log("MonsterInfo tempinfo : " + temp);
            mQuestDescription.text = string.Format("\"{0}\" 토벌 임무\r\n{1}  {2} / {3} 마리 처치하십시오.", temp.MonsterName, temp.MonsterName, CurrentGoalCount, MaxGoalCount);
            // The gold figure uses the level at display time, and ClearCheck recomputes it at
            // clear time, so it grows if the player levels up in between.
            mRewardDescription.text = string.Format("보상\r\n{0} 골드", PlayerManager.getInstance().GetLevel() * 1000);

            // The icon comes from the monster's child object named Sprite and is resized to the
            // sprite's native size.
            mQuestMonster.sprite = temp.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
            mQuestMonster.SetNativeSize();
            mQuestMonster.gameObject.SetActive(true);
        }
        else if (mQuestType == QUESTTYPE.보스몬스터토벌)
        {
            MonsterInfo temp = MonsterDataManager.instance.GetMonsterInfo(Quest_MonsterGUID);
            mQuestDescription.text = string.Format("\"{0}\" 토벌 임무\r\n{1}  {2} / {3} 마리 처치하십시오.", temp.MonsterName, temp.MonsterName, CurrentGoalCount, MaxGoalCount);
            // LimitRewardItemIndex indexes QuestManager.EquipItemData, and LimitDay is the
            // duration shown in days.
            mRewardDescription.text = string.Format("보상\r\n리미티드 {0} ({1}일)", QuestManager.instance.EquipItemData[LimitRewardItemIndex].ItemName, LimitDay);

            mQuestMonster.sprite = temp.transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
            mQuestMonster.SetNativeSize();
            mQuestMonster.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Returns true only on the call that grants the reward. An already cleared quest, an unmet
    /// goal or a refused grant returns false and leaves isClear unset, so a later call can try
    /// again.
    /// </summary>
    public bool ClearCheck()
    {
        if (isClear)
        {
            return false;
        }
        if (mQuestType == QUESTTYPE.출석체크)
        {
            if (CurrentGoalCount >= MaxGoalCount)
            {
                // A free inventory slot is required before the potion counts are even checked.
                if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot())
                {
                    InfoPopupManager.instance.EnterInfoText("인벤토리 공간이 부족하여 보상을 획득할 수 없습니다.");
                    return false;
                }
                BaseItem tempHPObj = null;
                BaseItem tempMPObj = null;
                int potionCount = 0;
                if (PlayerManager.getInstance().GetLevel() <= 15)
                {
                    potionCount = 50;
                    tempHPObj = QuestManager.instance.HPPotionData[0];
                    tempMPObj = QuestManager.instance.MPPotionData[0];
                }
                else if (PlayerManager.getInstance().GetLevel() >= 16 && PlayerManager.getInstance().GetLevel() <= 30)
                {
                    potionCount = 40;
                    tempHPObj = QuestManager.instance.HPPotionData[1];
                    tempMPObj = QuestManager.instance.MPPotionData[1];
                }
                else if (PlayerManager.getInstance().GetLevel() >= 31 && PlayerManager.getInstance().GetLevel() <= 45)
                {
                    potionCount = 30;
                    tempHPObj = QuestManager.instance.HPPotionData[2];
                    tempMPObj = QuestManager.instance.MPPotionData[2];
                }
                else if (PlayerManager.getInstance().GetLevel() >= 46)
                {
                    potionCount = 20;
                    tempHPObj = QuestManager.instance.HPPotionData[3];
                    tempMPObj = QuestManager.instance.MPPotionData[3];
                }

                // Existing stacks of the same potion are summed across every slot that holds it,
                // and a null result from FindItem counts as zero.
                List<InventorySlot> P_HPpotion = InventorySystemManager.instance.mPlayerInventory.FindItem(tempHPObj.ItemGUID);
                int tempHPCount = 0;

                if (P_HPpotion != null)
                {
                    for (int i = 0; i < P_HPpotion.Count; i++)
                    {
                        tempHPCount += P_HPpotion[i].GetItemCount();
                    }
                }

                List<InventorySlot> P_MPpotion = InventorySystemManager.instance.mPlayerInventory.FindItem(tempMPObj.ItemGUID);
                int tempMPCount = 0;
                if (P_MPpotion != null)
                {
                    for (int i = 0; i < P_MPpotion.Count; i++)
                    {
                        tempMPCount += P_MPpotion[i].GetItemCount();
                    }
                }

                // Both HP and MP must have room under a limit of 50: in the 40-potion tier,
                // holding 15 HP potions leaves 35 of room, and since 40 > 35 the reward is
                // refused.
                int hpRemined = 50 - tempHPCount;
                int mpRemined = 50 - tempMPCount;

                if (potionCount > hpRemined || potionCount > mpRemined)
                {
                    InfoPopupManager.instance.EnterInfoText("물약 소지개수가 가득차 보상을 획득할 수 없습니다.");
                    return false;
                }


                // Each reward is a fresh instance of the template potion; it is initialised with
                // ObtainInit(0), added in the tier count, then parented under the player item
                // container, and the potion UI is refreshed only after both potions are added.
                BaseItem HPPotion = tempHPObj;
                HPPotion = Instantiate(HPPotion);
                HPPotion.ObtainInit(0);

                InventorySystemManager.instance.mPlayerInventory.AddItem(HPPotion, potionCount);
                HPPotion.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
                BaseItem MPPotion = tempMPObj;
                MPPotion = Instantiate(MPPotion);
                MPPotion.ObtainInit(0);

                InventorySystemManager.instance.mPlayerInventory.AddItem(MPPotion, potionCount);
                MPPotion.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);

                InventoryUIManager.instance.PotionUI.RefreshPotionData();

                isClear = true;

                return true;
            }
        }
        else if (mQuestType == QUESTTYPE.일반몬스터토벌)
        {
            // Gold is granted at once, with no inventory check and no failure path.
            if (CurrentGoalCount >= MaxGoalCount)
            {
                isClear = true;
                PlayerManager.getInstance().AddGold(PlayerManager.getInstance().GetLevel() * 1000);
                return true;
            }
        }
        else if (mQuestType == QUESTTYPE.보스몬스터토벌)
        {
            if (CurrentGoalCount >= MaxGoalCount)
            {
                if (!InventorySystemManager.instance.mPlayerInventory.FindBlankSlot())
                {
                    InfoPopupManager.instance.EnterInfoText("인벤토리 공간이 부족하여 보상을 획득할 수 없습니다.");
                    return false;
                }
                // The item is granted at the player's current level for LimitDay days, and isClear
                // is set only if ObtainEquipItem_Limit succeeds; otherwise a message is shown and
                // the method falls through to return false.
                EquipItemInfo tempequip = QuestManager.instance.EquipItemData[LimitRewardItemIndex];

                if (InventorySystemManager.instance.mPlayerInventory.FindBlankSlot())
                {
                    if (InventoryUIManager.instance.Inventory.ObtainEquipItem_Limit(tempequip, tempequip.ItemType, PlayerManager.getInstance().GetLevel(), LimitDay))
                    {
                        isClear = true;
                        return true;
                    }
                    else
                    {
                        InfoPopupManager.instance.EnterInfoText("인벤토리 공간이 부족하여 보상을 획득할 수 없습니다.");
                        //만약 장비아이템을 넣을 슬롯이 없으면 false
                    }
                }              
            }
        }
        return false;
    }
}
