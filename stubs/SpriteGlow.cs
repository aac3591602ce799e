// Stand-in for the SpriteGlow outline effect (outside code, a renderer effect): a MonoBehaviour with the
// fields that Enemy sets. It draws nothing; whether it is enabled is what tells an absorbable enemy.
using UnityEngine;

public class SpriteGlow : MonoBehaviour
{
    public Color GlowColor = Color.white;
    public float GlowBrightness = 1;
    public int OutlineWidth = 1;
}
