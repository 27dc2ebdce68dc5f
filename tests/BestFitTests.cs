// BestFitExtensions, which every menu and the HUD use to give their Texts one size, run in
// this process on plain UI objects: the bounds of a BestFit above an inactive Text, a Text with
// nothing to measure, and the caller's list of strings left as it was.
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    [Collection("in-process")]
    public class BestFitTests
    {
        [Fact]
        public void TextsFitWithinTheirBestFitBoundsByTheirOwnStrings()
        {
            var root = SceneKit.Ui("Fit", null);
            root.AddComponent<BestFit>().MaxFontSize = 40;
            var word = SceneKit.Label("Word", root, "Hi", 0, .5f, 1, 1);
            var empty = SceneKit.Label("Empty", root, "", 0, 0, 1, .5f);

            // Inactive, the panel's maximum still holds.
            root.SetActive(false);
            Assert.Equal(40, word.BestFit());
            Assert.Equal(40, word.fontSize);

            // A Text with no string gives no size and keeps its own.
            Assert.Equal(0, empty.BestFit());
            Assert.Equal(30, empty.fontSize);

            var names = new List<string> { "Hello" };
            new Component[] { word, empty }.BestFit(true, names);
            Assert.Equal(new[] { "Hello" }, names);
        }
    }
}
