/*
 * Finds one font size at which every uGUI Text under a set of GameObjects fits its rect, writes
 * that size to all of them and returns it. Every overload turns its input into a GameObject array
 * and ends in the array overload. That overload repeats a pass up to ten times. Each pass rebuilds
 * layout groups and aspect ratio fitters, shows dropdown templates, asks GetBestFitSize for each
 * Text's largest fitting size, keeps the smallest, applies it to every Text and hides the
 * templates again. Font bounds come from the nearest BestFit component above a Text; null or empty
 * input returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

//extension class to call BestFit on any gameobject(s) in one line
public static class BestFitExtensions
{
    public static int BestFit(this Component obj, bool includeInactive = true, List<string> newStrings = null)
    {
        // A null component returns 0 instead of throwing; otherwise the call goes to the
        // GameObject overload.
        return obj?.gameObject.BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this List<Component> objects, bool includeInactive = true, List<string> newStrings = null)
    {
        return objects?.ToArray().BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this IEnumerable<Component> objects, bool includeInactive = true, List<string> newStrings = null)
    {
        return objects?.ToArray().BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this Component[] objects, bool includeInactive = true, List<string> newStrings = null)
    {
        // Null entries, including destroyed components under Unity's null check, are dropped
        // before gameObject is read.
        return objects?.Where(obj => obj != null).Select(obj => obj.gameObject).BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this GameObject go, bool includeInactive = true, List<string> newStrings = null)
    {
        // Wrapping one object in an array sends it through the same loop; a null object is
        // filtered out there and gives 0.
        return new[] { go }.BestFit(includeInactive, newStrings);
    }
    public static int BestFit(this List<GameObject> gameObjects, bool includeInactive = true, List<string> newStrings = null)
    {
        return gameObjects?.ToArray().BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this IEnumerable<GameObject> gameObjects, bool includeInactive = true, List<string> newStrings = null)
    {
        return gameObjects?.ToArray().BestFit(includeInactive, newStrings) ?? 0;
    }
    public static int BestFit(this GameObject[] gameObjects, bool includeInactive = true, List<string> newStrings = null)
    {
        //remove empty entries to prevent crashes
        gameObjects = gameObjects?.Where(go => go != null).Distinct().ToArray();
        // sharedSize is the smallest size found so far and is carried across passes, with 0 meaning
        // none yet; previousSize holds sharedSize's value from the start of the current pass.
        var previousSize = 0;
        var sharedSize = 0;
        var loopCounter = 0;
        //is there a need to search for hidden canvases and elements?
        if (!includeInactive)
        {
            // With includeInactive false, inactive objects are dropped here, and the child and
            // parent searches below also skip inactive components.
            gameObjects = gameObjects?.Where(go => go.activeInHierarchy).ToArray();
        }

        // This check comes after filtering, so input that is all null or all inactive returns 0
        // without touching any layout.
        if (gameObjects == null || gameObjects.Length == 0)
        {
            return 0;
        }

        // Example: pass 1 moves sharedSize from 0 to 24; pass 2 starts with previousSize 24 and leaves
        // sharedSize at 24, so the loop stops. If no Text ever gives a size, sharedSize stays 0 and all
        // ten passes run.
        while ((previousSize == 0 || previousSize != sharedSize) && loopCounter < 10)
        //if every label has been checked twice once and the fontsize has not been changed in the last itereation, immidietly end the loop
        //also end the loop after the 10th iteration to prevent infinite loops
        {
            // sharedSize is never reset, so across passes it can only shrink or stay the same.
            previousSize = sharedSize;
            //rebuild all layout groups bottom up
            var layoutGroups =
                gameObjects
                    .SelectMany(g => g.GetComponentsInParent<LayoutGroup>(includeInactive)
                        .Select(l => (RectTransform)l.transform)).ToList();

            // The objects' own rects sit between their ancestor layout groups and their descendant
            // layout groups; Distinct then keeps the first occurrence of each.
            layoutGroups = layoutGroups.Concat(gameObjects.Select(g => (RectTransform)g.transform).ToList()).ToList();

            layoutGroups = layoutGroups.Concat(
                gameObjects
                    .SelectMany(g => g.GetComponentsInChildren<LayoutGroup>(includeInactive)
                        .Select(l => (RectTransform)l.transform))).Distinct().ToList();

            // Reversing runs the descendant entries first, then the objects, then the collected
            // ancestors.
            layoutGroups.Reverse();
            foreach (var transform in layoutGroups)
            {
                // The layout is recalculated now instead of at the next canvas update, so the rect
                // sizes read later in this pass are current.
                LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
            }
            //rebuild all aspect ratio fitters bottom-up
            var aspects =
                gameObjects
                    .SelectMany(g => g.GetComponentsInParent<AspectRatioFitter>(includeInactive)).ToList();
            // The objects' own fitters are added between ancestors and descendants, and missing
            // ones are dropped. The list is then reversed in the same way as the layout list.
            aspects = aspects.Concat(gameObjects.Select(g => g.GetComponent<AspectRatioFitter>()).Where(a => a != null).ToList()).ToList();
            aspects = aspects.Concat(
                gameObjects.SelectMany(g => g.GetComponentsInChildren<AspectRatioFitter>(includeInactive))).Distinct().ToList();

            aspects.Reverse();
            foreach (var fitter in aspects)
            {
                // Only the modes that size from the element's own rect are applied by hand; None
                // and the parent-driven modes leave the rect unchanged.
                switch (fitter.aspectMode)
                {
                    // Example: width 200 with ratio 2 sets the height to 100.
                    case AspectRatioFitter.AspectMode.WidthControlsHeight:
                        ((RectTransform)fitter.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((RectTransform)fitter.transform).rect.width / fitter.aspectRatio);
                        break;
                    // Example: height 50 with ratio 2 sets the width to 100.
                    case AspectRatioFitter.AspectMode.HeightControlsWidth:
                        ((RectTransform)fitter.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((RectTransform)fitter.transform).rect.height * fitter.aspectRatio);
                        break;
                    case AspectRatioFitter.AspectMode.None:
                        break;
                    case AspectRatioFitter.AspectMode.FitInParent:
                        break;
                    case AspectRatioFitter.AspectMode.EnvelopeParent:
                        break;
                    default:
                        // An enum value outside the listed modes throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
            //activate all dropdown templates
            foreach (var gameObject in gameObjects)
            {
                var dropdowns = gameObject.GetComponentsInChildren<Dropdown>(includeInactive);
                foreach (var drop in dropdowns)
                {
                    // Templates are shown so their option labels are found and measured with real
                    // rects; each dropdown needs a template assigned.
                    drop.template.gameObject.SetActive(true);
                }

                //do acutal fitting
                var texts = gameObject.GetComponentsInChildren<Text>(includeInactive);
                foreach (var text in texts)
                {
                    // For a Text inside a Dropdown, every option string becomes a candidate, so
                    // the size fits whichever option is shown. Each Text gets its own copy of the
                    // list, so its options and its string reach neither later Texts nor the caller.
                    var strings = newStrings?.ToList();
                    var dropdown = text.GetComponentInParent<Dropdown>();
                    if (dropdown)
                    {
                        if (strings != null)
                        {
                            strings.AddRange(dropdown.options.Select(o => o.text).ToList());
                        }
                        else
                        {
                            strings = dropdown.options.Select(o => o.text).ToList();
                        }
                    }

                    // A size of 0 means nothing was measured, and such Texts leave the shared
                    // minimum unchanged.
                    var size = GetBestFitSize(text, strings);
                    if (size == 0)
                    {
                        continue;
                    }
                    // Keeps the smallest size over all Texts: sizes 30, 24 and 28 leave sharedSize at
                    // 24.
                    if (size < sharedSize || sharedSize == 0)
                    {
                        sharedSize = size;
                    }
                }
            }
            //deactivate all dropdowns and set labels to the correct size
            foreach (var gameObject in gameObjects)
            {
                var allTexts = gameObject.GetComponentsInChildren<Text>(includeInactive);
                foreach (var text in allTexts)
                {
                    // Every Text gets the shared size, including Texts that returned 0; when no
                    // Text gave a size, each keeps its own.
                    if (sharedSize != 0)
                    {
                        text.fontSize = sharedSize;
                    }
                    // ReSharper disable once CoVariantArrayConversion
                    var components = text.GetComponentsInParent<BestFit>(true);
                    // components[0] is the nearest BestFit. If its minimum is above the shared
                    // size, this Text uses the minimum instead and is cut to what fits.
                    if (components.Length > 0 && components[0].MinFontSize > text.fontSize)
                    {
                        text.fontSize = components[0].MinFontSize;
                        // The generator is rebuilt at the new size to count how many characters
                        // are still visible.
                        text.cachedTextGenerator.Populate(text.text, text.GetGenerationSettings(text.rectTransform.rect.size));
                        var characterCount = text.cachedTextGenerator.characterCountVisible;
                        if (characterCount < text.text.Length)
                        {
                            // Keeps two fewer than the visible count and adds "...", so 12 visible
                            // out of 20 leaves 10 characters plus the ellipsis; Max stops a
                            // negative length. The shortened string replaces the Text's content.
                            text.text = text.text.Substring(0, Mathf.Max(0, text.cachedTextGenerator.characterCountVisible - 2)) + "...";
                        }
                    }
                }

                var dropdowns = gameObject.GetComponentsInChildren<Dropdown>(includeInactive);
                foreach (var drop in dropdowns)
                {
                    // Templates are hidden again once all sizes are set.
                    drop.template.gameObject.SetActive(false);
                }
            }
            loopCounter++;
        }
        // Returns the shared size, which is 0 when no Text produced one.
        return sharedSize;
    }

    /// <summary>
    /// the actual search for the best font size
    /// </summary>
    private static int GetBestFitSize(Text text, List<string> newStrings)
    {
        // smallestSize is the smallest fitting size over all candidate strings, with 0 meaning none yet.
        var smallestSize = 0;

        // The displayed string and size are saved here and put back after the candidates have been
        // tried.
        var shownText = text.text;
        var shownFontSize = text.fontSize;

        //need to enter at least one string
        if (newStrings == null)
        {
            // A null list is replaced by a local list that holds only the current text.
            newStrings = new List<string> { shownText };
        }
        //if the new strings don't contain the currently displayed one, add it so it does
        if (!newStrings.Contains(shownText))
        {
            // A list passed in is appended to in place, so the caller's list gains the current
            // text; the Contains check stops it being added twice. BestFit passes each Text its
            // own copy.
            newStrings.Add(shownText);
        }

        // Without a BestFit ancestor, the bounds default to 1 and 300. Inactive ancestors count,
        // as the Texts themselves may be inactive.
        var best = text.GetComponentInParent<BestFit>(true);

        foreach (var candidate in newStrings)
        {
            text.text = candidate;
            // Unity's best fit is switched on only for this Populate. It searches between the
            // minimum and the maximum plus one, and fontSizeUsedForBestFit then holds the size it
            // picked.
            text.resizeTextForBestFit = true;
            text.resizeTextMinSize = best ? best.MinFontSize : 1;
            text.resizeTextMaxSize = (best ? best.MaxFontSize : 300) + 1;
            text.fontSize = text.resizeTextMaxSize;
            text.cachedTextGenerator.Invalidate();
            text.cachedTextGenerator.Populate(text.text, text.GetGenerationSettings(text.rectTransform.rect.size));
            text.resizeTextForBestFit = false;

            // A string that generates nothing (empty or only whitespace) has no extents to
            // measure, and gives no size.
            if (text.cachedTextGenerator.rectExtents.size.x == 0 || text.cachedTextGenerator.rectExtents.size.y == 0)
            {
                continue;
            }

            var resizedFontSize = text.cachedTextGenerator.fontSizeUsedForBestFit;

            // The size is scaled by the ratio of the rect to the generated text extents, using the
            // smaller of the two axes. A 200x50 rect with 100x50 extents gives min(2, 1) = 1.
            var rectWidth = text.rectTransform.rect.size.x;
            var rectHeight = text.rectTransform.rect.size.y;
            //do the same math for horzontal and vertical resizing and use the smaller one

            float scale = rectWidth / text.cachedTextGenerator.rectExtents.size.x;
            if (rectHeight / text.cachedTextGenerator.rectExtents.size.y < scale)
            {
                scale = rectHeight / text.cachedTextGenerator.rectExtents.size.y;
            }

            // Climbs to the outermost CanvasScaler and Canvas above the Text; their settings feed
            // the screen scale below.
            var scaler = text.GetComponentInParent<CanvasScaler>();
            while (scaler != null && scaler.transform.parent != null && scaler.transform.parent.GetComponentInParent<CanvasScaler>())
            {
                scaler = scaler.transform.parent.GetComponentInParent<CanvasScaler>();
            }
            var canvas = text.GetComponentInParent<Canvas>();
            while (canvas != null && canvas.transform.parent != null && canvas.transform.parent.GetComponentInParent<Canvas>())
            {
                canvas = canvas.transform.parent.GetComponentInParent<Canvas>();
            }

            //from https://docs.unity3d.com/Packages/com.unity.ugui@1.0/manual/script-CanvasScaler.html
            if (canvas && scaler)
            {
                // Log2 of each screen-to-reference ratio is blended by matchWidthOrHeight and
                // raised back to a power of two. A 1920x1080 screen with a 960x1080 reference and
                // match 0 gives logs 1 and 0, a blend of 1 and a factor of 2.
                var logWidth = Mathf.Log(Screen.width / scaler.referenceResolution.x, 2);
                var logHeight = Mathf.Log(Screen.height / scaler.referenceResolution.y, 2);
                var logWeightedAverage = Mathf.Lerp(logWidth, logHeight, scaler.matchWidthOrHeight);
                var scaleFactor = Mathf.Pow(2, logWeightedAverage);

                if (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera)
                {
                    // A camera canvas also multiplies the factor by orthographic size over half
                    // the screen height, so size 5 on a 1080-pixel screen multiplies it by 5/540.
                    scaleFactor *= canvas.worldCamera.orthographicSize / (Screen.height * 0.5f);
                }
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay
                    || (canvas.renderMode == RenderMode.ScreenSpaceCamera && !canvas.worldCamera)
                    || ((canvas.renderMode == RenderMode.ScreenSpaceCamera) && canvas.worldCamera && canvas.worldCamera.orthographic))
                {
                    // Overlay canvases, and camera canvases with no camera or an orthographic
                    // camera, divide the canvas x scale by the factor. When a camera is set, the
                    // result is also multiplied by the smaller side of its viewport rect.
                    scale *= canvas.transform.localScale.x / scaleFactor;
                    if (canvas.worldCamera)
                    {
                        scale *= Mathf.Min(canvas.worldCamera.rect.size.x, canvas.worldCamera.rect.size.y);
                    }
                }
            }

            // Rounds down, so 40 at scale 0.75 gives 30.
            resizedFontSize = Mathf.FloorToInt(resizedFontSize * scale);

            if (resizedFontSize < smallestSize || smallestSize == 0)
            {
                smallestSize = resizedFontSize;
            }
        }
        // Puts back the string and size that were displayed before the candidates were tried.
        text.text = shownText;
        text.fontSize = shownFontSize;

        // A scale above 1 can push the size past the maximum, so it is clamped to the BestFit
        // maximum or to 300.
        return Mathf.Min(smallestSize, best ? best.MaxFontSize : 300);
    }
}
