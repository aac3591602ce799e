// Stand-in for the Unity engine's UI (UnityEngine.UI Image and Text, and their CanvasRenderer): they keep
// their sprite, text, colour and alpha; CrossFadeAlpha reaches its alpha after its duration.
using UnityEngine.UI;

namespace UnityEngine
{
    public class CanvasRenderer
    {
        readonly Graphic graphic;
        internal CanvasRenderer(Graphic graphic) { this.graphic = graphic; }

        public void SetAlpha(float alpha)
        {
            graphic.fadeFrom = graphic.fadeTo = alpha;
            graphic.fadeTime = 0;
        }

        public float GetAlpha() { return graphic.alpha; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        internal float fadeFrom = 1, fadeTo = 1, fadeStart, fadeTime;

        public CanvasRenderer canvasRenderer { get { return new CanvasRenderer(this); } }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // The ignoreTimeScale argument is unused: the fade always follows Time.time, while
            // Unity runs it on unscaled time when the argument is true.
            fadeFrom = this.alpha;
            fadeTo = alpha;
            fadeStart = Time.time;
            fadeTime = duration;
        }

        internal float alpha { get { return fadeTime <= 0 ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, (Time.time - fadeStart) / fadeTime); } }

        internal bool visible { get { return !destroyed && enabled && gameObject.activeInHierarchy && alpha > 0 && color.a > 0; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
