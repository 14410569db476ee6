using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Box object. Its editable values are applied to the Rigidbody2D every frame.
/// </summary>
public class Square : MonoBehaviour
{
    public float width = 1f;
    public float height = 1f;
    public float gravity = 1f;
    public float mass = 5f;
    public float friction = 0.6f;
    public bool collision = true;
    public bool interactWithExplosives = true;

    public float xCord;
    public float yCord;
    public float rotation;
    public float bounciness;
    private bool physicsStarted;

    public void StartPhysics()
    {
        Rigidbody2D _rigidbody2D = transform.GetComponent<Rigidbody2D>();
        // Sleep and WakeUp together clear any resting state before the body turns dynamic.
        _rigidbody2D.Sleep();
        _rigidbody2D.WakeUp();
        _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        physicsStarted = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!physicsStarted)
        {
            transform.position = new Vector2(xCord, yCord);
            transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
        }
        
        // Sprite size follows width and height even during the simulation.
        transform.GetComponent<SpriteRenderer>().size = new Vector2(width, height);

        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();

        // These names must match the UI objects, and float.Parse throws on empty or non-numeric
        // text.
        float gravityMult = float.Parse(GameObject.Find("Gravity Multiplier").transform.GetComponent<TMPro.TMP_InputField>().text);
        float frictionMult = float.Parse(GameObject.Find("Friction").transform.GetComponent<TMPro.TMP_InputField>().text);
        float bouncinessMult = float.Parse(GameObject.Find("Bounciness").transform.GetComponent<TMPro.TMP_InputField>().text);

        rb.gravityScale = gravity * gravityMult;
        rb.mass = mass;
        transform.GetComponent<Collider2D>().isTrigger = !collision;

        if (interactWithExplosives)
        {
            gameObject.layer = LayerMask.NameToLayer("InteractsWithExplosions");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Physics");
        }

        // A new material per frame keeps this square's values separate from every other body.
        PhysicsMaterial2D mat = new PhysicsMaterial2D();
        mat.friction = friction * frictionMult;
        mat.bounciness = bounciness * bouncinessMult;

        rb.sharedMaterial = mat;

        // Clamping happens after the material is set, so a negative value applies for one frame.
        if (friction < 0)
        {
            friction = 0;
        }

        if (bounciness < 0)
        {
            bounciness = 0;
        }

    }

    private void Start()
    {
        Physics2D.defaultContactOffset = 0f;
        xCord = transform.position.x;
        yCord = transform.position.y;
    }
}
