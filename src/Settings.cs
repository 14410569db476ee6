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
        // Throws if the file is missing. Any content other than exactly "True" turns particles
        // off.
        string text = new System.IO.StreamReader(Application.persistentDataPath + "/settings/particles.txt").ReadToEnd();
        particles = text == "True";
    }

    /// <summary>
    /// Mirrors the UI fields and the camera each frame so that a save captures their current
    /// values.
    /// </summary>
    private void Update()
    {
        gravityMult = float.Parse(gravity.text);
        frictionMult = float.Parse(frictionInput.text);
        bouncinessMult = float.Parse(bouncinessInput.text);
        cameraLocationX = Camera.main.transform.position.x;
        cameraLocationY = Camera.main.transform.position.y;
        cameraLocationZ = Camera.main.transform.position.z;
        cameraSize = Camera.main.orthographicSize;
    }

    /// <summary>
    /// resetCamera false keeps the current view and applies only the multipliers.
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
