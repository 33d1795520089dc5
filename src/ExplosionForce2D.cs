/*
 * Sits on each enemy and blasts rigidbodies away from a point. GameController.Resurrect uses it to
 * clear the enemies around the revived player: the push weakens with distance and stops at the
 * radius.
 */
using UnityEngine;

public class ExplosionForce2D : MonoBehaviour
{
    public float Power;
    public float Radius;

    public void AddExplosionForce(Rigidbody2D body, float explosionForce, Vector3 explosionPosition, float explosionRadius)
    {
        Vector3 direction = body.transform.position - explosionPosition;
        // 1 at the centre of the blast, 0 at its edge and beyond.
        float wearoff = 1 - direction.magnitude / explosionRadius;
        if (wearoff <= 0)
        {
            return;
        }

        body.AddForce(direction.normalized * explosionForce * wearoff);
    }
}
