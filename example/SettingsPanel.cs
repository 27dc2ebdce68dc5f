// The SettingsMenu, as both scenes hold it: the component sits on an always active "Settings"
// object under the canvas, and its child 0 "Panel" is what opens and closes (closed at first).
// Rows: resolution, full screen and Apply (then Keep / Revert with the countdown) on a Windows
// player; volume, music (click the title to skip), controller prompt type (while a controller is
// in use), profile (seats, in multiplayer), invert X and Y; then Back, which runs `back`.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.MenuKit;
using static Example.SceneKit;

namespace Example
{
    public static class SettingsPanel
    {
        public static SettingsMenu Build(GameObject canvas, UnityAction back)
        {
            var holder = Ui("Settings", canvas);
            var panel = Ui("Panel", holder);
            var menu = holder.AddComponent<SettingsMenu>();

            var background = Ui("Background", panel, .15f, .12f, .85f, .98f);
            background.AddComponent<Image>();
            var title = Heading("Title", panel, "Settings", .15f, .9f, .85f, .97f);

            // Screen settings: shown on a Windows player only (SettingsMenu.Start).
            var standalone = Ui("Screen", panel, .15f, .66f, .85f, .9f);
            var pre = Ui("Pre Change", standalone);
            Backdrop(pre, "Resolution", .05f, .68f, .45f, .98f);
            var resolution = ArrowToggle("Resolution", pre, "", () => menu.SetResolutionText(-1), () => menu.SetResolutionText(1), .5f, .68f, .95f, .98f);
            var fullScreen = CheckRow("Full Screen", pre, "Full Screen", false, _ => () => menu.SetFullScreenText(), .05f, .36f, .95f, .66f);
            Button("Apply", pre, "Apply", () => menu.ApplyResolution(), .3f, .02f, .7f, .32f);
            var post = Ui("Post Change", standalone);
            var timer = Label("Timer", post, "", 0, .5f, 1, 1);
            var keep = Button("Keep", post, "Keep", () => menu.KeepResolutionSettings(), .1f, .05f, .45f, .45f);
            Button("Revert", post, "Revert", () => menu.RevertResolutionSettings(), .55f, .05f, .9f, .45f);
            post.SetActive(false);

            var rows = new List<RectTransform>();
            GameObject Row(string name, float y)
            {
                var row = Ui(name, panel, .15f, y, .85f, y + .07f);
                rows.Add((RectTransform)row.transform);
                return row;
            }

            var volumeRow = Row("Volume Row", .57f);
            Backdrop(volumeRow, "Volume", .05f, 0, .4f, 1);
            var volume = ArrowToggle("Volume", volumeRow, null, () => menu.SoundToggle(-1), () => menu.SoundToggle(1), .45f, 0, .95f, 1, valueText: false);
            var bars = new List<GameObject>();
            for (int i = 0; i < 10; i++) bars.Add(Label("Bar " + (i + 1), volume.Row.transform.Find("Value").gameObject, "■", i / 10f, 0, (i + 1) / 10f, 1).gameObject);

            var musicRow = Row("Music Row", .49f);
            Backdrop(musicRow, "Music", .05f, 0, .4f, 1);
            var music = Button("Skip Track", musicRow, "", () => menu.SkipTrack(), .45f, 0, .95f, 1).GetComponentInChildren<Text>();

            var promptRow = Row("Prompt Row", .41f);
            Backdrop(promptRow, "Button Prompts", .05f, 0, .4f, 1);
            var prompt = ArrowToggle("Prompt Type", promptRow, "", () => menu.ChangePromptType(-1), () => menu.ChangePromptType(1), .45f, 0, .95f, 1);

            var profileRow = Row("Profile Row", .33f);
            Backdrop(profileRow, "Profile", .05f, 0, .4f, 1);
            var profile = ArrowToggle("Profile", profileRow, "", () => menu.ChangeProfile(-1), () => menu.ChangeProfile(1), .45f, 0, .95f, 1);

            var invertX = CheckRow("Invert X", panel, "Invert X", false, _ => () => menu.InvertX(), .2f, .25f, .8f, .32f);
            var invertY = CheckRow("Invert Y", panel, "Invert Y", false, _ => () => menu.InvertY(), .2f, .17f, .8f, .24f);
            rows.Add((RectTransform)invertX.transform.parent.parent.parent);
            rows.Add((RectTransform)invertY.transform.parent.parent.parent);
            // The title goes last: without the screen settings it moves down as the rows move up.
            rows.Add((RectTransform)title.transform);

            Button("Back", panel, "Back", back, .35f, .01f, .65f, .1f);

            menu.Set("_currentMusic", music)
                .Set("_controllerToggle", promptRow)
                .Set("_profileText", profile.Value)
                .Set("_profileButtons", new[] { profile.Left, profile.Right })
                .Set("_invertXText", invertX)
                .Set("_invertYText", invertY)
                .Set("_controllerText", prompt.Value)
                .Set("_standaloneSettings", standalone)
                .Set("_standalonePreChange", pre)
                .Set("_standalonePostChange", post)
                .Set("_revertButton", keep.gameObject)
                .Set("_resolutionText", resolution.Value)
                .Set("_fullScreenText", fullScreen)
                .Set("_timerText", timer)
                .Set("_soundOn", bars)
                .Set("_standardSettings", rows)
                .Set("_background", background.transform);

            LinkNavigation(panel);
            panel.SetActive(false);
            return menu;
        }
    }
}
