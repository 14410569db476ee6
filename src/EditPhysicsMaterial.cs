using UnityEngine;

using TMPro;
/// <summary>
/// Clamps the friction and bounce fields to zero or more every frame.
/// </summary>
public class EditPhysicsMaterial : MonoBehaviour
{
    public TMP_InputField friction;
    public TMP_InputField bounce;
 
    void Update()
    {
        // Text that is not a number yet, for example while the field is being cleared, is left as
        // it is.
        if (float.TryParse(friction.text, out float typedFriction) && typedFriction < 0)
        {
            friction.text = "0";
        }
        if (float.TryParse(bounce.text, out float typedBounce) && typedBounce < 0)
        {
            bounce.text = "0";
        }


    }
}
