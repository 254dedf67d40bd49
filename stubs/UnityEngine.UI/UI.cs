// Stand-in for UnityEngine.UI: Graphic bases, Image, Button and the CanvasRenderer, as data holders.
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Coroutine _fade;

        public Color color = Color.white;

        // A UI object's transform is a RectTransform; a plain one is swapped for it on first use.
        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); }
        }

        // Fades the canvas renderer's alpha to alpha over duration seconds (at once when inactive or duration is 0).
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            StopCoroutine(_fade);
            if (duration <= 0f || !isActiveAndEnabled) canvasRenderer.SetAlpha(alpha);
            else _fade = StartCoroutine(Fade(alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float target, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer cr = canvasRenderer;
            float start = cr.Alpha, elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetAlpha(Mathf.Lerp(start, target, elapsed / duration));
            }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        float _fillAmount = 1f;

        public Sprite sprite { get; set; }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

        // The placeholder sprites carry no pixel size, so the rectangle keeps its size.
        public void SetNativeSize() { }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    // A tap (the host's) invokes onClick.
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}

namespace UnityEngine
{
    // Holds the alpha a Graphic is drawn with.
    public class CanvasRenderer : Component
    {
        internal float Alpha = 1f;

        public void SetAlpha(float alpha) { Alpha = alpha; }
    }
}
