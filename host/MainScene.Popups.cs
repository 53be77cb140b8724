// MainSystem: the shared dialogs — DefaultPopupManager's four popups (PopupObjects in DEFAULTPOPUP_TYPE
// order, each "ResultPanel" with "Text", "Btn_0" and "Btn_1") and InfoPopupManager's sliding banner.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    static void BuildPopups()
    {
        var canvas = Cnv("DefaultPopupCanvas");
        var popups = canvas.gameObject.AddComponent<DefaultPopupManager>();
        var names = System.Enum.GetNames(typeof(DEFAULTPOPUP_TYPE));
        popups.PopupObjects = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var popup = popups.PopupObjects[i] = Obj("Popup_" + names[i], canvas.transform, false);
            var panel = Obj("ResultPanel", popup.transform).transform;
            Txt("Text", panel);
            Btn("Btn_0", panel);
            Btn("Btn_1", panel);
        }

        var info = Cnv("InfoPopupCanvas").gameObject.AddComponent<InfoPopupManager>();
        info.mTransformObj = (RectTransform)Obj("InfoPanel", info.transform).transform;
        info.mTransformObj.anchoredPosition = new Vector2(0, -120);
        info.mInfoText = Txt("InfoText", info.mTransformObj);
    }
}
