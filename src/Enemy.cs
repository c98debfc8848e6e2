using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float speed;

    private Transform target;

    private Rigidbody2D rb;

    private Rigidbody2D targetRb;

    Vector2 oldVelocity;

    // Start is called before the first frame update
    void Start()
    {
        findPlayer();
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// The player may not exist yet or may have been destroyed, so the lookup is retried in
    /// FixedUpdate while target is null.
    /// </summary>
    void findPlayer()
    {
        GameObject go = GameObject.FindGameObjectWithTag("Player");
        if (go != null)
        {
            target = go.GetComponent<Transform>();
            targetRb = target.gameObject.GetComponent<Rigidbody2D>();
        }
    }

    void FixedUpdate()
    {
        if (GameManager.instance.gameEnded)
        {
            // After game end the cop keeps its last chase velocity instead of stopping or
            // following.
            rb.velocity = oldVelocity;
            return;
        }
        if (target == null)
        {
            findPlayer();
        }
        if (target != null)
        {
            // Heads straight at the player at a fixed speed; velocity is overwritten every step,
            // so forces from earlier steps do not build up.
            Vector3 direction = (target.position - transform.position).normalized * speed;
            oldVelocity = direction;
            rb.velocity = direction;
            Vector2 direction2d = rb.velocity;
            // Atan2 gives the angle from the x axis; subtracting 90 aligns the sprite's up with
            // the direction, so moving right (0 degrees) gives -90.
            float angle = Mathf.Atan2(direction2d.y, direction2d.x) * Mathf.Rad2Deg - 90.0f;
            rb.MoveRotation(angle);
            Vector2 forceVector = new Vector2(0, 0.5f); // change the vector acting on the side, right is used here
            var rotationAngle = 0f;

            if (rb.angularVelocity > 0)
            { // divide and conquer, if initial vector is forward (-90f for backwards)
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


            var relativeForceVector = (forceVector.normalized * -1) * (relativeForce * 10); //friction, fr = uF => u = 1. Magnitude of friction = masscar * 9.8 as gravity affects. 
            Debug.DrawLine(rb.position, rb.GetRelativePoint(relativeForceVector), Color.red);
            // add the relative force >>> can be treated as a force at that point "GetRelativePoint" hence the application 
            rb.AddForce(rb.GetRelativeVector(relativeForceVector) * 20); // divide by mass, F/m = a, assumes 1kg only when using addforce(maybe?) the units for unity are really weird, based on the smaller unit perhaps?
        }


    }



}
