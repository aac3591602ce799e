using UnityEngine;

public class HealthLabel : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnGUI()
    {

        // Shows the player singleton's current and maximum health in the top-left corner.
        string health = "Health: " + Player.instance.CurrentHealth() + " / " + Player.instance.MaxHealth;

        GUI.Label(new Rect(10, 10, 100, 20), health);
    }
}
