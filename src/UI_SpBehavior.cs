/*
 * Drives the SP bar fill from CurrentSP / TotalSP and regenerates SP. It adds TotalRecoverySP once
 * for every 1 s of accumulated time spent below maximum SP. Drops show almost at once, while gains
 * ease in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SPBehavior : MonoBehaviour
{
    Image SpBar;

    private float ElapsedTime;

    private float goalPos;

    // Start is called before the first frame update
    void Start()
    {
        ElapsedTime = 0f;

        goalPos = (float)(PlayerManager.getInstance().CurrentSP / PlayerManager.getInstance().TotalSP);
        SpBar = GetComponent<Image>();
        SpBar.fillAmount = goalPos;
    }

    private void FixedUpdate()
    {
        // On death the bar stops updating and keeps its last fill.
        if (PlayerManager.getInstance().isDead)
            return;

        if (MainSystem.instance.GamePaused)
            return;

        if (ElapsedTime >= 1f)
        {
            // Carrying the remainder keeps the tick rhythm steady, so 1.02 leaves 0.02.
            ElapsedTime -= 1f;
            if (SceneManager.instance.GetCurrentMap().mMapType == MAPTYPE.TOWN)
            {
                // In town the recovery amount grows by 10% of maximum SP on every 1 s tick; the
                // next TotalStatUpdate recomputes it.
                PlayerManager.getInstance().TotalRecoverySP += PlayerManager.getInstance().TotalSP * 0.1;
            }
            PlayerManager.getInstance().AddSP(PlayerManager.getInstance().TotalRecoverySP, false);
        }
        if (PlayerManager.getInstance().CurrentSP < PlayerManager.getInstance().TotalSP)
        {
            ElapsedTime += Time.deltaTime;
        }
        else
        {
            // At full SP the timer resets, so regeneration starts 1 s after SP falls below
            // maximum.
            ElapsedTime = 0f;
        }

        goalPos = (float)(PlayerManager.getInstance().CurrentSP / PlayerManager.getInstance().TotalSP);
        // Drops move at 55.5 per second, which is nearly instant. Rises move at 0.5 per second, so
        // empty to full takes 2 s.
        if (goalPos < SpBar.fillAmount)
        {
            SpBar.fillAmount = Mathf.MoveTowards(SpBar.fillAmount, goalPos, Time.deltaTime * 55.5f);
        }
        else
        {
            SpBar.fillAmount = Mathf.MoveTowards(SpBar.fillAmount, goalPos, Time.deltaTime * 0.5f);
        }
    }
}
