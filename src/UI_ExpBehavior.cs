using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors the player's experience rate on the attached image's fill amount.
/// </summary>
public class UI_ExpBehavior : MonoBehaviour
{
    Image ExpBar;
    // Start is called before the first frame update
    void Start()
    {
        ExpBar = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (MainSystem.instance.GamePaused)
            return;

        // Holding L adds 5 experience every frame while unpaused.
        if (Input.GetKey(KeyCode.L))
            PlayerManager.getInstance().AddExp(5);

        ExpBar.fillAmount = (float)PlayerManager.getInstance().GetExpRate();
    }
}
