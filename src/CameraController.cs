using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CameraController : MonoBehaviour
{
    public Rigidbody2D rb;
    public Vector2 move;
    public float speed;
    public float zoomSpeed;
    // Update is called once per frame
    void Update()
    {
       // Scrolling only works while the size is strictly between 2 and 100; at or past a limit, the
       // next frame pulls it back just inside.
       if(Camera.main.orthographicSize > 2 && Camera.main.orthographicSize < 100)
       {
           Camera.main.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * zoomSpeed * Time.unscaledDeltaTime;
       }
       else if(Camera.main.orthographicSize <= 2)
       {
           Camera.main.orthographicSize = 2.1f;
       }
       else if(Camera.main.orthographicSize >= 100)
       {
           Camera.main.orthographicSize = 99.9f;
       }
       move.x = Input.GetAxisRaw("Horizontal");
       move.y = Input.GetAxisRaw("Vertical");
       // Unscaled time keeps panning and zooming working while the simulation is paused through
       // timeScale.
       transform.position = new Vector3(transform.position.x + move.x * speed * Time.unscaledDeltaTime, transform.position.y + move.y * speed * Time.unscaledDeltaTime, -10);
       // The rb body, not the camera, is tested; when it falls below y = -5 the camera snaps to
       // its x and holds at -5.
       if(rb.position.y < -5)
       {
        transform.position = new Vector3(rb.position.x, -5, -10);
       }
    }

    void FixedUpdate()
    {
    }
}
