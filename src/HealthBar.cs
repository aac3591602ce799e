/*
 * Draws a floating health bar with the player's name under it, above the Player on this object,
 * using immediate-mode GUI on each OnGUI pass and only while health is below full. Two 1x1
 * textures built in Start are stretched to paint the border and the fill.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class HealthBar : MonoBehaviour
{
    Player player;
    Texture2D fillTexture;
    Texture2D borderTexture;

    public Font font;
    float width = 80;
    float height = 10;
    float padding = 2;

    // Use this for initialization
    void Start()
    {
        player = GetComponent<Player>();

        fillTexture = new Texture2D(1, 1);
        fillTexture.SetPixel(0, 0, Color.green);
        fillTexture.Apply();

        borderTexture = new Texture2D(1, 1);
        borderTexture.SetPixel(0, 0, Color.white);
        borderTexture.Apply();

        font = new Font("Arial");
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (player.HealthPerc >= 1)
            return;


        Vector3 screenPos = Camera.main.WorldToScreenPoint(player.transform.position);
        // Screen points measure Y up from the bottom and GUI rects measure Y down from the top, so
        // Y is flipped.
        screenPos.y = Screen.height - screenPos.y;
        screenPos = screenPos + new Vector3((width / -2), (height / -2) - 40, 0);

        GUI.BeginGroup(new Rect(screenPos.x, screenPos.y, width, height));

        GUI.skin.box.normal.background = borderTexture;
        GUI.Box(new Rect(0, 0, width, height), GUIContent.none);

        GUI.skin.box.normal.background = fillTexture;
        // The fill width scales with HealthPerc inside the padding, e.g. 0.5 gives 0.5*80-4 = 36
        // pixels.
        GUI.Box(new Rect(padding, padding, player.HealthPerc * width - (padding * 2), height - padding * 2), GUIContent.none);
        GUI.EndGroup();

        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.skin.label.fontSize = 16;
        GUI.skin.label.fontStyle = FontStyle.Bold;
        // Changes to GUI.skin above affect the shared skin, so later GUI drawing in the same frame
        // inherits them.
        GUI.Label(new Rect(screenPos.x - 200, screenPos.y + height, width + 400, height * 3), player.userName);
    }
}
