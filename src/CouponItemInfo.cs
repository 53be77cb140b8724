/*
 * Data holder for one coupon reward entry, filled from server JSON by GiveItem.
 */
using UnityEngine;

public class CouponItemInfo
{
    public string itemID;
    public string itemName;
    public int itemClass;
    public int quantity;
    public int expiryType;
    public int expiry;
    public CouponItemInfo()
    {

    }
 }
