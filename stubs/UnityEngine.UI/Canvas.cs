// Stand-in for Unity's Canvas, RenderMode and CanvasGroup (the canvas module). Nothing is drawn: a
// Canvas gives its root RectTransform the screen's rect (see RectTransform) and its scale factor
// comes from a CanvasScaler on it when that scales with the screen size; a CanvasGroup's
// interactable flag is honoured by the Selectables below it.
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        private float _scaleFactor = 1;

        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }

        /// <summary>
        /// Canvas units per screen pixel. A root canvas drawn on the screen with an enabled
        /// CanvasScaler in ScaleWithScreenSize mode takes the scaler's factor for the current screen;
        /// otherwise the value set here (1 by default).
        /// </summary>
        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<CanvasScaler>();
                if (scaler != null && scaler.enabled && scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize &&
                    renderMode != RenderMode.WorldSpace && !(transform.parent is RectTransform))
                    return scaler.ScreenScaleFactor();
                return _scaleFactor;
            }
            set => _scaleFactor = value;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
    }
}
