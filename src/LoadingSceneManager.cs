/*
 * Switches scenes through a loading scene. The static LoadScene stores the target name and opens
 * LoadingScene, whose Start loads that target asynchronously while cycling sprites and filling a
 * progress bar. Activation is held back until the bar reaches 1.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
    public static string nextScene;
    public Sprite[] mLoadingSprites;
    public Image mLoadingImage;

    private int mLoadingIndex;

    [SerializeField]
    Image progressBar;
    string nextSceneName;

    // Use this for initialization
    void Start()
    {
        mLoadingIndex = 0;
        StartCoroutine(LoadScene());
    }

    public static void LoadScene(string sceneName)
    {
        nextScene = sceneName;
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
    }

    IEnumerator LoadScene()
    {
        // Waits one frame so the loading scene can draw before the async load begins.
        yield return null;
        AsyncOperation op = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextScene);
        op.allowSceneActivation = false;

        float timer = 0f;
        while (!op.isDone)
        {
            yield return new WaitForSeconds(0.08f);

            mLoadingImage.sprite = mLoadingSprites[mLoadingIndex];
            ++mLoadingIndex;

            if (mLoadingIndex >= mLoadingSprites.Length)
            {
                mLoadingIndex = 0;
            }

            // Adds only one frame's delta per 0.08-second wait and serves as the Lerp factor; once
            // it reaches 1, Lerp returns exactly 1f, which the equality check needs.
            timer += Time.deltaTime;
            // Unity holds progress at 0.9 while scene activation is disallowed, so this branch is
            // where the bar finishes filling.
            if (op.progress >= 0.9f)
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, 1f, timer);
                if (progressBar.fillAmount == 1.0f)
                {
                    op.allowSceneActivation = true;
                }
            }
            else
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, op.progress, timer);
                if (progressBar.fillAmount >= op.progress)
                {
                    timer = 0f;
                }
            }
        }
    }
}
