/*
 * Holds the scene-wide multipliers, camera view and particle flag that bodies read through the
 * "Main" object. Start loads the particle flag from a file, Update mirrors the input fields and
 * camera, and updateSettings writes saved values back into the fields, which Update parses on its
 * next run.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    public TMPro.TMP_InputField gravity;
    public TMPro.TMP_InputField frictionInput;
    public TMPro.TMP_InputField bouncinessInput;

    public float gravityMult;
    public float frictionMult;
    public float bouncinessMult;
    public float cameraLocationX;
    public float cameraLocationY;
    public float cameraLocationZ;
    public float cameraSize;
    public bool particles;

    private void Start()
    {
        string text = System.IO.File.ReadAllText(Application.persistentDataPath + "/settings/particles.txt");
        // Only the exact text "True" turns particles on; "true" or a trailing newline leaves them
        // off, and a missing file makes ReadAllText throw.
        particles = text == "True";
    }

    /// <summary>
    /// Mirrors the UI fields and the camera each frame so that a save captures their current
    /// values; a field that holds no number yet, such as an empty one, keeps its last value.
    /// </summary>
    private void Update()
    {
        gravityMult = float.TryParse(gravity.text, out float typedGravity) ? typedGravity : gravityMult;
        frictionMult = float.TryParse(frictionInput.text, out float typedFriction) ? typedFriction : frictionMult;
        bouncinessMult = float.TryParse(bouncinessInput.text, out float typedBounciness) ? typedBounciness : bouncinessMult;
        cameraLocationX = Camera.main.transform.position.x;
        cameraLocationY = Camera.main.transform.position.y;
        cameraLocationZ = Camera.main.transform.position.z;
        cameraSize = Camera.main.orthographicSize;
    }

    /// <summary>
    /// Multipliers go back through the input fields rather than the floats, so they take effect
    /// once Update parses them; the camera moves only when resetCamera is true.
    /// </summary>
    public void updateSettings(Object settings, bool resetCamera)
    {
        gravity.text = settings.gravityMult.ToString();
        frictionInput.text = settings.frictionMult.ToString();
        bouncinessInput.text = settings.bouncinessMult.ToString();

        if (resetCamera)
        {
            Camera.main.transform.position = new Vector3(settings.cameraLocationX, settings.cameraLocationY, settings.cameraLocationZ);
            Camera.main.orthographicSize = settings.cameraSize;
        }
    }
}
