/*
 * Connects two handle objects with a drawn line and, when physics starts, fixes each handle to the
 * jointable body under it. Before StartPhysics, Update records each handle's Joint position into
 * jointCords1 and jointCords2. Start writes the stored values back into the handles, and the
 * controller destroys itself once either handle is gone.
 */
using UnityEngine;

public class FixedJointController : MonoBehaviour
{
    public GameObject body1;
    public GameObject body2;

    public FixedJoint2D fx1;
    public FixedJoint2D fx2;

    public Vector2 jointCords1;
    public Vector2 jointCords2;

    public LayerMask jointable;
    public string type;

    private bool physicsStarted;

    public void StartPhysics()
    {
        // A handle with no jointable collider within 0.05 of it, or one without a body, is joined to
        // nothing.
        Collider2D[] hit1 = Physics2D.OverlapCircleAll(body1.transform.position, 0.05f, jointable);
        Collider2D[] hit2 = Physics2D.OverlapCircleAll(body2.transform.position, 0.05f, jointable);
        // Only the first overlapping collider is used, and its attachedRigidbody can itself be
        // null.
        fx1.connectedBody = hit1.Length > 0 ? hit1[0].attachedRigidbody : null;
        fx2.connectedBody = hit2.Length > 0 ? hit2[0].attachedRigidbody : null;

        if (fx1.connectedBody != null)
        {
            // The handle takes on the body's mass and gravity scale. A second FixedJoint2D, added
            // to the body, points back at the handle.
            body1.GetComponent<Rigidbody2D>().mass = fx1.connectedBody.mass;
            body1.GetComponent<Rigidbody2D>().gravityScale = fx1.connectedBody.gravityScale;
            fx1.connectedBody.gameObject.AddComponent<FixedJoint2D>().connectedBody = body1.GetComponent<Rigidbody2D>();
        }
        if (fx2.connectedBody != null)
        {
            body2.GetComponent<Rigidbody2D>().mass = fx2.connectedBody.mass;
            body2.GetComponent<Rigidbody2D>().gravityScale = fx2.connectedBody.gravityScale;
            fx2.connectedBody.gameObject.AddComponent<FixedJoint2D>().connectedBody = body2.GetComponent<Rigidbody2D>();
        }

        if (fx1.connectedBody != null && fx2.connectedBody != null)
        {
            // When both ends are attached, the two joined bodies stop colliding with each other,
            // using the first Collider2D on each.
            Physics2D.IgnoreCollision(fx1.connectedBody.gameObject.GetComponent<Collider2D>(), fx2.connectedBody.gameObject.GetComponent<Collider2D>());
        }

        physicsStarted = true;
    }

    void Update()
    {
        if (body1 == null || body2 == null)
        {
            Destroy(gameObject);
            return;
        }
        LineRenderer lr = gameObject.GetComponent<LineRenderer>();

        lr.SetPosition(0, body1.transform.position);
        lr.SetPosition(1, body2.transform.position);

        if (!physicsStarted)
        {
            jointCords1 = body1.transform.GetComponent<Joint>().position;
            jointCords2 = body2.transform.GetComponent<Joint>().position;
        }
    }

    void Start()
    {
        body1.transform.GetComponent<Joint>().position = jointCords1;
        body2.transform.GetComponent<Joint>().position = jointCords2;
    }
}
