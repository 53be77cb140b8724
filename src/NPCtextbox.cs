/*
 * Makes an NPC occasionally say a random line. A coroutine started in Awake hides the box every 5
 * to 7 seconds and, on a roll below 2 of 10 (20%), schedules ShowTextBox 1 to 3 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Random = UnityEngine.Random;

public class NPCtextbox : MonoBehaviour
{
    public string[] NPC_Dialogue;
    public GameObject TextboxObj;
    public Text mText;

    private void Awake()
    {
        StartCoroutine(CloseTextBox());
    }

    private void Start()
    {

          
    }

    private void Update()
    {

    }

    private void ShowTextBox()
    {
        // With no dialogue lines the box still appears, keeping whatever text it had.
        if (NPC_Dialogue.Length != 0)
        {
            mText.text = NPC_Dialogue[UnityEngine.Random.Range(0, NPC_Dialogue.Length)];
        }

        TextboxObj.SetActive(true);   
    }

    private IEnumerator CloseTextBox()
    {
        while(true)
        {
            TextboxObj.SetActive(false);
            int rand = Random.Range(0, 10);
            if(rand < 2 )
            {
                Invoke("ShowTextBox", Random.Range(1f,3f));
            }

            yield return new WaitForSeconds(Random.Range(5f, 7f));           
        }
    }

}
