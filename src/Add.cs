/*
 * Lets the player place objects with the left mouse button. A click on a collider tagged "UI"
 * picks the prefab whose entry in items matches its name. In that same frame the second block
 * spawns the pick at the cursor. While the button is held the third block makes the new object
 * follow the cursor through its coordinate fields. On release the fourth block hands the object to
 * Edit, or destroys it first if the pointer is over an EventSystem UI element. itemCreated ties
 * the last three steps together, so only one object is made per press.
 */
using UnityEngine;

public class Add : MonoBehaviour
{
   /// <summary>
   /// items and objects are parallel arrays, so a palette collider named items[i] selects
   /// objects[i]; for example, clicking one named "Portal" picks objects[9]. The name must match
   /// exactly, and if two entries matched, the later one would win.
   /// </summary>
   public string[]items = new string[11] {"Square", "Circle", "Fixed", "Hinge", "Missile", "TNT", "Car1", "Car2", "Car3", "Portal", "Speed Changer"};
   public GameObject[] objects = new GameObject[11];
   public GameObject item;
   Vector2 mousePos;
   public GameObject newItem;
   public GameObject selectedItem;
   public bool itemCreated = false;

    public void changeItem(GameObject newItem) 
    {
        item = newItem;
    }
   // Update is called once per frame
   void Update()
   {
       if(Input.GetMouseButtonDown(0))
       {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		    RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Only colliders tagged "UI" act as palette entries; a click anywhere else leaves
            // selectedItem as it was.
            if(hit.transform != null && hit.transform.tag == "UI")
            {
                int i = 0;
                foreach(var item in items)
                {
                    if(item.Equals(hit.transform.name))
                    {
                        selectedItem = objects[i];
                    }
                    i++;
                }
            }
       }
       // This runs in the same frame as the pick above, so clicking a palette entry spawns the
       // item at once under the cursor; itemCreated blocks another spawn until the button is
       // released.
       if(Input.GetMouseButtonDown(0) && !itemCreated)
       {
           if(selectedItem != null)
           {
                  mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                  // Prefabs whose names contain "Joint" or "Portal" are built from two parts, so
                  // they are spawned at the origin and their parts are placed by coordinates
                  // instead.
                  if(!(selectedItem.transform.name.Contains("Joint")) && !(selectedItem.transform.name.Contains("Portal")))
                  {
                        newItem =  Instantiate(selectedItem, new Vector2(mousePos.x, mousePos.y), Quaternion.identity);
                  }
                  // The coordinates are written onto the prefab itself before Instantiate, so the
                  // copy starts with its parts 1 unit above and below the cursor: a click at (3,
                  // 2) gives (3, 3) and (3, 1).
                  if(selectedItem.transform.name.Contains("Fixed Joint"))
                  {
                        selectedItem.GetComponent<FixedJointController>().jointCords1 = new Vector2(mousePos.x,mousePos.y + 1);
                        selectedItem.GetComponent<FixedJointController>().jointCords2 = new Vector2(mousePos.x,mousePos.y - 1);
                        newItem =  Instantiate(selectedItem, new Vector2(0, 0), Quaternion.identity);
                  }
                  // Hinge joints use the same FixedJointController layout as fixed joints.
                  if(selectedItem.transform.name.Contains("Hinge Joint"))
                  {
                        selectedItem.GetComponent<FixedJointController>().jointCords1 = new Vector2(mousePos.x,mousePos.y + 1);
                        selectedItem.GetComponent<FixedJointController>().jointCords2 = new Vector2(mousePos.x,mousePos.y - 1);
                        newItem =  Instantiate(selectedItem, new Vector2(0, 0), Quaternion.identity);
                  }
                  // A click at (3, 2) gives the copy portals at (4, 2) and (2, 2).
                  if(selectedItem.transform.name.Contains("Portal"))
                  {
                      selectedItem.GetComponent<PortalController>().xCord1 = mousePos.x + 1;
                      selectedItem.GetComponent<PortalController>().yCord1 = mousePos.y;
                      selectedItem.GetComponent<PortalController>().xCord2 = mousePos.x - 1;
                      selectedItem.GetComponent<PortalController>().yCord2 = mousePos.y;
                      newItem =  Instantiate(selectedItem, new Vector2(0, 0), Quaternion.identity);
                  }
                  itemCreated = true;
           }
       }
       // The components' own Update methods move their transforms to xCord/yCord, so setting those
       // fields each frame makes the object trail the cursor.
       if(Input.GetMouseButton(0) && itemCreated)
       {
                 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                 // The checks are independent, so an object carrying several of these components
                 // has every one of them updated.
                 if(newItem.GetComponent<Square>() != null)
                 {
                    newItem.GetComponent<Square>().xCord = mousePos.x;
                    newItem.GetComponent<Square>().yCord = mousePos.y;
                 }
                 if(newItem.GetComponent<Circle>() != null)
                 {
                    newItem.GetComponent<Circle>().xCord = mousePos.x;
                    newItem.GetComponent<Circle>().yCord = mousePos.y;
                 }
                 if(newItem.GetComponent<Missile>() != null)
                 {
                    newItem.GetComponent<Missile>().xCord = mousePos.x;
                    newItem.GetComponent<Missile>().yCord = mousePos.y;
                 }
                 if(newItem.GetComponent<TNT>() != null)
                 {
                    newItem.GetComponent<TNT>().xCord = mousePos.x;
                    newItem.GetComponent<TNT>().yCord = mousePos.y;
                 }
                 if(newItem.GetComponent<Car>() != null)
                 {
                    newItem.GetComponent<Car>().xCord = mousePos.x;
                    newItem.GetComponent<Car>().yCord = mousePos.y;
                 }
                 if(newItem.GetComponent<ChangeSpeed>() != null)
                 {
                    newItem.GetComponent<ChangeSpeed>().xCord = mousePos.x;
                    newItem.GetComponent<ChangeSpeed>().yCord = mousePos.y;
                 }
                 if(newItem.transform.name.Contains("Fixed Joint"))
                 {
                     newItem.GetComponent<FixedJointController>().fx1.gameObject.GetComponent<Joint>().position = new Vector2(mousePos.x,mousePos.y + 1);
                     newItem.GetComponent<FixedJointController>().fx2.gameObject.GetComponent<Joint>().position = new Vector2(mousePos.x,mousePos.y - 1);
                 }
                 if(newItem.transform.name.Contains("Hinge Joint"))
                 {
                     newItem.GetComponent<FixedJointController>().fx1.gameObject.GetComponent<Joint>().position = new Vector2(mousePos.x,mousePos.y + 1);
                     newItem.GetComponent<FixedJointController>().fx2.gameObject.GetComponent<Joint>().position = new Vector2(mousePos.x,mousePos.y - 1);
                 }
                 // During the drag portal1 sits 1 unit left of the cursor and portal2 1 unit
                 // right.
                 if(newItem.transform.name.Contains("Portal"))
                 {
                    newItem.GetComponent<PortalController>().portal1.gameObject.GetComponent<Portal>().xCord = mousePos.x - 1;
                    newItem.GetComponent<PortalController>().portal1.gameObject.GetComponent<Portal>().yCord = mousePos.y;
                    newItem.GetComponent<PortalController>().portal2.gameObject.GetComponent<Portal>().xCord = mousePos.x + 1;
                    newItem.GetComponent<PortalController>().portal2.gameObject.GetComponent<Portal>().yCord = mousePos.y;
                 }
       }
       if(Input.GetMouseButtonUp(0) && itemCreated)
       {
            // This is true only over EventSystem UI elements such as canvas widgets, so dropping
            // an item back onto the interface removes it.
            if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                        Destroy(newItem);
            }
                // Destroy only takes effect at the end of the frame, so newItem still exists when
                // it is passed to SelectObject.
                gameObject.GetComponent<Edit>().SelectObject(newItem);
                // Clearing both fields means the next press must hit a palette entry again before
                // anything spawns.
                selectedItem = null;
                itemCreated = false;
       }
   }
}
