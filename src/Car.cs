/*
 * A car made of a body and two wheel rigidbodies. Before StartPhysics it is pinned each frame to
 * xCord, yCord and rotation. StartPhysics makes the body and both wheels dynamic, and from then on
 * FixedUpdate drives the wheels with torque and caps their spin. Every frame Update rebuilds the
 * material, gravity and mass from the car's own values times the UI multipliers, mirrors the
 * sprite by the signs of speed and gravity, and picks the collision layer. It also destroys the
 * car once either wheel is gone.
 */
using UnityEngine;
using TMPro;

public class Car : MonoBehaviour
{
    public float size = 1;
    public float gravity = 2;
    public float mass = 5;
    public float friction = 0.6f;
    public bool interactWithExplosives = true;
    public string type = "orangeCar";
    int upDown = 1;
    int phase = 1;
    public Rigidbody2D wheel1;
    public Rigidbody2D wheel2;
    public HingeJoint2D hinge1;
    public HingeJoint2D hinge2;

   public float xCord;
   public float yCord;
   public float rotation;
   public float bounciness;
   public float speed;
   public Vector3 wheelPos1;
   public Vector3 wheelPos2;
   bool physicsStarted = false;
   PhysicsMaterial2D physicsMaterial;

   public void StartPhysics()
   {
        transform.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        wheel1.bodyType = RigidbodyType2D.Dynamic;
        wheel2.bodyType = RigidbodyType2D.Dynamic;
        physicsStarted = true;
        // These record each wheel's offset from the body at the moment physics starts.
        wheelPos1 = wheel1.transform.position - transform.position;
        wheelPos2 = wheel2.transform.position - transform.position;
   }

   private void FixedUpdate()
   {
      // The sign of gravity picks the drive direction, so an upside-down car still drives forward
      // on its surface. The cap is speed * 10 in degrees per second: with speed 30 any faster spin
      // is set back to -300.
      if(physicsStarted && gravity >= 0)
      {
        // With speed 30 the torque is -30 * 10 * 0.01745, about -5.24.
        wheel1.AddTorque(-speed * 10 * Mathf.Deg2Rad);
        wheel2.AddTorque(-speed * 10 * Mathf.Deg2Rad);
        if(Mathf.Abs(wheel1.angularVelocity) > Mathf.Abs(-speed * 10))
        {
            wheel1.angularVelocity = -speed * 10;
        }
        if(Mathf.Abs(wheel2.angularVelocity) > Mathf.Abs(-speed * 10))
        {
            wheel2.angularVelocity = -speed * 10;
        }
      }
      if(physicsStarted && gravity < 0)
      {
        wheel1.AddTorque(speed * 10 * Mathf.Deg2Rad);
        wheel2.AddTorque(speed * 10 * Mathf.Deg2Rad);
        if(Mathf.Abs(wheel1.angularVelocity) > Mathf.Abs(speed * 10))
        {
            wheel1.angularVelocity = speed * 10;
        }
        if(Mathf.Abs(wheel2.angularVelocity) > Mathf.Abs(speed * 10))
        {
            wheel2.angularVelocity = speed * 10;
        }
      }

   }
   
   private void Update()
   {
     // Losing either wheel removes the whole car, and the return skips the property updates that
     // would touch the missing wheel.
     if(wheel1 == null || wheel2 == null)
     {
         Destroy(this.gameObject);
         return;
     }
     if(!physicsStarted)
     {
      transform.position = new Vector2(xCord, yCord);
      transform.rotation = Quaternion.Euler(Vector3.forward * rotation);
     }
      Rigidbody2D physics = transform.GetComponent<Rigidbody2D>();
      // Multipliers are read from the UI fields every frame; a field that holds no number yet, such
      // as an empty one, gives the last number it held.
      Settings settings = GameObject.Find("Main").transform.GetComponent<Settings>();
      float gravityMultiplyer = float.TryParse((GameObject.Find("Gravity Multiplier")).transform.GetComponent<TMP_InputField>().text, out float typedGravity) ? typedGravity : settings.gravityMult;
      float frictionMultiplyer = float.TryParse((GameObject.Find("Friction")).transform.GetComponent<TMP_InputField>().text, out float typedFriction) ? typedFriction : settings.frictionMult;
      float bouncinessMultiplyer = float.TryParse((GameObject.Find("Bounciness")).transform.GetComponent<TMP_InputField>().text, out float typedBounciness) ? typedBounciness : settings.bouncinessMult;
      // The car's own material, made on its first frame, is refilled each frame so changes to the
      // sliders or fields apply immediately.
      if(physicsMaterial == null)
      {
        physicsMaterial = new PhysicsMaterial2D();
      }
      physicsMaterial.friction = friction * frictionMultiplyer;
      physicsMaterial.bounciness = bounciness * bouncinessMultiplyer;
      physics.gravityScale = gravity * gravityMultiplyer;
      // Mass is split in three across the body and both wheels, so the whole car weighs mass: 5
      // gives about 1.67 each.
      physics.mass = mass / 3;
      physics.sharedMaterial = physicsMaterial;
      
      
      wheel1.gravityScale = gravity * gravityMultiplyer;
      wheel1.mass = mass / 3;
      wheel1.sharedMaterial = physicsMaterial;
      wheel2.gravityScale = gravity * gravityMultiplyer;
      wheel2.mass = mass / 3;
      wheel2.sharedMaterial = physicsMaterial;
      
      // A negative speed mirrors the sprite horizontally: size 1 with speed -2 gives x scale -1.
      if(speed >= 0)
      {
        transform.localScale = new Vector2(size, transform.localScale.y);
      }
      else
      {
        transform.localScale = new Vector2(-size, transform.localScale.y);
      }

      // Negative gravity flips the car vertically to match the reversed drive set in FixedUpdate.
      if(gravity >= 0)
      {
        transform.localScale = new Vector2(transform.localScale.x, size);
        upDown = 1;
      }
      else
      {
        transform.localScale = new Vector2(transform.localScale.x, -size);
        upDown = -1;
      }
      
      if(interactWithExplosives)
      {
        gameObject.layer =LayerMask.NameToLayer("InteractsWithExplosions");
        wheel1.gameObject.layer =LayerMask.NameToLayer("InteractsWithExplosions");
        wheel2.gameObject.layer = LayerMask.NameToLayer("InteractsWithExplosions");
      }
      else
      {
        gameObject.layer =LayerMask.NameToLayer("Physics");
         wheel1.gameObject.layer =LayerMask.NameToLayer("Physics");
        wheel2.gameObject.layer = LayerMask.NameToLayer("Physics");
      }
      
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

   /// <summary>
   /// Seeding the coordinates from the placed position keeps the car from jumping to (0, 0) on its
   /// first Update.
   /// </summary>
   void Start()
   {
     xCord = transform.position.x;
     yCord = transform.position.y;
   }
}
