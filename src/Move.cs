/*
 * Lets the user drag and delete scene objects while the Manager's physics flag is off. A
 * left-button press on a collider tagged "Object", not over UI, picks it as target and stores the
 * grab offset. From then until release, the mouse position minus that offset goes into the
 * coordinate fields of whichever body component the target has, and its velocity is zeroed. Joints
 * overlapping the picked object are carried along by their own offsets. Shift with the right
 * button destroys one tagged object per press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class Move : MonoBehaviour
{
    [SerializeField]
    public ContactFilter2D cf;
    /// <summary>
    /// Blocks a second pick until the left-button branch below is left again.
    /// </summary>
    bool newOffset = true;
    /// <summary>
    /// Mouse minus object position at pick time, so the object keeps its spot under the cursor
    /// instead of snapping its centre to it; e.g. grabbing at (3,2) an object at (2,1) gives (1,1).
    /// </summary>
    public Vector2 offset;
    Vector2 mousePos;
    public GameObject target;
    bool deleted;
    /// <summary>
    /// Colliders overlapping the picked object, with jointOffsets at the same indexes; both hold 32
    /// slots, and unused slots stay null or zero.
    /// </summary>
    public Collider2D[] connectedJoints;
    public Vector2[] jointOffsets;

    /// <summary>
    /// Sets the target directly; it is cleared on the next frame when the left button is not held,
    /// Shift is down or physics is on.
    /// </summary>
    public void AssignSelectedObject(GameObject item)
    {
        target = item;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0) && !transform.GetComponent<Manager>().physics && !Input.GetKey(KeyCode.LeftShift))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // GetMouseButtonDown limits the pick to the press frame; the UI check keeps clicks on
            // panels from grabbing what lies behind them.
            if (Input.GetMouseButtonDown(0) && hit.transform != null && !EventSystem.current.IsPointerOverGameObject() && hit.transform.gameObject.tag == "Object" && newOffset)
            {
                newOffset = false;
                target = hit.transform.gameObject;

                offset = new Vector2(mousePos.x - hit.transform.position.x, mousePos.y - hit.transform.position.y);

                // With no filter, OverlapCollider reports every overlapping collider regardless of
                // layer or trigger state.
                cf.NoFilter();
                // A picked ChangeSpeed, Portal or Joint carries nothing along.
                if (target.GetComponent<ChangeSpeed>() == null && target.GetComponent<Portal>() == null && target.GetComponent<Joint>() == null)
                {
                    jointOffsets = new Vector2[32];

                    connectedJoints = new Collider2D[32];

                    // Fills at most 32 slots; any further overlaps are dropped.
                    target.GetComponent<Collider2D>().OverlapCollider(cf, connectedJoints);
                    int i = 0;
                    foreach (Collider2D collider in connectedJoints)
                    {
                        if (collider != null && collider.attachedRigidbody != null)
                        {
                            // Taken from the attached rigidbody's position; e.g. mouse (3,2) and
                            // body (2.5,1) give (0.5,1), so moving the mouse to (4,2) later puts
                            // that joint at (3.5,1).
                            jointOffsets[i] = new Vector2(mousePos.x - collider.attachedRigidbody.position.x, mousePos.y - collider.attachedRigidbody.position.y);
                        }
                        i++;
                    }
                }
            }

            int i1 = 0;
            // Runs on every held frame, not only the press, so overlapped joints follow the
            // cursor; colliders without a Joint are skipped.
            foreach (Collider2D collider in connectedJoints)
            {
                if (collider != null)
                {
                    if (collider.gameObject.GetComponent<Joint>() != null)
                    {
                        collider.gameObject.GetComponent<Joint>().position = new Vector2(mousePos.x - jointOffsets[i1].x, mousePos.y - jointOffsets[i1].y);
                    }
                } 
                i1++;
            }
            
            // A press that hit nothing leaves target null, so only the joint loop above runs.
            if (target == null) return;
            // Each body type has its own coordinate fields; Square, Missile and Portal apply xCord
            // and yCord in Update only while their physics has not started.
            if (target.GetComponent<Square>() != null)
            {
                target.GetComponent<Square>().xCord = mousePos.x - offset.x;
                target.GetComponent<Square>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<Circle>() != null)
            {
                target.GetComponent<Circle>().xCord = mousePos.x - offset.x;
                target.GetComponent<Circle>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<Missile>() != null)
            {
                target.GetComponent<Missile>().xCord = mousePos.x - offset.x;
                target.GetComponent<Missile>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<TNT>() != null)
            {
                target.GetComponent<TNT>().xCord = mousePos.x - offset.x;
                target.GetComponent<TNT>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<Joint>() != null)
            {
                target.GetComponent<Joint>().position = new Vector2(mousePos.x - offset.x, mousePos.y - offset.y);
            }

            if (target.GetComponent<Car>() != null)
            {
                target.GetComponent<Car>().xCord = mousePos.x - offset.x;
                target.GetComponent<Car>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<Portal>() != null)
            {
                target.GetComponent<Portal>().xCord = mousePos.x - offset.x;
                target.GetComponent<Portal>().yCord = mousePos.y - offset.y;
            }

            if (target.GetComponent<ChangeSpeed>() != null)
            {
                target.GetComponent<ChangeSpeed>().xCord = mousePos.x - offset.x;
                target.GetComponent<ChangeSpeed>().yCord = mousePos.y - offset.y;
            }

            // Zeroing the velocity each frame stops a dragged body from keeping momentum; the
            // target must have a Rigidbody2D.
            target.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            target.GetComponent<Rigidbody2D>().angularVelocity = 0;
        }
        else
        {
            // Release clears the pick so the next press starts fresh.
            jointOffsets = new Vector2[32];
            connectedJoints = new Collider2D[32];
            newOffset = true;
            target = null;
        }

        if (Input.GetMouseButton(1) && Input.GetKey(KeyCode.LeftShift) && !transform.GetComponent<Manager>().physics && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // deleted stays false after one object is destroyed until the condition above fails,
            // e.g. a button is released, so holding the buttons removes only one object.
            if (hit.transform != null && hit.transform.gameObject.tag == "Object" && deleted)
            {
                Destroy(hit.transform.gameObject);
                deleted = false;

            }
        }
        else
        {
            deleted = true;
        }


    }
}
