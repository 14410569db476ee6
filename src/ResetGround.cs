/*
 * Pins the ground at (0, yValue, 1) each frame and destroys fixed joints whose connected body is
 * gone; Start sets the global contact offset to zero.
 */
using UnityEngine;

public class ResetGround : MonoBehaviour
{
    public float yValue;

    void Update()
    {
        foreach (FixedJoint2D fixedJoint2D in transform.GetComponents<FixedJoint2D>())
        {
            if (fixedJoint2D.connectedBody == null)
            {
                Destroy(fixedJoint2D);
            }
        }
        transform.position = new Vector3(0, yValue, 1);
    }

    private void Start()
    {
        Physics2D.defaultContactOffset = 0f;
    }
}
