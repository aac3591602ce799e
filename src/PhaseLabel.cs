using UnityEngine.UI;
using UnityEngine;

public class PhaseLabel : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// OnGUI can run several times a frame; it needs a main camera with GameCamera.
    /// </summary>
    public void OnGUI() {
        string phase = "Phase: " + Camera.main.GetComponent<GameCamera>().phase;
        GUI.Label(new Rect(10, 30, 100, 20), phase);
    }
}
