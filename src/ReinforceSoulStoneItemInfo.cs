using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReinforceSoulStoneItemInfo : BaseItem
{
    public int Bojung;
    /// <summary>
    /// Each entry is indexed by reinforce level, and the index must lie inside the array.
    /// </summary>
    public ObscuredFloat[] mChanceList;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void ObtainInit(int dan = 0)
    {
        ObtainGUID = System.Guid.NewGuid().ToString();
    }

    public override bool Use()
    {
        Debug.Log("Item Can't Use");
        return false;
    }

    public bool isAvailableReinforce(int reinforce)
    {
        //인자로 받은 강화까지 성공시킬 수 있는 지 판정
        if (mChanceList[reinforce] == 0)
        {
            return false;
        }
        return true;
    }

    public float GetSuccessRate(int reinforce)
    {
        //인자로 받은 강화까지 성공할 확률을 반환한다
        float success = mChanceList[reinforce];
        return success;
    }
}
