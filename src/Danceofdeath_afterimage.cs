/*
 * Fades a spawned afterimage from alpha 0.5 to 0 over half a second and then destroys it; it is
 * also removed at once if the player dies.
 */
using UnityEngine;

public class Danceofdeath_afterimage : MonoBehaviour
{
    private float ElapsedTime;

    private SpriteRenderer mRenderer;

    // Use this for initialization
    void Start()
    {
        ElapsedTime = 0.5f;
        mRenderer = transform.GetComponent<SpriteRenderer>();
    }

    void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
            return;
        
        if (PlayerManager.getInstance().isDead)
        {
            DestroyObject(gameObject);
        }
        ElapsedTime -= Time.deltaTime;
        if (ElapsedTime < 0)
        {
            DestroyObject(gameObject);
        }
        // Destruction takes effect after this update, so the color is still set on the last tick.
        mRenderer.color = new Color(1,1,1,ElapsedTime);
    }
}
