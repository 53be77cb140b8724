using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UpgradeDanHelpItemInfo : BaseItem
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
