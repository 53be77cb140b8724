/*
 * Receives 2D collision enter, stay and exit events forwarded from children.
 */
using UnityEngine;

public interface IColliderListener
{
    void OnChildCollisionEnter2D(Collision2D collision);
    void OnChildCollisionStay2D(Collision2D collision);
    void OnChildCollisionExit2D(Collision2D collision);
}
