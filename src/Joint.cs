/*
 * Marks one end of a joint. Until StartPhysics is called, it is pinned each frame to position at z
 * −2; after that, physics moves it.
 */
using UnityEngine;

public class Joint : MonoBehaviour
{
    private FixedJointController fjc;

    public Vector2 position;

    private bool physicsStarted;

    public float motorSpeed;

    public void StartPhysics()
    {
        physicsStarted = true;
    }

    void Update()
    {
        if (!physicsStarted)
        {
            fjc = transform.parent.transform.GetComponent<FixedJointController>();
            transform.position = new Vector3(position.x, position.y, -2);
        }
    }

    void Start()
    {
    }

}
