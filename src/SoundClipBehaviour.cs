/*
 * Holds one object's sound-effect clips and plays them through the shared SoundManager by index.
 * Start passes every clip with Channel to AddSFXSoundPool, and each PlaySFX call passes its chosen
 * clips again before asking SoundManager to play them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundClipBehaviour : MonoBehaviour {

    public AudioClip[] SFX_List;
    public int Channel = 8;

    void Awake()
    {
    }

    // Use this for initialization
    void Start () {
        for (int i = 0; i < SFX_List.Length; i++)
            SoundManager.instance.AddSFXSoundPool(SFX_List[i],Channel);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PlaySFX(int i)
    {
        // An index at or past the end of SFX_List plays nothing.
        if(i < SFX_List.Length)
        {
            SoundManager.instance.AddSFXSoundPool(SFX_List[i],Channel);
            SoundManager.instance.PlaySFX(SFX_List[i]);
        }
    }

    public void PlaySFX(params int[] indexlist)
    {
        List<AudioClip> SFXArr = new List<AudioClip>();
        for (int i = 0; i < indexlist.Length; i++)
        {
            if (indexlist[i] < SFX_List.Length)
            {
                SFXArr.Add(SFX_List[indexlist[i]]);
                SoundManager.instance.AddSFXSoundPool(SFX_List[indexlist[i]],Channel);
            }
        }
        // All valid clips are played in one call, and nothing is played if no index was in range.
        if(SFXArr.Count>0)
            SoundManager.instance.PlaySFX(SFXArr.ToArray());
    }
}
