// Stand-in for Unity's text layout types: TextAnchor, HorizontalWrapMode, VerticalWrapMode,
// TextGenerationSettings and TextGenerator (the object behind Text.cachedTextGenerator). No font is
// read and nothing is drawn; a plain measure is used instead: every character is 0.55 x the font
// size wide and a line is 1.15 x the font size high (lineSpacing spaces the lines after the
// first). With Wrap, lines break at plain spaces (a no-break space does not break); a word wider
// than the line is split across lines. Best fit picks the largest size between resizeTextMinSize
// and resizeTextMaxSize at which the text, wrapped without splitting words, fits the extents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }

    public enum HorizontalWrapMode { Wrap = 0 }

    public enum VerticalWrapMode { Truncate = 0 }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        /// <summary>The size of the rect the text is laid out in.</summary>
        public Vector2 generationExtents;
        /// <summary>The rect's pivot; the rect spans -pivot x extents to (1 - pivot) x extents.</summary>
        public Vector2 pivot;
    }

    public sealed class TextGenerator
    {
        private const float CharacterWidth = 0.55f;
        private const float LineHeight = 1.15f;
        private const float Slack = 0.001f;

        private struct Line
        {
            public int Start, End;
            public float Width;
        }

        /// <summary>The font size the last Populate laid the text out at.</summary>
        public int fontSizeUsedForBestFit { get; private set; }

        /// <summary>The box around the visible lines, placed in the rect by the anchor.</summary>
        public Rect rectExtents { get; private set; }

        /// <summary>
        /// How far into the string the visible lines reach: the whole length when nothing is cut,
        /// otherwise the end of the last line that fits the height (VerticalWrapMode.Truncate).
        /// </summary>
        public int characterCountVisible { get; private set; }

        public void Invalidate()
        {
            fontSizeUsedForBestFit = 0;
            rectExtents = new Rect(0, 0, 0, 0);
            characterCountVisible = 0;
        }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            var extents = settings.generationExtents;
            int size = settings.fontSize;
            if (settings.resizeTextForBestFit)
            {
                // Fitting only gets harder as the size grows, so the largest fitting size is found
                // by halving the range.
                int low = settings.resizeTextMinSize, high = settings.resizeTextMaxSize;
                size = low;
                while (low <= high)
                {
                    int mid = low + (high - low) / 2;
                    if (Fits(str, mid, settings))
                    {
                        size = mid;
                        low = mid + 1;
                    }
                    else
                    {
                        high = mid - 1;
                    }
                }
            }
            fontSizeUsedForBestFit = size;

            var lines = Layout(str, size, MaxWidth(settings), true);
            float lineHeight = LineHeight * size;
            int visible = lines.Count;
            if (settings.verticalOverflow == VerticalWrapMode.Truncate)
            {
                visible = 0;
                while (visible < lines.Count && Height(visible + 1, lineHeight, settings.lineSpacing) <= extents.y + Slack)
                    visible++;
            }
            characterCountVisible = visible == lines.Count ? str.Length : visible == 0 ? 0 : lines[visible - 1].End;

            float width = lines.Take(visible).Select(l => l.Width).DefaultIfEmpty(0).Max();
            float height = Height(visible, lineHeight, settings.lineSpacing);
            var rectMin = -Vector2.Scale(settings.pivot, extents);
            int column = (int)settings.textAnchor % 3, row = (int)settings.textAnchor / 3;
            float x = rectMin.x + (extents.x - width) * column / 2f;
            float y = rectMin.y + (extents.y - height) * (2 - row) / 2f;
            rectExtents = new Rect(x, y, width, height);
            return true;
        }

        private static float MaxWidth(TextGenerationSettings settings) =>
            settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : float.PositiveInfinity;

        private static float Height(int lineCount, float lineHeight, float lineSpacing) =>
            lineCount == 0 ? 0 : lineHeight * (1 + (lineCount - 1) * lineSpacing);

        private static bool Fits(string str, int size, TextGenerationSettings settings)
        {
            var lines = Layout(str, size, MaxWidth(settings), false);
            float width = lines.Select(l => l.Width).DefaultIfEmpty(0).Max();
            return width <= settings.generationExtents.x + Slack &&
                   Height(lines.Count, LineHeight * size, settings.lineSpacing) <= settings.generationExtents.y + Slack;
        }

        /// <summary>
        /// Breaks the string into lines at each '\n' and, when maxWidth is finite, at the last
        /// plain space that keeps the line within maxWidth (the space itself is dropped). A word
        /// wider than the line is split when splitWords is set and otherwise left whole.
        /// </summary>
        private static List<Line> Layout(string str, int size, float maxWidth, bool splitWords)
        {
            var lines = new List<Line>();
            if (str.Length == 0) return lines;
            float charWidth = CharacterWidth * size;
            int paragraphStart = 0;
            while (paragraphStart <= str.Length)
            {
                int paragraphEnd = str.IndexOf('\n', paragraphStart);
                if (paragraphEnd < 0) paragraphEnd = str.Length;
                int start = paragraphStart;
                while (true)
                {
                    int end = paragraphEnd, next = -1, lastSpace = -1;
                    for (int j = start; j < paragraphEnd; j++)
                    {
                        if (str[j] == ' ')
                        {
                            lastSpace = j;
                            continue;
                        }
                        if ((j - start + 1) * charWidth <= maxWidth + Slack) continue;
                        if (lastSpace >= start)
                        {
                            end = lastSpace;
                            next = lastSpace + 1;
                            break;
                        }
                        if (splitWords && j > start)
                        {
                            end = j;
                            next = j;
                            break;
                        }
                    }
                    lines.Add(new Line { Start = start, End = end, Width = (end - start) * charWidth });
                    if (next < 0) break;
                    start = next;
                }
                paragraphStart = paragraphEnd + 1;
            }
            return lines;
        }
    }
}
