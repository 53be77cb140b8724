/*
 * Makes an item that opens one of four inventory panels, chosen by its exact name. ObtainInit
 * gives each obtained copy a fresh GUID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TransducerItem : BaseItem
{
	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

	public override void ObtainInit(int dan = 0)
	{
		this.ObtainGUID = System.Guid.NewGuid().ToString();
	}

	public override bool Use()
    {
        // CompareTo returns 0 only on an exact match, so a name matching none of the four opens
        // nothing. Each branch calls Init before showing the panel's child object.
        if(this.ItemName.CompareTo("기본옵션 재부여기") == 0)
        {
            Inventory_기본옵션재부여기.instance.Init();
            Inventory_기본옵션재부여기.instance.mChild.SetActive(true);
        }
        else if(this.ItemName.CompareTo("특수옵션 재부여기") == 0)
        {
           Inventory_특수옵션재부여기.instance.Init();
           Inventory_특수옵션재부여기.instance.mChild.SetActive(true);
        }
        else if(this.ItemName.CompareTo("왕의 인장") == 0)
        {
           Inventory_왕의인장.instance.Init();
           Inventory_왕의인장.instance.mChild.SetActive(true);
        }
        else if(this.ItemName.CompareTo("재구성 주문서") == 0)
        {
           Inventory_재구성주문서.instance.Init();
           Inventory_재구성주문서.instance.mChild.SetActive(true);
        }
        // Returns false in every case, including after a panel is opened.
        return false;
    }


}
