/*
 * Holds the shared data of an inventory item and gives every virtual hook a default result: no
 * use, zero values and empty setup. Expiry works in two steps: SetExpiredDate stores a date, and
 * UpdateExpiredDate later checks it against the game's current time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class BaseItem : MonoBehaviour
{
    public string ItemGUID;//CDN
 
    [HideInInspector]//인벤토리에 들어온순간부터 부여됨. 즉 CDN기준이 아님
    public string ObtainGUID;

    public BASEITEMTYPE BaseItemType;

    [TextArea]
    public string ItemName;
    public Sprite ItemImage;
    public int ItemMaxCount;

    [TextArea]
    public string Description;

    [HideInInspector]
    public string SpecDescription;

    [HideInInspector]
    public System.DateTime ExpiredDate;

    public int Price;

    [HideInInspector]
    public bool isNeedRemove;


    /// <summary>
    /// Base items do nothing when used and return false.
    /// </summary>
    public virtual bool Use() {  return false; }

        public void SetExpiredDate(System.DateTime date)
        {
            this.ExpiredDate = date;
        }

        public bool UpdateExpiredDate(bool isEquip)
        {
            
                // A default DateTime has year 1, so year 1 means no expiry was set and the item is
                // never reported as expired.
                if (this.ExpiredDate.Year != 1)
                {
                    // Compare is negative only when the expiry is earlier than the current time,
                    // so an exact match does not count as expired.
                    int ret = System.DateTime.Compare(this.ExpiredDate, TorusTimeManager.instance.mCurrentTime);

                    if (ret < 0)
                    {
                        InfoPopupManager.instance.EnterInfoText(string.Format("[{0}] 기간이 만료되었습니다.", this.ItemName));

                        return true;
                    }
                }
            
            return false;
        }


        public virtual int GetDan()
        {
            return 0;
        }

        public virtual int GetPanelGrade()
        {
            return 0;
        }

        public virtual int GetReinforce()
        {
            return 0;
        }

        
        public virtual void ObtainInit(int dan = 0)
        {
        }

    
        public virtual void PrintAll(bool isAvailableValueOnly = false)
        {
            
        }


    
}
