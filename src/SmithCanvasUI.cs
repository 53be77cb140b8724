/*
 * Switches the blacksmith canvas between its shop, enchant and upgrade panels. The enchant and
 * upgrade openers set InventorySystemManager's active UI mode, show the shared player inventory
 * and reparent it under the matching InventoryParents entry (index 2 or 1). CloseCanvas hides the
 * enchant and upgrade panels and the canvas, then moves the inventory back under MainSystem and
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmithCanvasUI : MonoBehaviour
{
	public GameObject Buttons;
	public GameObject ShopPanelObj;
	public GameObject EnchantPanelObj;
	public GameObject UpgradePanelObj;

	void Awake()
	{
	}

	void OnEnable()
	{
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Opens only the shop panel; the inventory and the active UI mode are left as they are.
	/// </summary>
	public void OpenShop()
	{
		ShopPanelObj.SetActive(true);
	}

	public void OpenEnchant()
	{

		InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.REINFORCEMANAGER;

		InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
		InventorySystemManager.instance.mPlayerInventory.transform.SetParent(InventorySystemManager.instance.InventoryParents[2]);
		EnchantPanelObj.SetActive(true);
	}

	public void OpenUpgrade()
	{
		InventorySystemManager.instance.mCurrentActiveUI = ACTIVEUI.UPGRADEDANMANAGER;

		InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(true);
		InventorySystemManager.instance.mPlayerInventory.transform.SetParent(InventorySystemManager.instance.InventoryParents[1]);
		UpgradePanelObj.SetActive(true);
	}

	public void CloseCanvas()
	{
		EnchantPanelObj.SetActive(false);
		UpgradePanelObj.SetActive(false);
		gameObject.SetActive(false);

		InventorySystemManager.instance.mPlayerInventory.transform.SetParent(MainSystem.instance.transform);
		InventorySystemManager.instance.mPlayerInventory.gameObject.SetActive(false);
	}

}
