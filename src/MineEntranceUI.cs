using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references only; this class has no behaviour of its own.
/// </summary>
public class MineEntranceUI : MonoBehaviour
{
    public Text DescriptionText;
    public Button mEnterButton;
    public Button mCloseButton;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
