using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fields for detecting a double press; Update is empty, so nothing reads them.
/// </summary>
public class SceneReset : MonoBehaviour
{
    private bool pressedFirstTime;
    private float lastPressedTime;
    private readonly float delayBetweenPresses = 0.25f;

    // Update is called once per frame
    private void Update()
    {
    }
}
