using UnityEngine;

public class CarPhysics : MonoBehaviour
{
    public float steering;

    private Rigidbody2D rb;

    public float speed;

    private Wheel wheel;

    void Start()
    {
        wheel = FindObjectOfType<CanvasController>().GetWheel();
        rb = GetComponent<Rigidbody2D>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    void FixedUpdate()
    {
        // we always want to apply a forward force. For a more games like arcadey feel
        rb.velocity = transform.up * speed;

        // Keyboard or stick input wins; the on-screen wheel is read only when the axis is exactly
        // 0. Negated so right input turns clockwise.
        float turn = -Input.GetAxis("Horizontal");
        if(turn == 0)
        {
            turn = -wheel.GetClampedValue();
        }


        // which direction to steer towards? dot product only gives a scalar quantity positive if the vectors are similar, negative if not
        var dotprod = Vector2.Dot(rb.velocity, rb.GetRelativeVector(Vector2.up));
        // Steering is reversed when moving backwards, and scales with speed: at speed 10 the turn
        // is steering * 2 degrees per step.
        if (dotprod >= 0)
        {
            // rotate car
            rb.rotation += turn * steering * (rb.velocity.magnitude / 5.0f);
        }
        else
        {
            rb.rotation -= turn * steering * (rb.velocity.magnitude / 5.0f);

        }


        Vector2 forceVector = new Vector2(0, 0.5f); // change the vector acting on the side, right is used here
        var rotationAngle = 0f;

        if (rb.angularVelocity > 0)
        { // divide and conquer, if initial vector is forward (-90f for backwards)
            // The side vector is rotated toward the outside of the turn, picked by the sign of the
            // angular velocity.
            rotationAngle = -90f;
        }
        else
        {

            rotationAngle = 90f;
        }
        forceVector = Quaternion.AngleAxis(rotationAngle, Vector3.forward) * forceVector;
        Debug.DrawLine(rb.position, rb.GetRelativePoint(forceVector), Color.green);


        // how fast are we sliding?
        var relativeForce = Vector2.Dot(rb.velocity, rb.GetRelativeVector(forceVector.normalized));

        // Sideways slip is pushed back at 10 times its speed, and scaled again by 10 in AddForce,
        // to damp drifting.
        var relativeForceVector = (forceVector.normalized * -1) * (relativeForce * 10); //friction, fr = uF => u = 1. Magnitude of friction = masscar * 9.8 as gravity affects. 
        Debug.DrawLine(rb.position, rb.GetRelativePoint(relativeForceVector), Color.red);
        // add the relative force >>> can be treated as a force at that point "GetRelativePoint" hence the application 
        rb.AddForce(rb.GetRelativeVector(relativeForceVector) * 10); // divide by mass, F/m = a, assumes 1kg only when using addforce(maybe?) the units for unity are really weird, based on the smaller unit perhaps?
    }

}
