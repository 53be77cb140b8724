/*
 * Plays the bow-draw sprites, each for its own AnimTime duration, and destroys itself after the
 * last one. Visionbow reads the public index to time the arrow, and "#핏빛 욕망" swaps in red sprites
 * of the same count.
 */
using UnityEngine;

public class Visionbow_overrideanim : MonoBehaviour {

    public Sprite[] Sprites;
    public float[] AnimTime;
    private SpriteRenderer Renderer;
    public int index;
    private float ElapsedTime;

    void Awake()
    {
        Renderer = GetComponent<SpriteRenderer>();
        index = 0;
        ElapsedTime = 0;

        if(LegendOptionManager.instance.isLegendOption("#핏빛 욕망"))
        {
            for (int i = 0; i < Sprites.Length; i++)
                Sprites[i] = Torus.AssetsLoader.getInstance().LoadAsset<Sprite>("Skills/Visionmissile/red/visionbowattack_" + i);
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void FixedUpdate () {

        if (MainSystem.instance.GamePaused)
            return;

        ElapsedTime += Time.deltaTime;

        if(ElapsedTime >= AnimTime[index])
        {
            // The overflow is kept: 0.12 s elapsed on a 0.1 s frame carries 0.02 s into the next
            // frame.
            ElapsedTime -= AnimTime[index];
            index++;
            if (index >= Sprites.Length)
                GameObject.DestroyObject(gameObject);
            else
                Renderer.sprite = Sprites[index];
        }

	}
}
