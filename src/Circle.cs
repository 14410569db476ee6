/*
 * A circle shape that is pinned to xCord, yCord and rotation until StartPhysics makes its
 * rigidbody dynamic. Every frame Update resizes the sprite, collider and mask, recomputes gravity,
 * mass and the material from its own values times the UI multipliers, and sets the trigger flag
 * and the layer.
 */
using UnityEngine;
using TMPro;

public class Circle : MonoBehaviour
{
    public float size = 1;
    public float gravity = 2;
    public float mass = 5;
    public float friction = 0.6f;
    public bool collision = true;
    public bool interactWithExplosives = true;

   public float xCord;
   public float yCord;
   public float rotation;
   public float bounciness;
   bool physicsStarted = false;
   PhysicsMaterial2D physicsMaterial;
   public SpriteMask sm;

   public void StartPhysics()
   {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        physicsStarted = true;
   }

   private void Update()
   {
      if(!physicsStarted)
      {
         transform.position = new Vector2(xCord, yCord);
         transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
      }
      transform.GetComponent<SpriteRenderer>().size = new Vector2(size, size);
      // size is the diameter: size 3 gives a radius of 1.5.
      transform.GetComponent<CircleCollider2D>().radius = size / 2;
      sm.transform.localScale = new Vector2(size, size);
      Rigidbody2D physics = transform.GetComponent<Rigidbody2D>();
      Settings settings = GameObject.Find("Main").transform.GetComponent<Settings>();
      // A field whose text does not parse as a number falls back to the Settings value.
      float gravityMultiplyer = float.TryParse((GameObject.Find("Gravity Multiplier")).transform.GetComponent<TMP_InputField>().text, out float typedGravity) ? typedGravity : settings.gravityMult;
      float frictionMultiplyer = float.TryParse((GameObject.Find("Friction")).transform.GetComponent<TMP_InputField>().text, out float typedFriction) ? typedFriction : settings.frictionMult;
      float bouncinessMultiplyer = float.TryParse((GameObject.Find("Bounciness")).transform.GetComponent<TMP_InputField>().text, out float typedBounciness) ? typedBounciness : settings.bouncinessMult;
      physics.gravityScale = gravity * gravityMultiplyer;
      physics.mass = mass;
      // With collision off the collider becomes a trigger, so other bodies pass through it.
      transform.GetComponent<Collider2D>().isTrigger = !collision;
      if(interactWithExplosives)
      {
        gameObject.layer =LayerMask.NameToLayer("InteractsWithExplosions");
      }
      else
      {
        gameObject.layer =LayerMask.NameToLayer("Physics");
      }
      if(physicsMaterial == null)
      {
        physicsMaterial = new PhysicsMaterial2D();
      }
      physicsMaterial.friction = friction * frictionMultiplyer;
      physicsMaterial.bounciness = bounciness * bouncinessMultiplyer;
      physics.sharedMaterial = physicsMaterial;
      // Clamping happens after the material is filled, so a negative value is applied for one
      // frame before it becomes 0.
      if(friction < 0)
      {
         friction = 0;
      }
      if(bounciness < 0)
      {
        bounciness = 0;
      }
   }

   void Start()
   {
     // This sets the global 2D contact offset for the whole scene, not just for this circle, and
     // every Circle sets it again when it starts.
     Physics2D.defaultContactOffset = 0;
     xCord = transform.position.x;
     yCord = transform.position.y;
   }
}
