/*
 * Debris piece that a spawner sets up with SetSprite, SetArrow and SetPosRotation while the object
 * is inactive. Awake then applies the sprite and turns the direction, Start pushes the piece once,
 * and FixedUpdate fades it out and destroys it.
 */
using UnityEngine;

public class FragmentBehavior : MonoBehaviour
{
    private SpriteRenderer mRenderer = null;
    private Sprite mySprite;

    private float mElapsedTime;
    private Vector3 rndMove;
    private Vector3 normal;

    private float Alpha;

    private void Awake()
    {
        mRenderer = GetComponent<SpriteRenderer>();
        // The Fragment prefab is stored inactive, so Awake runs at SetActive(true), after the
        // spawner's SetSprite.
        mRenderer.sprite = mySprite;

        // The piece lives about 3 s: the first 2 s at full opacity, then alpha drops by 1 per
        // second until the object is destroyed.
        mElapsedTime = 3f;
        Alpha = 1f;
        // Also after SetArrow: the flight direction is turned by up to 90 degrees either way.
        normal = Vector2Rotate(normal, Random.Range(-90f, 90f));
        // The force of 250 to 350 acts along the turned unit direction.
        rndMove = normal * Random.Range(250f, 350f);
    }

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().AddForce(rndMove);
    }

    private void FixedUpdate()
    {
        if (MainSystem.instance.GamePaused)
        {
            return;
        }

        mElapsedTime -= Time.deltaTime;

        if (mElapsedTime <= 0)
        {
            mElapsedTime = 0;
        }

        if (mElapsedTime <= 1)
        {
            Alpha -= Time.deltaTime;
            if (Alpha <= 0)
            {
                Alpha = 0;
                Destroy(gameObject);
            }

            mRenderer.color = new Color(1, 1, 1, Alpha);
        }

    }

    public void SetSprite(Sprite sprite)
    {
        mySprite = sprite;
    }

    public void SetArrow(Vector3 normal)
    {
        this.normal = normal;
    }

    public void SetPosRotation(Vector3 startpos, Vector2 sizeDelta)
    {
        var rndPos = Random.insideUnitSphere;
        rndPos.z = 0;

        // Scatters the start point inside a circle whose radius is a quarter of sizeDelta's
        // length; for example, (4,3) gives 5 * 0.25 = 1.25 units.
        transform.position = startpos + rndPos * (sizeDelta.magnitude * 0.25f);

        // Random.rotation is a full 3D rotation, so a piece may also be tilted away from the
        // camera.
        transform.rotation = Random.rotation;
    }

    public Vector2 Vector2Rotate(Vector2 v, float degrees)
    {
        v = v.normalized;

        var sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
        var cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

        var tx = v.x;
        var ty = v.y;

        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);

        return v.normalized;
    }
}
