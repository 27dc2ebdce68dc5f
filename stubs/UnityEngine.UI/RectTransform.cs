// Stand-in for Unity's RectTransform: a Transform laid out from its anchors, offsets, size delta
// and pivot inside the parent RectTransform's rect. A RectTransform without a RectTransform parent
// (such as a root Canvas) takes the rect of the screen, Screen.width x Screen.height divided by the
// canvas scale factor (a world-space canvas keeps its own size delta). Rects are computed when read.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        /// <summary>How far in front of its camera a camera canvas stands (Unity's default plane distance).</summary>
        private const float PlaneDistance = 100;

        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _anchoredPosition = Vector2.zero;
        private Vector2 _sizeDelta = new Vector2(100, 100);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
        public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
        public Vector2 anchoredPosition { get => _anchoredPosition; set => _anchoredPosition = value; }
        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
        public Vector2 pivot { get => _pivot; set => _pivot = value; }

        /// <summary>The lower left corner relative to the lower left anchor.</summary>
        public Vector2 offsetMin
        {
            get => _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                var offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        /// <summary>The upper right corner relative to the upper right anchor.</summary>
        public Vector2 offsetMax
        {
            get => _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                var offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        /// <summary>The rect in this transform's own space: the pivot is the origin.</summary>
        public Rect rect
        {
            get
            {
                var size = Size();
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            var delta = _sizeDelta;
            delta[i] = size - ParentSize()[i] * (_anchorMax[i] - _anchorMin[i]);
            _sizeDelta = delta;
        }

        /// <summary>
        /// x and y follow the layout: the anchor reference point (the anchors blended by the pivot)
        /// plus anchoredPosition; setting it moves anchoredPosition. z is kept as set.
        /// </summary>
        public override Vector3 localPosition
        {
            get
            {
                var z = base.localPosition.z;
                var canvas = RootCanvas();
                if (canvas != null)
                {
                    var cam = canvas.worldCamera;
                    if (canvas.renderMode == RenderMode.ScreenSpaceCamera && cam != null)
                        return cam.transform.position + cam.transform.forward * PlaneDistance;
                    var pixels = ScreenPixels(canvas);
                    return new Vector3(_pivot.x * pixels.x, _pivot.y * pixels.y, z);
                }
                var xy = AnchorReference() + _anchoredPosition;
                return new Vector3(xy.x, xy.y, z);
            }
            set
            {
                base.localPosition = new Vector3(0, 0, value.z);
                if (RootCanvas() == null) _anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            }
        }

        internal override void CopyFrom(Transform old)
        {
            base.CopyFrom(old);
            var p = old.localPosition;
            _anchoredPosition = new Vector2(p.x, p.y);
        }

        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            var anchor = _anchorMin + Vector2.Scale(_anchorMax - _anchorMin, _pivot);
            return r.min + Vector2.Scale(r.size, anchor);
        }

        private Vector2 ParentSize() => parent is RectTransform p ? p.rect.size : Vector2.zero;

        private Vector2 Size()
        {
            if (parent is RectTransform p) return Vector2.Scale(p.rect.size, _anchorMax - _anchorMin) + _sizeDelta;
            var canvas = GetComponent<Canvas>();
            if (canvas != null && canvas.renderMode == RenderMode.WorldSpace) return _sizeDelta;
            float factor = canvas != null ? canvas.scaleFactor : 1;
            if (factor <= 0) factor = 1;
            var pixels = ScreenPixels(canvas);
            if (canvas != null) ApplyCanvasScale(canvas, factor, pixels);
            return pixels / factor;
        }

        /// <summary>A root canvas drawn on the screen, or null.</summary>
        private Canvas RootCanvas()
        {
            if (parent is RectTransform) return null;
            var canvas = GetComponent<Canvas>();
            return canvas != null && canvas.renderMode != RenderMode.WorldSpace ? canvas : null;
        }

        /// <summary>The screen, or the camera's viewport for a camera canvas, in pixels.</summary>
        private static Vector2 ScreenPixels(Canvas canvas)
        {
            var screen = new Vector2(Screen.width, Screen.height);
            var cam = canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera ? canvas.worldCamera : null;
            return cam != null ? Vector2.Scale(screen, cam.rect.size) : screen;
        }

        /// <summary>
        /// As Unity's canvas does, a screen canvas is scaled so one canvas unit covers its share of
        /// the screen: the scale factor for an overlay canvas, world units per canvas unit for a
        /// canvas in front of an orthographic camera.
        /// </summary>
        private void ApplyCanvasScale(Canvas canvas, float factor, Vector2 pixels)
        {
            var cam = canvas.worldCamera;
            float scale = factor;
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera && cam != null && cam.orthographic && pixels.y > 0)
                scale = 2 * cam.orthographicSize * factor / pixels.y;
            localScale = new Vector3(scale, scale, scale);
        }
    }
}
