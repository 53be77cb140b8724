/*
 * Sets up the save-slot buttons: clicking one stores its list index as the selected slot in
 * SaveDataManager and loads the MainSystem scene through the loading scene, and the remove-all
 * button calls SaveDataManager.RemoveAll.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSlotSelectManager : MonoBehaviour
{
    public GameObject Loading;
    public Button RemoveAllBtn;
    public List<Button> SlotList;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < SlotList.Count; i++)
        {
            // A per-iteration copy, so each lambda captures its own index instead of the shared
            // loop variable, which would be SlotList.Count by the time any button is clicked.
            int index = i;
            SlotList[i].onClick.AddListener(() =>
            {
                SaveDataManager.instance.mSelectSlot = index;
                LoadingSceneManager.LoadScene("MainSystem");
            });
        }
        RemoveAllBtn.onClick.AddListener(() =>
        {
            SaveDataManager.instance.RemoveAll();
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }

}
