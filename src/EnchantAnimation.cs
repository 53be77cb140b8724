/*
 * Plays a three-phase enchant effect on UI images, then decides success with a random roll and
 * reports it through a callback. The caller runs EffectAnimation as a coroutine. Reset clears the
 * glow images and the fill bar, both on enable and after the effect ends. The press and release
 * handlers sink a button and lift it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnchantAnimation : MonoBehaviour
{
    public Image[] BrighterImage;
    public Image FullImage;
    public float Duration = 0;

    /// <summary>
    /// Applied on press and removed on release, so a down followed by an up puts the button back
    /// where it started.
    /// </summary>
    Vector2 MoveY = new Vector2(0, 5);

	void Start ()
    {
		
	}

    private void OnEnable()
    {
        Reset();
    }

    public void Reset()
    {
        // BrighterImage needs at least three entries, and EffectAnimation fades exactly indices 0
        // to 2.
        for (int i = 0; i < 3; i++)
        {
            BrighterImage[i].color = Color.clear;
        }
        FullImage.fillAmount = 0;
        
    }
	
	void Update ()
    {
		
	}

    /// <summary>
    /// percentage is a success chance from 0 to 100; the callback runs only after all three phases
    /// and a half-second pause.
    /// </summary>
    public IEnumerator EffectAnimation(float percentage,System.Action<bool> isSuccess)
    {
        float Animtime = 0;
        Color tempColor = new Color(1, 1, 1, 0);

        while (Animtime < Duration)
        {
            Animtime += Time.deltaTime;
            tempColor.a = (Animtime / Duration);
            BrighterImage[1].color = tempColor;
            yield return null;
        }

        Animtime = 0;
        tempColor = new Color(1, 1, 1, 0);
        while (Animtime < Duration)
        {
            // A fixed 0.02 step with a 0.02 second wait makes this phase last about Duration
            // seconds at any frame rate; the fill is rounded to two decimals through a string.
            Animtime += 0.02f;
            FullImage.fillAmount = float.Parse((Animtime / Duration).ToString("F2"));
            yield return new WaitForSeconds(0.02f);
        }

        Animtime = 0;
        tempColor = new Color(1, 1, 1, 0);
        while (Animtime < Duration)
        {
            Animtime += Time.deltaTime;
           
            tempColor.a = (Animtime / Duration);
            BrighterImage[0].color = tempColor;
            BrighterImage[2].color = tempColor;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        Reset();
        // Succeeds when 100 - percentage <= a roll in 0..100: with 30, the threshold is 70, so a
        // roll of 85 succeeds and 40 fails, about 30% in all.
        percentage = 100f - percentage;
        if (percentage <=Random.Range(0f,100f))
        {
            isSuccess(true);
        }
        else
        {
            isSuccess(false);           
        }
    }

    public void UI_Buttondown(RectTransform _Obj)
    { 
        // Only interactable buttons move, so a disabled button neither sinks nor rises.
        if (_Obj.GetComponent<Button>().interactable)
        {
            _Obj.anchoredPosition -= MoveY;
        }
    }

    public void UI_Buttonup(RectTransform _Obj)
    {
        if (_Obj.GetComponent<Button>().interactable)
        {
            _Obj.anchoredPosition += MoveY;
        }
    }
}
