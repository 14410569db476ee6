/*
 * Drives a rectangular body. Until StartPhysics makes it Dynamic, Update pins it to xCord, yCord
 * and rotation, which Start seeds from its placed position and Move rewrites while dragging. Every
 * frame Update also sizes the sprite from width and height and rebuilds gravity scale, mass,
 * trigger state, layer and a per-body material from its fields times the multipliers typed in the
 * UI.
 */
using UnityEngine;
using Object = UnityEngine.Object;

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
    private PhysicsMaterial2D mat;

    public void StartPhysics()
    {
        // Puts the body through a sleep and wake cycle, then switches it to Dynamic so forces and
        // gravity act on it.
        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();
        rb.Sleep();
        rb.WakeUp();
        rb.bodyType = RigidbodyType2D.Dynamic;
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
        
        // Sprite size follows width and height even after physics starts.
        transform.GetComponent<SpriteRenderer>().size = new Vector2(width, height);

        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();

        // These names must match the UI objects; a field that holds no number yet, such as an empty
        // one, gives the last number it held.
        Settings settings = GameObject.Find("Main").transform.GetComponent<Settings>();
        float gravityMult = float.TryParse(GameObject.Find("Gravity Multiplier").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedGravity) ? typedGravity : settings.gravityMult;
        float frictionMult = float.TryParse(GameObject.Find("Friction").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedFriction) ? typedFriction : settings.frictionMult;
        float bouncinessMult = float.TryParse(GameObject.Find("Bounciness").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedBounciness) ? typedBounciness : settings.bouncinessMult;

        // E.g. gravity 1 with a typed multiplier of 0 gives a gravity scale of 0, so the square
        // does not fall.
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

        // A material of its own, made on the first frame, keeps this square's values separate from
        // every other body.
        if (mat == null)
        {
            mat = new PhysicsMaterial2D();
        }
        mat.friction = friction * frictionMult;
        mat.bounciness = bounciness * bouncinessMult;

        rb.sharedMaterial = mat;

        // Clamping comes after the material is set, so a negative value is used for one frame
        // before it becomes zero.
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
        // Sets the contact offset for all 2D physics to zero, as ResetGround also does.
        Physics2D.defaultContactOffset = 0f;
        xCord = transform.position.x;
        yCord = transform.position.y;
    }
}
