/*
 * A trigger zone that changes the speed of cars passing through it. Update pins it to xCord, yCord
 * and rotation, sizes its sprite, and shows the forward or backward sprite by the sign of speed.
 * Once StartPhysics has run, a car entering the zone has its speed replaced in "set" mode or added
 * to in "increment" mode. When the new speed would reverse the car's direction, the body and
 * wheels are first brought to rest.
 */
using UnityEngine;

public class ChangeSpeed : MonoBehaviour
{
    public float speed;
    public float width;
    public float height;
    public float rotation;
    public float xCord;
    public float yCord;
    public Sprite forward;
    public Sprite backward;
    public string mode = "set";
    bool physicsStarted = false;

    void Start()
    {
        xCord = transform.position.x;
        yCord = transform.position.y;
    }

    public void StartPhysics()
    {
        physicsStarted = true;
        // The collider is switched off and on right after physicsStarted becomes true, so contacts
        // are taken up again from that point.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

    void Update()
    {
        transform.position = new Vector2(xCord, yCord);
        transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
        transform.GetComponent<SpriteRenderer>().size = new Vector2(width, height);
        if(speed >= 0)
        {
            transform.GetComponent<SpriteRenderer>().sprite = forward;
        }
        else
        {
            transform.GetComponent<SpriteRenderer>().sprite = backward;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Car car = other.transform.GetComponent<Car>();
        // Colliders on objects without a Car component are ignored, as is anything entering before
        // physics starts.
        if(physicsStarted && car != null)
        {
            if(mode == "set")
            {
                // If the signs differ, the car is stopped before reversing so it does not keep its
                // old momentum: a car at 20 entering a zone of -10 is halted and then takes speed
                // -10.
                if((other.transform.GetComponent<Car>().speed > 0 && speed < 0) || (other.transform.GetComponent<Car>().speed < 0 && speed > 0))
                {
                    other.transform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Rigidbody2D>().angularVelocity = 0;
                    other.transform.GetComponent<Car>().wheel1.velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Car>().wheel2.velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Car>().wheel1.angularVelocity = 0;
                    other.transform.GetComponent<Car>().wheel2.angularVelocity = 0;
                }
                // Wheel spin is always cleared, so Car's torque and cap start again from rest at
                // the new speed.
                other.transform.GetComponent<Car>().wheel1.angularVelocity = 0;
                other.transform.GetComponent<Car>().wheel2.angularVelocity = 0;
                other.transform.GetComponent<Car>().speed = speed;
            }
            if(mode == "increment")
            {
                // The reversal check uses the sum: a car at 5 with a zone of -8 ends at -3 and is
                // stopped first, while a zone of +3 simply gives 8.
                if((other.transform.GetComponent<Car>().speed > 0 && other.transform.GetComponent<Car>().speed + speed < 0) || (other.transform.GetComponent<Car>().speed < 0 && other.transform.GetComponent<Car>().speed + speed > 0))
                {
                    other.transform.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Rigidbody2D>().angularVelocity = 0;
                    other.transform.GetComponent<Car>().wheel1.velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Car>().wheel2.velocity = new Vector2(0, 0);
                    other.transform.GetComponent<Car>().wheel1.angularVelocity = 0;
                    other.transform.GetComponent<Car>().wheel2.angularVelocity = 0;
                }
                // Mode strings other than "set" and "increment" leave the car unchanged.
                other.transform.GetComponent<Car>().wheel1.gameObject.transform.rotation = Quaternion.identity;
                other.transform.GetComponent<Car>().wheel2.gameObject.transform.rotation = Quaternion.identity;
                other.transform.GetComponent<Car>().speed = other.transform.GetComponent<Car>().speed + speed;
            }
        }
    }
}
