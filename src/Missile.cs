/*
 * Drives a rocket body that, once StartPhysics has run, pushes along its own up axis with thrust1
 * and thrust2 in alternating spells of delay seconds. Until then, Update pins it to xCord, yCord
 * and rotation. Start seeds those from the placed position, and Move rewrites them while dragging.
 * Every frame Update also rebuilds gravity scale, mass, trigger state, layer and a per-body
 * material from the fields times the multipliers typed in the UI. FixedUpdate stores the thrust it
 * applied in currentThrust, which Update and the exhaust and smoke particles read.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class Missile : MonoBehaviour
{
    /// <summary>
    /// Force per physics step in phase 1, applied along transform.up; a negative value pushes the
    /// other way.
    /// </summary>
    public float thrust1 = 100f;
    /// <summary>
    /// Phase 2 thrust; left at 0, the missile coasts between phase-1 spells and the exhaust and
    /// smoke switch off.
    /// </summary>
    public float thrust2;
    /// <summary>
    /// Seconds each phase lasts; with 10 and a fixed step of 0.02 s, a phase runs about 500 steps.
    /// </summary>
    public float delay = 10f;
    public float size = 1f;

    public float gravity = 2f;
    public float mass = 5f;
    public float friction = 0.6f;
    public bool collision = true;
    public bool interactWithExplosives = true;

    /// <summary>
    /// Placement position, written by Move while dragging and applied in Update only until physics
    /// starts.
    /// </summary>
    public float xCord;
    public float yCord;
    public float rotation;
    public float bounciness;
    private bool physicsStarted;
    private PhysicsMaterial2D mat;

    private int phase = 1;
    private float currentThrust;

    public GameObject exhaust;
    public GameObject smoke;

    private float time;

    /// <summary>
    /// Switches the body to Dynamic so forces and gravity act on it, starts phase-1 timing from
    /// delay, and ends the pinning in Update.
    /// </summary>
    public void StartPhysics()
    {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        physicsStarted = true;
        time = delay;
    }

    private void FixedUpdate()
    {
        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();
        if (physicsStarted)
        {
            // Time counts down while the current phase's thrust is applied; the step that finds it
            // below zero applies no force, only swaps phase and refills time.
            if (time >= 0)
            {
                if (phase == 1)
                {
                    rb.AddForce(transform.up * thrust1);
                    currentThrust = thrust1;
                }
                else
                {
                    rb.AddForce(transform.up * thrust2);
                    currentThrust = thrust2;
                }
                time -= Time.fixedDeltaTime;
            }
            else
            {
                if (phase == 1)
                {
                    phase = 2;
                    
                }
                else
                {
                    phase = 1;
                }
                time = delay;
            }
        }

        // Particle start speed follows thrust, e.g. 100 / 30 gives about 3.3; Abs keeps it
        // positive for a negative thrust.
        if (currentThrust != 0)
        {
            exhaust.SetActive(true);
            smoke.SetActive(true);
            exhaust.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(currentThrust / 30);
            smoke.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(currentThrust / 30);
        }
        else
        {
            exhaust.SetActive(false);
            smoke.SetActive(false);
            exhaust.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(currentThrust / 30);
            smoke.GetComponent<ParticleSystem>().startSpeed = Mathf.Abs(currentThrust / 30);
        }
    }

    private void Update()
    {
        Settings settings = GameObject.Find("Main").transform.GetComponent<Settings>();
        // Runs every frame, so the flames show only with the particle setting on and, as FixedUpdate
        // chose, a thrust other than zero.
        if (settings.particles && currentThrust != 0)
        {
            smoke.SetActive(true);
            exhaust.SetActive(true);
        }
        else
        {
            smoke.SetActive(false);
            exhaust.SetActive(false);
        }
        // Before physics, currentThrust is set to thrust1 so the flames and the flip preview the
        // first phase.
        if (!physicsStarted)
        {
            transform.position = new Vector2(xCord, yCord);
            transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
            currentThrust = thrust1;
        }

        // A negative thrust mirrors the sprite vertically; the push itself still comes from
        // transform.up times the signed value.
        if (currentThrust >= 0)
        {
            transform.localScale = new Vector2(size, size);
        }
        else
        {
            transform.localScale = new Vector2(size, -size);
        }

        Rigidbody2D rb = transform.GetComponent<Rigidbody2D>();

        // A field that holds no number yet, such as an empty one, gives the last number it held.
        float gravityMult = float.TryParse(GameObject.Find("Gravity Multiplier").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedGravity) ? typedGravity : settings.gravityMult;
        float frictionMult = float.TryParse(GameObject.Find("Friction").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedFriction) ? typedFriction : settings.frictionMult;
        float bouncinessMult = float.TryParse(GameObject.Find("Bounciness").transform.GetComponent<TMPro.TMP_InputField>().text, out float typedBounciness) ? typedBounciness : settings.bouncinessMult;

        // E.g. gravity 2 with a typed multiplier of 1.5 gives a gravity scale of 3.
        rb.gravityScale = gravity * gravityMult;
        rb.mass = mass;
        // A material of its own, made on the first frame, keeps this body's friction and bounciness
        // separate from other objects.
        if (mat == null)
        {
            mat = new PhysicsMaterial2D();
        }
        mat.friction = friction * frictionMult;
        mat.bounciness = bounciness * bouncinessMult;

        rb.sharedMaterial = mat;
        // With collision off, the collider becomes a trigger and other bodies pass through it.
        transform.GetComponent<Collider2D>().isTrigger = !collision;

        // The layer is picked by name; NameToLayer returns -1 for a name the project does not
        // define.
        if (interactWithExplosives)
        {
            gameObject.layer = LayerMask.NameToLayer("InteractsWithExplosions");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Physics");
        }

        // The clamp runs after the material was set, so a negative value reaches the material for
        // this frame and is zero from the next.
        if (friction < 0)
        {
            friction = 0;
        }

        if (bounciness < 0)
        {
            bounciness = 0;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Seeds the placement from where the object was spawned, so the pinning in Update does not
        // jump it to (0, 0).
        xCord = transform.position.x;
        yCord = transform.position.y;
    }
}
