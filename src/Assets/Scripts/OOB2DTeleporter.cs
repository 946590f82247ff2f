/*
 * When a 2D body hits this object, its motion is cleared and it is moved to the shared
 * SAGSliderControl.OOB2DTeleportPos position.
 */
using UnityEngine;

public class OOB2DTeleporter : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject thisOne = collision.collider.gameObject;
        Rigidbody2D thisRB = thisOne.GetComponent<Rigidbody2D>();
        thisRB.velocity = new Vector3(0, 0, 0);
        thisRB.angularVelocity = 0;
        thisOne.transform.localPosition = SAGSliderControl.OOB2DTeleportPos;
    }
}
