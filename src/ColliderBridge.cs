/*
 * Forwards this object's 2D collision enter, stay and exit events to the listener passed to
 * InitChildCollision. Events that arrive before that call, or after it was given null, are
 * dropped.
 */
using UnityEngine;

public class ColliderBridge : MonoBehaviour
{
    IColliderListener Target;

    public void InitChildCollision(IColliderListener l)
    {
        Target = l;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (Target != null)
        {
            Target.OnChildCollisionEnter2D(collision);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (Target != null)
        {
            Target.OnChildCollisionStay2D(collision);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (Target != null)
        {
            Target.OnChildCollisionExit2D(collision);
        }
    }
}
