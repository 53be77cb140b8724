/*
 * Fading sprite copy: Init sets the sprite, the position and only the x scale, so the facing sign
 * is kept. Alpha equals the remaining time, so the copy fades from 0.5 to 0 over half a second and
 * is then destroyed.
 */
using UnityEngine;

public class EnemyAfterImage : MonoBehaviour
{
    public SpriteRenderer mRenderer;

    private float mElapsedTime;

    // Start is called before the first frame update
    void Start()
    {
        mElapsedTime = 0.5f;

        mRenderer.enabled = true;
    }

    public void Init(Sprite sprite, Vector3 pos, Vector3 scale)
    {
        mRenderer.sprite = sprite;
        transform.position = pos;
        transform.localScale = new Vector3(scale.x, 1.0f, 1.0f);
        ObjectManager.instance.AddOtherObjects(transform);
    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        mElapsedTime -= Time.deltaTime;

        if (mElapsedTime <= 0.0f)
        {
            Destroy(gameObject);
        }

        mRenderer.color = new Color(1, 1, 1, mElapsedTime);

    }
}
