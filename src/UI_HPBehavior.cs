/*
 * Drives the HP bar fill from CurrentHP / TotalHP and runs HP regeneration. Every 3 s of
 * accumulated time spent below maximum HP, it adds TotalRecoveryHP. The bar drops almost at once
 * on damage and refills slowly on gains.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HPBehavior : MonoBehaviour
{
    Image HpBar;

    /// <summary>
    /// Seconds gathered toward the next regeneration tick; it grows only while HP is below maximum.
    /// </summary>
    private float ElapsedTime;

    private float goalPos;

    // Start is called before the first frame update
    void Start()
    {
        ElapsedTime = 0f;

        goalPos = (float)(PlayerManager.getInstance().CurrentHP / PlayerManager.getInstance().TotalHP);
        HpBar = GetComponent<Image>();
        HpBar.fillAmount = goalPos;
    }

    private void FixedUpdate()
    {
        // Death empties the bar at once, ahead of the pause check, so this happens even while
        // paused.
        if(PlayerManager.getInstance().isDead)
        {
            HpBar.fillAmount = 0f;
            return;
        }
        
        if (MainSystem.instance.GamePaused)
            return;

        if(ElapsedTime >= 3f)
        {
            // Subtracting keeps the overshoot, so 3.02 leaves 0.02 for the next tick.
            ElapsedTime -= 3f;
            if(SceneManager.instance.GetCurrentMap().mMapType == MAPTYPE.TOWN)
            {
                // Each tick in town adds 10% of maximum HP to the recovery amount; PlayerManager's
                // next TotalStatUpdate recomputes it, so the raise lasts for this tick only.
                PlayerManager.getInstance().TotalRecoveryHP += PlayerManager.getInstance().TotalHP * 0.1;
            }
            PlayerManager.getInstance().AddHP(PlayerManager.getInstance().TotalRecoveryHP, false);
        }
        if (PlayerManager.getInstance().CurrentHP < PlayerManager.getInstance().TotalHP)
        {
            ElapsedTime += Time.deltaTime;
        }
        else
        {
            // At full HP the timer restarts, so the first tick comes a full 3 s after HP drops.
            ElapsedTime = 0f;
        }
        
        goalPos = (float)(PlayerManager.getInstance().CurrentHP / PlayerManager.getInstance().TotalHP);
        // Losses move at 55.5 fill per second, which is nearly instant. Gains move at 0.5 per
        // second, so going from empty to full takes 2 s.
        if(goalPos < HpBar.fillAmount)
        {
            HpBar.fillAmount = Mathf.MoveTowards(HpBar.fillAmount, goalPos, Time.deltaTime * 55.5f);
        }
        else
        {
            HpBar.fillAmount = Mathf.MoveTowards(HpBar.fillAmount, goalPos, Time.deltaTime * 0.5f);
        }
    }
}
