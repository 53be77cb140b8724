using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UpgradeDanCrystalItemInfo : BaseItem
{
    public ObscuredInt UpgradeDanBojung;
    public ObscuredInt UpgradeMaxDan;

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

    public bool isAvailableDan(int dan)
    {
        //인자로 받은 강화까지 성공시킬 수 있는 지 판정
        if (dan >= UpgradeMaxDan)
        {
            return false;
        }
        return true;
    }

    public float GetSuccessRate(int dan)
    {
        // A bonus of -1 means the upgrade always succeeds.
        if (UpgradeDanBojung == -1) { return 100; }
        // The rate falls by 8% per dan and is scaled by the bonus, capped at 100; e.g. dan 3 with
        // a bonus of 1 gives 100 * 0.8464 ≈ 84.6.
        float success = Mathf.Min(100, 100f * Mathf.Pow(0.92f, (dan - 1)) * (int)UpgradeDanBojung);
        return success;
    }
}
