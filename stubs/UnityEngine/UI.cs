// Stand-in for Unity UI (UnityEngine.UI) and its event system: the components keep what the
// scripts set (text, sprite, colour, fill, interactable, toggles, scroll content); nothing is drawn,
// and no UI ever lies under a tap on the play area.
using System.Collections.Generic;
using DG.Tweening;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        internal float canvasAlpha = 1;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            float start = canvasAlpha;
            DOTween.Start(this, duration, null, t => canvasAlpha = start + (alpha - start) * t);
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }

    public class ContentSizeFitter : MonoBehaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem _current;

        public static EventSystem current
        {
            get { return _current ?? (_current = new EventSystem()); }
        }

        // The play area holds no UI: a tap there hits nothing.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}
