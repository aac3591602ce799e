/*
 * Holds the game behind a title screen until the first mouse click. Then it enables control,
 * starts the camera zoom and fades the menu, and a second later swaps in the phase gauges.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
    public List<Image> mmGuiItems;
    public List<Image> gaugeGuiItems;
    public Text phaseLabel;

    void Start() {
        // With the controller off, enemy spawning also halts, because it checks this flag.
        Player.instance.GetComponent<PlayerController>().enabled = false;
        phaseLabel.canvasRenderer.SetAlpha(0);
        gaugeGuiItems.ForEach(i => {
            i.canvasRenderer.SetAlpha(0);
        });
    }   

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Player.instance.GetComponent<PlayerController>().enabled = true;
            GameCamera.Instance.SetStartingPosition();
            mmGuiItems.ForEach(i => {
                i.CrossFadeAlpha(0, 0.4f, false);
            });
            // Invoked by name, so the string must match Cleanup.
            Invoke("Cleanup", 1);
        }
    }

    public void Cleanup() {
        foreach (Image i in mmGuiItems) {
            Destroy(i.gameObject);
        }

        gaugeGuiItems.ForEach(i => {
            i.CrossFadeAlpha(1, 0.4f, false);
        });

        phaseLabel.CrossFadeAlpha(1, 0.4f, false);

        // Removing this component ends click handling.
        Destroy(this);
    }
}
