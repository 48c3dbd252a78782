/*
 * A circular trigger that hits any entering collider whose tag matches target_tag. The collider
 * takes the damage if it implements ITakeDamage. If it implements ITakeImpact, it also gets an
 * impulse. The impulse scales from full strength at the centre down to 10% at the collider radius,
 * clamped beyond that. Its direction is horizontal away from the centre, then tilted by
 * impactAngle toward the side the target lies on vertically.
 */
using FishTools;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class Circle_Damage_Trigger : MonoBehaviour
{
    public string target_tag = "Default";

    public int damage = 1;
    [Range(0,90)]
    public float impactAngle;
    public int impact = 1;
    private float radius { get => circle.radius; }

    private CircleCollider2D circle;
    private void Awake()
    {
        circle = GetComponent<CircleCollider2D>();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(target_tag))
        {
            other.GetComponent<ITakeDamage>()?.TakeDamage(damage);

            var iti = other.GetComponent<ITakeImpact>();
            if (iti!=null)
            {
                var delta = (Vector2)(other.transform.position - transform.position);
                float distance = delta.magnitude;
                // For example, a target at half the radius gets Lerp(1, 0.1, 0.5) = 0.55 of the
                // impact.
                float impactRate = Mathf.Lerp(1,0.1f,distance/radius);
                // Atan2 gives the angle of the target around the centre in degrees, between -180
                // and 180.
                float angle = Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg;
                float addAng = impactAngle;
                // Each quadrant maps to a fixed push direction. For example, a target up and to
                // the left at 135 degrees with impactAngle 30 is pushed at 180 - 30 = 150 degrees.
                // That is leftward and tilted up.
                if (angle >=0 && angle < 90)
                {
                    addAng = impactAngle;
                }
                if (angle >= 90 && angle < 180)
                {
                    addAng = 180 - impactAngle;
                }
                if (angle < 0 && angle >= -90)
                {
                    addAng = -impactAngle;
                }
                if (angle < -90 && angle >= -180)
                {
                    addAng = -180 + impactAngle;
                }
                // The push is built along +x with length impactRate times impact, then rotated by
                // addAng.
                var impactV = impactRate* impact * Vector2.right;
                var finalImpact = (Vector2)(Quaternion.Euler(0, 0, addAng) * impactV);
                iti.TakeImpact(finalImpact);
            }
        }
    }
}
