/*
 * Moves tagged objects from one portal to its partner and gives them the partner's gravity. When
 * an object stays in this trigger, it is added to objectsSent and moved to the partner's position
 * with its vertical velocity cleared, and its body component's gravity is set to the partner's
 * gravityChange. The partner skips objects in this list and removes them once they leave it, so an
 * arriving object is not sent straight back. Before physics starts, Update pins position, rotation
 * and sprite size from fields that PortalController fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject otherPortal;
    /// <summary>
    /// Objects this portal has sent; the partner reads and prunes it, and this portal only adds to
    /// it.
    /// </summary>
    public List<GameObject> objectsSent = new List<GameObject>();

    public float xCord;
    public float yCord;
    public float width;
    public float height;
    public float rotation;
    public float gravityChange;
    public bool physicsStarted;

    public ParticleSystem portalParticles;

    public void StartPhysics()
    {
        physicsStarted = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!physicsStarted)
        {
            transform.position = new Vector2(xCord, yCord);
            transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
            transform.GetComponent<SpriteRenderer>().size = new Vector2 (width, height);
        }

        // Particles fall with the same gravity the portal hands out, and their emission shape
        // matches the portal's width and height.
        portalParticles.gravityModifier = gravityChange;

        var shapes = portalParticles.shape;
        shapes.scale = new Vector3(width, height, height);

        if (GameObject.Find("Main").transform.GetComponent<Settings>().particles)
        {
            portalParticles.gameObject.SetActive(true);
        }
        else
        {
            portalParticles.gameObject.SetActive(false);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        // Skips objects the partner has just sent here; objects named "Wheel" or "Portal" and
        // untagged objects are never moved.
        if (physicsStarted && !otherPortal.transform.GetComponent<Portal>().objectsSent.Contains(other.gameObject) && other.gameObject.name != "Wheel" && other.gameObject.name != "Portal" && other.gameObject.tag == "Object")
        {
            Debug.Log(other.gameObject.name);
            objectsSent.Add(other.gameObject);
            other.gameObject.transform.position = otherPortal.transform.position;
            // Keeps horizontal speed but drops vertical speed, e.g. (3,-8) leaves as (3,0).
            other.gameObject.transform.GetComponent<Rigidbody2D>().velocity = new Vector2(other.gameObject.transform.GetComponent<Rigidbody2D>().velocity.x, 0);

            if (other.gameObject.transform.GetComponent<Square>() != null)
            {
                other.gameObject.transform.GetComponent<Square>().gravity = otherPortal.GetComponent<Portal>().gravityChange;
            }

            if (other.gameObject.transform.GetComponent<Circle>() != null)
            {
                other.gameObject.transform.GetComponent<Circle>().gravity = otherPortal.GetComponent<Portal>().gravityChange;
            }

            if (other.gameObject.transform.GetComponent<TNT>() != null)
            {
                other.gameObject.transform.GetComponent<TNT>().gravity = otherPortal.GetComponent<Portal>().gravityChange;
            }

            if (other.gameObject.transform.GetComponent<Car>() != null)
            {
                other.gameObject.transform.GetComponent<Car>().gravity = otherPortal.GetComponent<Portal>().gravityChange;
            }

            if (other.gameObject.transform.GetComponent<Missile>() != null)
            {
                other.gameObject.transform.GetComponent<Missile>().gravity = otherPortal.GetComponent<Portal>().gravityChange;
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        // Runs on the receiving portal: once the object leaves, it is dropped from the sender's
        // list so it can be sent again.
        if (physicsStarted && otherPortal.transform.GetComponent<Portal>().objectsSent.Contains(other.gameObject))
        {
            otherPortal.transform.GetComponent<Portal>().objectsSent.Remove(other.gameObject);
        }
    }
}
