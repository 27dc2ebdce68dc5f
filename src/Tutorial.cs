/*
 * Shows the on-screen control hint while the current player is about to shoot and still has the
 * tutorial on, and picks a mouse, touch, controller or AirConsole animation to match the input in
 * use. Each physics step, FixedUpdate decides whether the hint is visible and which input type
 * applies. ShowControls mirrors the hint for inverted axes and keeps its animation time tied to
 * the ball animation. ResetAnimation stops all clips once the hint is hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    private GameObject _tutObj;

    [SerializeField] private Animation _ball;
    [SerializeField] private Animation _mouse;
    [SerializeField] private Animation _touch;
    [SerializeField] private Animation _controller;
    [SerializeField] private Animation _airConsole;

    private void Awake()
    {
        // The hint content is the first child. It is toggled while this object stays active, so
        // FixedUpdate keeps running.
        _tutObj = transform.GetChild(0).gameObject;
    }

    private void FixedUpdate()
    {
        // && binds tighter than ||, so expo mode on hole 1 shows the hint even with a menu open or
        // the ball not ready. In multiplayer, a player slot without a profile sees the hint only
        // on hole 1.
        _tutObj.SetActive(BallProperties.ReadyForHit && !GameUI.ActiveMenu &&
                          (ModeSettings.Multiplayer && (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.Tutorial ?? GameState.HoleNumber == 1) ||
                          (!ModeSettings.Multiplayer && ProfileSystem.SinglePlayerProfile.Tutorial)) ||
                          SocialSystemToggle.ExpoMode && GameState.HoleNumber == 1);

        if (_tutObj.activeSelf)
        {
            // This input choice must match the state name picked at the end of ShowControls,
            // because the clip is looked up by that name.
            if (GameSettings.Controller)
                ShowControls(SocialSystemToggle.AirConsole ? _airConsole : _controller);
            else if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
                ShowControls(_touch);
            else
                ShowControls(_mouse);
        }
        else
        {
            ResetAnimation();
        }
    }

    private void ShowControls(Animation animObj)
    {
        var dir = Vector3.one;

        if (ModeSettings.Multiplayer)
        {
            // A player with a profile uses its own invert flags. An empty slot falls back to
            // MultiplayerModeSettings for that player index.
            if (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying] != null)
            {
                if (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].InvertX) dir *= new Vector2(-1f, 1f);
                if (ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying].InvertY) dir *= new Vector2(1f, -1f);
            }
            else
            {
                if ((ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.InvertX ?? MultiplayerModeSettings.InvertX[GameState.MultiPlaying]))
                    dir *= new Vector2(-1f, 1f);
                if ((ProfileSystem.MultiPlayerProfiles[GameState.MultiPlaying]?.InvertY ?? MultiplayerModeSettings.InvertY[GameState.MultiPlaying]))
                    dir *= new Vector2(1f, -1f);
            }
        }
        else
        {
            if (ProfileSystem.SinglePlayerProfile.InvertX) dir *= new Vector2(-1f, 1f);
            if (ProfileSystem.SinglePlayerProfile.InvertY) dir *= new Vector2(1f, -1f);
        }
        
        // Mouse and touch hints flip their root and every Graphic beneath it, inactive ones
        // included. Controller hints flip only their first child.
        if (animObj == _mouse || animObj == _touch)
        {
            animObj.transform.localScale = dir;
            animObj.GetComponentsInChildren<Graphic>(true).ToList().ForEach(g => g.transform.localScale = dir);
        }
        else
        {
            animObj.transform.GetChild(0).localScale = dir;
        }

        // Switching only when the wanted hint is not yet shown keeps the clip from restarting
        // every step. The other hints are stopped and hidden first.
        if (!animObj.gameObject.activeSelf)
        {
            _mouse.Stop();
            _touch.Stop();
            _controller.Stop();
            _airConsole.Stop();
            _mouse.gameObject.SetActive(false);
            _touch.gameObject.SetActive(false);
            _controller.gameObject.SetActive(false);
            _airConsole.gameObject.SetActive(false);
            animObj.gameObject.SetActive(true);
            animObj.Play();
        }

        var animState = string.Empty;

        if (GameSettings.Controller)
            animState = SocialSystemToggle.AirConsole ? "AirConsole" : "Controller";
        else if (Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
            animState = "Touch";
        else
            animState = "Mouse";

        // Copies the ball clip's playback time so the hint moves in step with the ball. animObj
        // must have a state with this name.
        animObj[animState].time = _ball["Ball"].time;
    }

    private void ResetAnimation()
    {
        // Called each step while the hint is hidden, but it only acts while the ball clip is still
        // playing.
        if (_ball.isPlaying)
        {
            _ball.Stop();
            _mouse.Stop();
            _touch.Stop();
            _controller.Stop();
            _airConsole.Stop();
        }
    }
}
