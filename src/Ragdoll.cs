using UnityEngine;

public class Ragdoll : MonoBehaviour
{
    public float targetRotation;
    public Rigidbody2D rb;
    public float force;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Uses fixedDeltaTime inside Update, so the catch-up rate depends on frame rate.
        rb.MoveRotation(Mathf.LerpAngle(rb.rotation, targetRotation, force * Time.fixedDeltaTime));
    }
}
