/*
 * Settings panel that binds sound toggles to saved preferences and redeems coupon codes against
 * the game server. Redemption chains three coroutines: SendCoupon checks the code, GiveItem grants
 * the returned rewards if the inventory has room, and ProvideCoupon then reports the grant back to
 * the server. Two popups track progress, one while the code is checked and one while items are
 * granted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;

public class SettingUIManager : MonoBehaviour
{
    /// <summary>
    /// Each array is read at indexes 0 and 1: index 0 mirrors the saved setting and is the only one
    /// with a listener, and index 1 shows its opposite.
    /// </summary>
    public Toggle[] BGMToggles;
    public Toggle[] SFXToggles;
    public Toggle[] VoiceToggles;
    public Button mKakaoBtn,mCloseBtn,mCouponBtn;
    public InputField mCouponField;
    /// <summary>
    /// The check popup is shown while the code is validated; SendCoupon swaps it for the wait popup
    /// during granting.
    /// </summary>
    public GameObject mCouponCheckPopup,mGiveItemWaitPopup;
    public Text mClientID;
    void Start()
    {
        mClientID.text = string.Format("Client ID : {0}", TorusGoogleManager.instance.GetUserGUID());

        // Initial states are set before any listener is attached, so loading saved values neither
        // writes them back nor calls SoundManager.
        BGMToggles[0].isOn = SaveDataManager.instance.GetSetting_BGM();
        BGMToggles[1].isOn = !SaveDataManager.instance.GetSetting_BGM();
        SFXToggles[0].isOn = SaveDataManager.instance.GetSetting_SFX();
        SFXToggles[1].isOn = !SaveDataManager.instance.GetSetting_SFX();
        VoiceToggles[0].isOn = SaveDataManager.instance.GetSetting_Voice();
        VoiceToggles[1].isOn = !SaveDataManager.instance.GetSetting_Voice();
        // Each change on an index 0 toggle is saved and applied to the sound system at once.
        BGMToggles[0].onValueChanged.AddListener(delegate (bool isOn) {
            SaveDataManager.instance.SetSetting_BGM(isOn);
            SoundManager.instance.Setting_BGM(isOn);
        });
        SFXToggles[0].onValueChanged.AddListener(delegate (bool isOn) {
            SaveDataManager.instance.SetSetting_SFX(isOn);
            SoundManager.instance.Setting_SFX(isOn);
        });
        VoiceToggles[0].onValueChanged.AddListener(delegate (bool isOn) {
            SaveDataManager.instance.SetSetting_Voice(isOn);
            SoundManager.instance.Setting_Voice(isOn);
        });

        mKakaoBtn.onClick.AddListener(() =>
        {
            Application.OpenURL("https://openchat.example/o/community");
        });
        mCouponBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();
            if (mCouponField.text.Length > 0)
            {
                var google_id = TorusGoogleManager.instance.GetUserGUID();
                string coupon = mCouponField.text;
                // Dashes are stripped before sending, so ABCD-1234 is sent as ABCD1234.
                if (coupon.IndexOf("-") != -1)
                {
                    coupon = coupon.Replace("-", string.Empty);
                }
                // The request needs a user GUID; with an empty one nothing is sent and an error
                // popup appears.
                if (google_id.Length > 0)
                {
                    mCouponCheckPopup.SetActive(true);
                    // The field is cleared as soon as the request starts.
                    mCouponField.text = string.Empty;
                    StartCoroutine(SendCoupon(google_id, coupon));
                }
                else
                {
                    DefaultPopupManager.instance.ShowPopup_Btn1Style("쿠폰을 이용할 수 없습니다.");
                }
            }
            else
            {
                DefaultPopupManager.instance.ShowPopup_Btn1Style("쿠폰을 입력해주세요.");
            }
        });

        mCloseBtn.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayDefaultBtnSound();
            gameObject.SetActive(false);
        });
    }
    void Update()
    {

    }

    /// <summary>
    /// Posts the user id and code; on a network or HTTP error it retries, sending at most five
    /// requests, then shows an error and hides the check popup. result_code 0 means unknown coupon,
    /// 1 carries the reward list, 2 means already used, and any other value is rejected.
    /// </summary>
    IEnumerator SendCoupon(string googleid, string coupon, int retry = 0)
    {
        if (retry >= 5)
        {
            DefaultPopupManager.instance.ShowPopup_Btn1Style("알수없는 오류가 발생하였습니다.\r\n나중에 다시 시도해주세요.");
            mCouponCheckPopup.SetActive(false);
            yield break;
        }
         string url = "http://game-api.example/coupon/use";
         WWWForm form = new WWWForm();
         form.AddField("id", googleid);
         form.AddField("coupon", coupon);
         using (UnityWebRequest www = UnityWebRequest.Post(url, form))
         {
              yield return www.SendWebRequest();
              if (www.isNetworkError || www.isHttpError)
              {
                  Debug.Log(www.error);
                  yield return SendCoupon(googleid, coupon, retry + 1);
              }
              else
              {
                  Debug.Log("Form upload complete!");

                  JObject result = JObject.Parse(www.downloadHandler.text);
                  int result_code = result["result_code"].Value<int>();
                  if(result_code == 0)
                  {
                        DefaultPopupManager.instance.ShowPopup_Btn1Style("쿠폰이 존재하지 않습니다.");
                  }
                  else if(result_code == 1)
                  {
                        // The reward list is parsed as a JSON array; an empty list grants nothing
                        // and shows no message.
                        JArray item_array = JArray.Parse(result["result"].ToString());
                        Debug.Log("jarray : " + item_array.ToString());
                        if (item_array.Count > 0)
                        {
                            mGiveItemWaitPopup.SetActive(true);
                            mCouponCheckPopup.SetActive(false);
                            // Waits for the whole grant, including the follow-up server report,
                            // before hiding the wait popup.
                            yield return GiveItem(item_array, googleid, coupon);
                            mGiveItemWaitPopup.SetActive(false);
                        }
                  }
                  else if (result_code == 2)
                  {
                      DefaultPopupManager.instance.ShowPopup_Btn1Style("이미 사용한 쿠폰입니다.");
                  }
                  else
                  {
                        DefaultPopupManager.instance.ShowPopup_Btn1Style("쿠폰을 사용할 수 없습니다.");
                  }
                    Debug.Log(result.ToString());
                  // Runs after every handled response, closing the check popup whatever the result
                  // code.
                  mCouponCheckPopup.SetActive(false);
              }
         }
    }

    /// <summary>
    /// Splits the reward list into a gold entry, an experience entry and regular items, grants the
    /// items only if the inventory has room, then adds gold and experience and reports the
    /// redemption through ProvideCoupon. Gold and experience are recognized only by the two fixed
    /// itemID constants; if several entries match one constant, the last one wins.
    /// </summary>
    IEnumerator GiveItem(JArray jarray, string googleid, string coupon)
    {
        List<CouponItemInfo> mItem = new List<CouponItemInfo>();
        CouponItemInfo goldinfo = null;
        CouponItemInfo expinfo = null;
        for (int i = 0; i < jarray.Count; i++)
        {
            JObject iteminfo = JObject.Parse(jarray[i].ToString());
            string itemID = iteminfo["itemID"].Value<string>();
            if(itemID.CompareTo("FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF") == 0)
            {
                goldinfo = new CouponItemInfo();
                goldinfo.itemID = itemID;
                goldinfo.itemName = iteminfo["itemName"].Value<string>();
                goldinfo.itemClass = iteminfo["itemClass"].Value<int>();
                goldinfo.quantity = iteminfo["quantity"].Value<int>();
                goldinfo.expiryType = iteminfo["expiryType"].Value<int>();
                goldinfo.expiry = iteminfo["expiry"].Value<int>();
            }
            else if (itemID.CompareTo("DD8890BC-424D-47C4-8E4D-A2216038837C") == 0)
            {
                expinfo = new CouponItemInfo();
                expinfo.itemID = itemID;
                expinfo.itemName = iteminfo["itemName"].Value<string>();
                expinfo.itemClass = iteminfo["itemClass"].Value<int>();
                expinfo.quantity = iteminfo["quantity"].Value<int>();
                expinfo.expiryType = iteminfo["expiryType"].Value<int>();
                expinfo.expiry = iteminfo["expiry"].Value<int>();
            }
            else
            {
                CouponItemInfo tempinfo = new CouponItemInfo();
                tempinfo.itemID = itemID;
                tempinfo.itemName = iteminfo["itemName"].Value<string>();
                tempinfo.itemClass = iteminfo["itemClass"].Value<int>();
                tempinfo.quantity = iteminfo["quantity"].Value<int>();
                tempinfo.expiryType = iteminfo["expiryType"].Value<int>();
                tempinfo.expiry = iteminfo["expiry"].Value<int>();
                mItem.Add(tempinfo);
            }
            
        }

        // 인벤토리 공간 체크.
        var totalcount = mItem.Count;
        // Needs one blank slot per regular entry, whatever its quantity; gold and experience take
        // none. For example, three item entries plus gold need three slots.
        var blankslot = InventorySystemManager.instance.mPlayerInventory.FindBlankSlotCount();
        if (blankslot >= totalcount)
        {
            for (int i = 0; i < mItem.Count; i++)
            {
                var iteminfo = ItemDropManager.instance.GetItemInfo(mItem[i].itemID);
                // Equipment is instantiated once per unit of quantity and each copy added with
                // count 1, so a quantity of 3 yields three separate items.
                if (iteminfo.BaseItemType == BASEITEMTYPE.장비아이템)
                {
                   EquipItemInfo temp;
                   for(int j=0; j< mItem[i].quantity; j++)
                   {
                       var tempitem = Instantiate(iteminfo);
                       temp = (EquipItemInfo)tempitem;
                        // Avatar parts keep their type, rings also skip ChangeType, and every
                        // other part takes itemClass as its EQUIPITEMTYPE.
                        if(temp.ItemParts == EQUIPPARTS.아바타) { }
                        else if(temp.ItemParts != EQUIPPARTS.반지)
                        {
                            temp.ChangeType((EQUIPITEMTYPE)mItem[i].itemClass);
                        }
                        tempitem.ObtainInit(0);
                       
                        // Avatar and ring pieces get DoUpgradeDan(-1); other equipment gets
                        // DoRandomFix(-10f) and is upgraded to the player's current level.
                        if (temp.ItemParts == EQUIPPARTS.아바타)
                        {
                            temp.DoUpgradeDan(-1);
                        }
                        else if (temp.ItemParts == EQUIPPARTS.반지)
                        {
                            temp.DoUpgradeDan(-1);
                        }
                        else
                        {
                            temp.DoRandomFix(-10f);
                            temp.DoUpgradeDan((int)PlayerManager.getInstance().GetLevel());
                        }
                        // A positive expiry is a day count from the current time: expiry 7 sets
                        // the date to now plus 7 days, while 0 or less sets no date.
                        if (mItem[i].expiry > 0)
                        { 
                            temp.SetExpiredDate(TorusTimeManager.instance.mCurrentTime.AddDays(mItem[i].expiry));
                        }
                        InventorySystemManager.instance.mPlayerInventory.AddItem(tempitem, 1);
                        // 아이템 바로 줄 때 위치 조정.
                        tempitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
                    }
                }
                else
                {
                    // Non-equipment is one instance carrying the full quantity as its stack count.
                    var tempitem = Instantiate(iteminfo);
                    tempitem.ObtainInit(0);
                    InventorySystemManager.instance.mPlayerInventory.AddItem(tempitem, mItem[i].quantity);
                    // 아이템 바로 줄 때 위치 조정.
                    tempitem.transform.SetParent(ItemDropManager.instance.PlayerItemsParent);
                }
                // Spreads the grants over frames, one entry per frame.
                yield return new WaitForEndOfFrame();
            };

        }
        else
        {
            // With too few slots nothing is granted, gold and experience included, and the server
            // is not notified.
            string temp = string.Format("인벤토리 공간이 부족하여\r\n보상을 받을 수 없습니다.\r\n(총 {0}칸 필요)", totalcount);
            DefaultPopupManager.instance.ShowPopup_Btn1Style(temp);
            yield break;
        }

        if (goldinfo != null)
        {
            // Gold is saved at once through SetGold; experience is only added.
            PlayerManager.getInstance().AddGold(goldinfo.quantity);
            SaveDataManager.instance.SetGold();
        }
        if(expinfo != null)
        {
            PlayerManager.getInstance().AddExp(expinfo.quantity);
        }

        // The server report runs after all rewards are in place; the completion popup and the save
        // follow once it ends.
        yield return ProvideCoupon(googleid, coupon);
        DefaultPopupManager.instance.ShowPopup_Btn1Style("상품 지급이 완료되었습니다.");
        TorusPrefs.Save(true);

        yield return null;
    }

    /// <summary>
    /// Posts the same id and code to confirm the grant. The stop check is retry &gt; 5, so up to
    /// six requests go out, counts 0 through 5, before it gives up without a message.
    /// </summary>
    IEnumerator ProvideCoupon(string googleid, string coupon, int retry = 0)
    {
        if(retry > 5)
        {
            yield break;
        }
        string url = "http://game-api.example/coupon/provide";
        WWWForm form = new WWWForm();
        form.AddField("id", googleid);
        form.AddField("coupon", coupon);
        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                yield return ProvideCoupon(googleid, coupon, retry + 1);
            }
            else
            {
                JObject result = JObject.Parse(www.downloadHandler.text);
                int result_code = result["result_code"].Value<int>();
            }
        }
    }
}
