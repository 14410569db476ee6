/*
 * Keeps a pair of Portal components in step with a set of flat fields. Start pushes the fields
 * into both portals, so values placed on the controller before its first frame set their position,
 * size, rotation and gravity. After that, until portal1's physics starts, Update copies the
 * portals' live state back into the fields and draws a line between them. It destroys itself once
 * either portal is gone.
 */
using UnityEngine;

public class PortalController : MonoBehaviour
{
    public string type = "portal";

    public float xCord1;
    public float yCord1;
    public float width1;
    public float height1;
    public float rotation1;
    public float gravity1;
    public float xCord2;
    public float yCord2;
    public float width2;
    public float height2;
    public float rotation2;
    public float gravity2;
    public Portal portal1;
    public Portal portal2;

    // Update is called once per frame
    void Update()
    {
        // Unity's null check is also true for destroyed objects, so deleting either portal removes
        // the controller.
        if (portal1 == null || portal2 == null)
        {
            Destroy(gameObject);
            return;
        }

        if (!portal1.physicsStarted)
        {
            xCord1 = portal1.gameObject.transform.position.x;
            yCord1 = portal1.gameObject.transform.position.y;
            width1 = portal1.gameObject.transform.GetComponent<SpriteRenderer>().size.x;
            height1 = portal1.gameObject.transform.GetComponent<SpriteRenderer>().size.y;
            rotation1 = portal1.gameObject.transform.eulerAngles.z;
            gravity1 = portal1.gravityChange;
            xCord2 = portal2.gameObject.transform.position.x;
            yCord2 = portal2.gameObject.transform.position.y;
            width2 = portal2.gameObject.transform.GetComponent<SpriteRenderer>().size.x;
            height2 = portal2.gameObject.transform.GetComponent<SpriteRenderer>().size.y;
            rotation2 = portal2.gameObject.transform.eulerAngles.z;
            gravity2 = portal2.gravityChange;



            LineRenderer lr = gameObject.GetComponent<LineRenderer>();
            lr.SetPosition(0, portal1.gameObject.transform.position);
            lr.SetPosition(1, portal2.gameObject.transform.position);
        }
        else
        {
            // Only portal1's flag is checked; once it is set, the linking line is hidden and the
            // fields stop updating.
            gameObject.GetComponent<LineRenderer>().enabled = false;
        }
    }

    void Start()
    {
        portal1.xCord = xCord1;
        portal1.yCord = yCord1;
        portal2.xCord = xCord2;
        portal2.yCord = yCord2;
        portal1.rotation = rotation1;
        portal2.rotation = rotation2;
        portal1.width = width1;
        portal1.height = height1;
        portal2.width = width2;
        portal2.height = height2;
        portal1.gravityChange = gravity1;
        portal2.gravityChange = gravity2;
    }
}
