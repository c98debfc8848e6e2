/*
 * Turns pointer drags into a steering value: the pointer's angle around the wheel's centre is
 * tracked between drag events, each change is added to the wheel angle within plus or minus
 * maximumSteeringAngle, and GetClampedValue scales that to -1..1. Once released, Update springs
 * the angle back to zero at wheelReleasedSpeed degrees per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Wheel : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public float maximumSteeringAngle = 90f;
    public float wheelReleasedSpeed = 300f;
    private float wheelAngle;
    private float wheelPrevAngle;
    private bool wheelBeingHeld;

    public float GetClampedValue()
    {
        // For example, 45 of 90 degrees gives 0.5.
        return wheelAngle / maximumSteeringAngle;
    }

    void Update()
    {
        // Springs back to the centre once let go.
        if (!wheelBeingHeld)
        {
            // At 300 degrees per second and 0.02-second frames this is 6 degrees a frame, so a
            // full 90 returns in 15 frames.
            wheelAngle = Mathf.MoveTowards(wheelAngle, 0f, wheelReleasedSpeed * Time.deltaTime);
        }
        transform.rotation = Quaternion.Euler(0, 0, -wheelAngle);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        wheelBeingHeld = true;
        // Reset on each press, so the first drag measures from where the pointer went down, not
        // from an earlier grip.
        wheelPrevAngle = PointerAngle(eventData.position);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // A clockwise drag lowers the pointer's angle and turns the wheel to the right.
        float angle = PointerAngle(eventData.position);
        // DeltaAngle wraps the difference, so a drag across the left side, where Atan2 jumps from
        // 180 to -180, still counts as a few degrees.
        wheelAngle = Mathf.Clamp(wheelAngle + Mathf.DeltaAngle(angle, wheelPrevAngle), -maximumSteeringAngle, maximumSteeringAngle);
        wheelPrevAngle = angle;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        wheelBeingHeld = false;
    }

    private float PointerAngle(Vector2 position)
    {
        Vector2 fromCentre = position - (Vector2)transform.position;
        return Mathf.Atan2(fromCentre.y, fromCentre.x) * Mathf.Rad2Deg;
    }
}
