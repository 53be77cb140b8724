// MainSystem: the world side — the object containers ObjectManager finds by tag, the cameras, the
// fade canvas (LoadingDisplay) and the map-title slide of the game's SceneManager.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScenes
{
    /// <summary>
    /// Each string names both the container object and its tag (set on the next line), so a lookup
    /// by tag finds the container of the same name.
    /// </summary>
    static readonly string[] s_ContainerTags = { "EnemyObjects", "PlayerObjects", "OtherObjects", "SkillObjects_Retain", "SkillObjects_Destroy", "DestroyObjects" };

    static void BuildWorld()
    {
        foreach (var tag in s_ContainerTags) Obj(tag).tag = tag;

        var cam = Obj("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var follow = cam.AddComponent<MainCameraManager>();
        // AddDamageNumberText and AddMissText clone this prefab under the parent below, and
        // RemoveAllDamageNumberText destroys that parent's DamageNumberText children.
        follow.mDamageNumberPrefab = Resources.Load<DamageNumberText>("UI/DamageNumberText");
        follow.mDamageNumberParent = Cnv("DamageNumberCanvas").transform;
        var uiCam = Obj("UI Camera");
        uiCam.tag = "UICamera";
        uiCam.AddComponent<Camera>();
        // The main camera's component comes first and the UI camera's second, so both can be
        // grayed together.
        s_GrayCameras = new[] { cam.AddComponent<CameraGrayscale>(), uiCam.AddComponent<CameraGrayscale>() };

        var fade = Cnv("LoadingUICanvas");
        fade.tag = "LoadingUICanvas";
        var loading = fade.gameObject.AddComponent<LoadingDisplay>();
        loading.mCanvas = fade;
        loading.mLoadingImage = Add<Image>("LoadingImage", fade.transform);

        var scenes = Obj("SceneManager").AddComponent<SceneManager>();
        // The map-title canvas starts inactive; its panel and text are children of it.
        scenes.mMapTitleCanvas = Cnv("MapTitleCanvas", false);
        scenes.mMapTitlePanel = (RectTransform)Obj("MapTitlePanel", scenes.mMapTitleCanvas.transform).transform;
        scenes.mMapTitleText = Txt("MapTitleText", scenes.mMapTitlePanel);
    }

    static CameraGrayscale[] s_GrayCameras;
}
