// Stand-in for Unity UI's graphic and layout components: Graphic, MaskableGraphic, Text, Image,
// CanvasScaler, GraphicRaycaster, AspectRatioFitter, LayoutGroup and LayoutRebuilder. Nothing is
// drawn or ray cast; Text lays itself out with the plain measure of TextGenerator, CanvasScaler
// gives its canvas the scale factor for the current screen, AspectRatioFitter sizes its rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        private TextGenerator _generator;
        private Text _generatorOwner;

        /// <summary>Null is stored as an empty string, as in Unity.</summary>
        public virtual string text { get => _text; set => _text = value ?? ""; }

        public int fontSize { get; set; } = 14;
        public float lineSpacing { get; set; } = 1;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;

        /// <summary>This Text's own generator (a clone gets a new one rather than sharing it).</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (_generator == null || !ReferenceEquals(_generatorOwner, this))
                {
                    _generator = new TextGenerator();
                    _generatorOwner = this;
                }
                return _generator;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
                fontSize = fontSize,
                lineSpacing = lineSpacing,
                textAnchor = alignment,
                resizeTextForBestFit = resizeTextForBestFit,
                resizeTextMinSize = resizeTextMinSize,
                resizeTextMaxSize = resizeTextMaxSize,
                horizontalOverflow = horizontalOverflow,
                verticalOverflow = verticalOverflow
            };
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }

        /// <summary>
        /// The factor for the current screen: the base-2 logs of the width and height ratios to the
        /// reference resolution blended by matchWidthOrHeight, raised back to a power of two.
        /// </summary>
        internal float ScreenScaleFactor()
        {
            double logWidth = System.Math.Log2(Screen.width / referenceResolution.x);
            double logHeight = System.Math.Log2(Screen.height / referenceResolution.y);
            double blended = logWidth + (logHeight - logWidth) * matchWidthOrHeight;
            return (float)System.Math.Pow(2, blended);
        }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        public AspectMode aspectMode { get; set; } = AspectMode.None;
        public float aspectRatio { get; set; } = 1;

        protected override void OnEnable() => UpdateRect();

        private void Update() => UpdateRect();

        /// <summary>Sizes the rect to the aspect ratio, as the fitter does whenever layout changes.</summary>
        private void UpdateRect()
        {
            var rt = transform as RectTransform;
            if (rt == null || aspectRatio <= 0) return;
            switch (aspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / aspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * aspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    if (!(rt.parent is RectTransform parent)) return;
                    var size = parent.rect.size;
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    var delta = Vector2.zero;
                    // Fit keeps the whole rect inside the parent, envelope covers the parent.
                    if ((size.y * aspectRatio < size.x) ^ (aspectMode == AspectMode.FitInParent))
                        delta.y = size.x / aspectRatio - size.y;
                    else
                        delta.x = size.y * aspectRatio - size.x;
                    rt.sizeDelta = delta;
                    break;
            }
        }
    }

    public abstract class LayoutGroup : UIBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>Rects are computed whenever they are read, so there is nothing left to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
