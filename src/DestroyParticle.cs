using UnityEngine;

/// <summary>
/// Removes a particle effect's object once all its particles have died.
/// </summary>
public class DestroyParticle : MonoBehaviour
{
    ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        ps = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // Objects without a ParticleSystem are never destroyed by this script.
        if(ps != null)
        {
            if(!(ps.IsAlive()))
            {
                Destroy(this.gameObject);
            }
        }
    }
}
