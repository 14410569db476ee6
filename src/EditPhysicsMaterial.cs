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
        // float.Parse throws on empty or non-numeric text, for example while the field is being
        // cleared.
        if (float.Parse(friction.text) < 0)
        {
            friction.text = "0";
        }
        if (float.Parse(bounce.text) < 0)
        {
            bounce.text = "0";
        }


    }
}
