/*
 * Drives the MP bar fill from CurrentMP / TotalMP and regenerates MP. It adds TotalRecoveryMP once
 * for every 5 s of accumulated time spent below maximum MP. Decreases show nearly at once and
 * increases ease in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_MPBehavior : MonoBehaviour
{
    Image MpBar;

    private float ElapsedTime;

    private float goalPos;

    // Start is called before the first frame update
    void Start()
    {
        ElapsedTime = 0f;

        goalPos = (float)(PlayerManager.getInstance().CurrentMP / PlayerManager.getInstance().TotalMP);
        MpBar = GetComponent<Image>();
        MpBar.fillAmount = goalPos;
    }

    private void FixedUpdate()
    {
        // Unlike the HP bar, death freezes this bar where it is instead of emptying it.
        if (PlayerManager.getInstance().isDead)
            return;

        if (MainSystem.instance.GamePaused)
            return;

        if (ElapsedTime >= 5f)
        {
            // The remainder past 5 s is carried over, so 5.03 leaves 0.03.
            ElapsedTime -= 5f;
            if (SceneManager.instance.GetCurrentMap().mMapType == MAPTYPE.TOWN)
            {
                // In town the recovery amount grows by 10% of maximum MP for this tick; the next
                // TotalStatUpdate recomputes it.
                PlayerManager.getInstance().TotalRecoveryMP += PlayerManager.getInstance().TotalMP * 0.1;
            }
            PlayerManager.getInstance().AddMP(PlayerManager.getInstance().TotalRecoveryMP, false);
        }
        if (PlayerManager.getInstance().CurrentMP < PlayerManager.getInstance().TotalMP)
        {
            ElapsedTime += Time.deltaTime;
        }
        else
        {
            // Reset at full MP, so regeneration waits a full 5 s after MP is spent.
            ElapsedTime = 0f;
        }
        goalPos = (float)(PlayerManager.getInstance().CurrentMP / PlayerManager.getInstance().TotalMP);
        // A fill rate of 55.5 per second makes drops nearly instant, while 0.5 per second needs 2
        // s to go from empty to full.
        if (goalPos < MpBar.fillAmount)
        {
            MpBar.fillAmount = Mathf.MoveTowards(MpBar.fillAmount, goalPos, Time.deltaTime * 55.5f);
        }
        else
        {
            MpBar.fillAmount = Mathf.MoveTowards(MpBar.fillAmount, goalPos, Time.deltaTime * 0.5f);
        }
    }
}
