using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Signs the player in through Google Play Games when it starts and again on SignIn(); created in
/// the logo scene and kept across scene loads. GetUserGUID() is the signed-in player's id, or ""
/// while nobody is signed in.
/// </summary>
public class TorusGoogleManager : MonoBehaviour
{
    public static TorusGoogleManager instance = null;

    private string mUserGUID = string.Empty;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    void Start()
    {
        PlayGamesPlatform.Activate();
        SignIn();
    }

    /// <summary>
    /// A failed sign-in leaves the id empty, so LogoScene's polling times out and offers a retry.
    /// </summary>
    public void SignIn()
    {
        PlayGamesPlatform.Instance.Authenticate((bool success) =>
        {
            mUserGUID = success ? PlayGamesPlatform.Instance.localUser.id : string.Empty;
        });
    }

    public string GetUserGUID()
    {
        return mUserGUID;
    }
}
