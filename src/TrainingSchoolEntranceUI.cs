using UnityEngine;
using UnityEngine.UI;


// 훈련소입장 UI
// 뒤에 걸린 "훈련소" 입장 버튼에 반응
public class TrainingSchoolEntranceUI : MonoBehaviour {
    public Text DescriptionText;
    public Button mEnterButton;
    public Button mCloseButton;


	// Use this for initialization
	void Start () {
	}

    // Update is called once per frame
    void Update() {
	}
}
