// MainSystem: the shared dialogs — DefaultPopupManager's four popups (PopupObjects in DEFAULTPOPUP_TYPE
// order, each "ResultPanel" with "Text", "Btn_0" and, for the two-button kinds, "Btn_1") and InfoPopupManager's
// sliding banner.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>Each popup's words as its prefab held them: the network-retry text (the code never sets it) and the
    /// button labels as the code uses them (Btn_1 only where the code wires it; server_closed's button quits).</summary>
    static readonly (string text, string btn0, string btn1)[] s_PopupWords =
    {
        ("", "확인", null),
        ("", "예", "아니오"),
        (NetworkRetryWords, "다시 시도", "종료"),
        ("", "종료", null),
    };
    const string NetworkRetryWords = "서버와의 연결에 실패하였습니다.\r\n다시 시도하시겠습니까?";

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
            Txt("Text", panel).text = s_PopupWords[i].text;
            Btn("Btn_0", panel, s_PopupWords[i].btn0);
            if (s_PopupWords[i].btn1 != null) Btn("Btn_1", panel, s_PopupWords[i].btn1);
        }

        var info = Cnv("InfoPopupCanvas").gameObject.AddComponent<InfoPopupManager>();
        info.mTransformObj = (RectTransform)Obj("InfoPanel", info.transform).transform;
        info.mTransformObj.anchoredPosition = new Vector2(0, -120);
        info.mInfoText = Txt("InfoText", info.mTransformObj);
    }
}
