/*
 * When a 3D body hits this object, its linear and angular velocity are zeroed and it is moved to
 * SAGSliderControl.OOB3DTeleportPos.
 */
using UnityEngine;

public class OOB3DTeleporter : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        GameObject thisOne = collision.collider.gameObject;
        Rigidbody thisRB = thisOne.GetComponent<Rigidbody>();
        thisRB.velocity = new Vector3(0, 0, 0);
        thisRB.angularVelocity = new Vector3(0, 0, 0);
        thisOne.transform.localPosition = SAGSliderControl.OOB3DTeleportPos;
    }
}
