using UnityEngine;

/// <summary>
/// Town screen entry point that only reveals the smith canvas.
/// </summary>
public class TownCanavasUI : MonoBehaviour
{
	public GameObject mSmithCanvas;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void ShowSmithCanvas()
	{
		mSmithCanvas.SetActive(true);
	}
}
