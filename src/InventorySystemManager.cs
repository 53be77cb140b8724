using UnityEngine;

// Holds the one player inventory that the inventory, smith and item-tool screens share by reparenting it.
public class InventorySystemManager : MonoBehaviour
{
    public static InventorySystemManager instance;

    //플레이어 인벤토리 (InventorySystem.Awake 에서 등록)
    public InventorySystem mPlayerInventory;
    //현재 인벤토리를 쓰고 있는 UI
    public ACTIVEUI mCurrentActiveUI;
    //인벤토리를 붙일 부모 : 0 인벤토리, 1 단업그레이드, 2 강화
    public Transform[] InventoryParents;
    //등급별 아이템 패널
    public Sprite[] m_ItemPanelSprites;
    //강화 수치 표시 (+1 부터)
    public Sprite[] m_ItemReinforceSprites;

    void Awake()
    {
        instance = this;
    }

    public void SetPlayerInventory(InventorySystem inventory)
    {
        mPlayerInventory = inventory;
    }
}
