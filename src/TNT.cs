/*
 * Runs a placeable TNT block: until StartPhysics is called, Update holds it at xCord/yCord and the
 * set rotation and shows a circle of its blast radius, and after that it falls freely and hides
 * the circle. Update reapplies size, mass, gravity, friction and bounciness every frame, scaled by
 * multipliers from three input fields or the Settings component. On touching a qualifying collider
 * it optionally spawns particles, pushes nearby bodies outward and optionally destroys itself.
 */
using TMPro;
using UnityEngine;

public class TNT : MonoBehaviour
{
    public float xCord;
    public float yCord;
    public float rotation;
    public float bounciness;

    public float force = 10;
    public float size = 1;
    public float gravity = 2;
    public float mass = 5;
    public float radius = 7f;
    public float friction = .6f;
    public bool explodeOnGround = true;

    public GameObject radiusLine;
    public GameObject radiusMask;

    bool physicsStarted;
    PhysicsMaterial2D physicsMaterial;

    public bool destoryOnExplosion;

    public GameObject exhaust;
    public GameObject smoke;

    /// <summary>
    /// Explodes only on colliders in the InteractsWithExplosions layer. Since &amp;&amp; binds
    /// tighter than ||, an "Object" tag always qualifies, while "Ground" needs explodeOnGround.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("InteractsWithExplosions"))
        {
            if (other.gameObject.tag == "Object" || explodeOnGround && (other.gameObject.tag == "Ground"))
            {
                if (GameObject.Find("Main").transform.GetComponent<Settings>().particles)
                {
                    // Both particle prefabs are scaled by the radius, so a radius of 7 gives a
                    // scale of (7, 7, 7).
                    GameObject explosion = Instantiate(exhaust, transform.position, Quaternion.identity);
                    GameObject explosion2 = Instantiate(smoke, transform.position, Quaternion.identity);
                    explosion.transform.localScale = new Vector3(radius, radius, radius);
                    explosion2.transform.localScale = new Vector3(radius, radius, radius);
                }
                
                // Every collider within radius on the two layers is pushed with force * 1000 along
                // its unit direction from the TNT, so the push does not fade with distance. With
                // force 10 that is 10000. The TNT's own collider gives a zero direction and gets
                // no push.
                Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, radius, LayerMask.GetMask("Physics", "InteractsWithExplosions"));
                foreach (var item in hit)
                {
                    // Squares, circles, missiles and cars are pushed only when their
                    // interactWithExplosives flag is set. Other TNT and Joint objects are always
                    // pushed.
                    if (item.transform.GetComponent<Square>() != null && item.transform.GetComponent<Square>().interactWithExplosives)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                    if (item.transform.GetComponent<Circle>() != null && item.transform.GetComponent<Circle>().interactWithExplosives)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                    if (item.transform.GetComponent<Missile>() != null && item.transform.GetComponent<Missile>().interactWithExplosives)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                    if (item.transform.GetComponent<Car>() != null && item.transform.GetComponent<Car>().interactWithExplosives)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                    if (item.transform.GetComponent<TNT>() != null)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                    if (item.transform.GetComponent<Joint>() != null)
                    {
                        Vector2 direction = (item.transform.position - this.transform.position).normalized;
                        item.transform.GetComponent<Rigidbody2D>().AddForce(direction * force * 1000);
                    }
                }
                // Without this flag, the TNT stays and can explode again on each later qualifying
                // collision.
                if (destoryOnExplosion)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Ends the placement phase: the body becomes dynamic, and Update stops pinning the position
    /// and hides the radius visuals.
    /// </summary>
    public void StartPhysics()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        physicsStarted = true;
    }

    private void Update()
    {
        if (physicsStarted == false)
        {
            // Pins the block to the stored coordinates each frame while placing, so gravity or
            // collisions cannot move it.
            transform.position = new Vector2(xCord, yCord);
            transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
            radiusMask.SetActive(true);
            radiusLine.SetActive(true);

            // Detaching before scaling sets the scale in world units, and reattaching keeps that
            // world scale. The circle's diameter therefore stays radius * 2 (14 for radius 7)
            // whatever the block's own size.
            radiusMask.transform.parent = null;
            radiusMask.transform.localScale = new Vector2(radius * 2, radius * 2);
            radiusMask.transform.parent = gameObject.transform;

            radiusLine.transform.parent = null;
            // The outline is 0.1 wider than the mask (14.1 for radius 7), so it shows as a rim
            // around it.
            radiusLine.transform.localScale = new Vector2(radius * 2 + .1f, radius * 2 + .1f);
            radiusLine.transform.parent = gameObject.transform;
        } else
        {
            radiusMask.SetActive(false);
            radiusLine.SetActive(false);
        }
        transform.localScale = new Vector2(size, size);
        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();
        // The three settings fields are parsed every frame. One that holds no number yet, such as an
        // empty field, gives the last number it held.
        Settings settings = GameObject.Find("Main").transform.GetComponent<Settings>();
        float gravityMultiplier = float.TryParse(GameObject.Find("Gravity Multiplier").transform.GetComponent<TMP_InputField>().text, out float typedGravity) ? typedGravity : settings.gravityMult;
        float frictionMultiplier = float.TryParse(GameObject.Find("Friction").transform.GetComponent<TMP_InputField>().text, out float typedFriction) ? typedFriction : settings.frictionMult;
        float bounceMultiplier = float.TryParse(GameObject.Find("Bounciness").transform.GetComponent<TMP_InputField>().text, out float typedBounciness) ? typedBounciness : settings.bouncinessMult;
        // For example, gravity 2 with a multiplier of 1.5 gives a gravityScale of 3.
        rb.gravityScale = gravity * gravityMultiplier;
        rb.mass = mass;
        // The material, made on the first frame, is refilled every frame, so the current settings
        // always apply without needing a change check.
        if (physicsMaterial == null)
        {
            physicsMaterial = new PhysicsMaterial2D();
        }


        physicsMaterial.friction = friction * frictionMultiplier;
        physicsMaterial.bounciness = bounciness * bounceMultiplier;
        rb.sharedMaterial = physicsMaterial;

        // These clamps run after the material is filled, so a negative value is used for one frame
        // and the clamped value from the next frame on.
        if (friction < 0)
        {
            friction = 0;
        }
        if (bounciness < 0)
        {
            bounciness = 0;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // Seeds the pinned coordinates from the position in the scene, so the first placement
        // frame does not move the block to the origin.
        xCord = transform.position.x;
        yCord = transform.position.y;
    }
}
