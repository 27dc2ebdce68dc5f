/*
 * Sits on each of the three balls (round, square, egg); BallProperties acts on whichever one is
 * CurrentBall. The ball's size follows GameState.Score, one size per point: at -6 it is StartSize
 * and at 3, nine grows later, it is too big for the cup. Mars gravity scales the rigidbody's own
 * gravity to 38%. Hits arrive through OnCollisionEnter2D: under Sticky Ball the ball freezes on the
 * first surface it touches after a shot, and under Invisiball each hit shows it for a moment.
 * StickyDelay and Visible have empty bodies and work only as timers tested with IsInvoking.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    /// <summary>
    /// Local scale at a score of -6; each point up adds GrowSize, so a score of 3 gives
    /// 0.5 + 9 × 0.125 = 1.625.
    /// </summary>
    private const float StartSize = 0.5f;
    private const float GrowSize = 0.125f;

    private Rigidbody2D _rigidbody;

    /// <summary>
    /// The rigidbody's gravity scale as set up, which counts as Earth gravity.
    /// </summary>
    private float _earthGravity;

    /// <summary>
    /// Where the latest shot was taken from, recorded by TriggerStickyDelay and restored by
    /// ResetPosition.
    /// </summary>
    private Vector3 _shotPosition;
    private Vector3 _shotRotation;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
        _earthGravity = _rigidbody.gravityScale;
    }

    /// <summary>
    /// HoleCreation hides the ball while a new hole is built and shows it once the hole is in
    /// place, after random modifiers are picked, so gravity is set each time it is shown.
    /// </summary>
    private void OnEnable()
    {
        _rigidbody.gravityScale = ModeSettings.GravityModifier == (int)Gravity.Mars ? _earthGravity * 0.38f : _earthGravity;
    }

    /// <summary>
    /// Sets the size from GameState.Score. Scores below -6 keep the smallest size. Inverted Ball
    /// Size reverses the change over the nine sizes in play: at -6 the ball is the size it would
    /// have at 2 and shrinks one size per point from there. No Grow keeps StartSize. The ball is
    /// raised or lowered by a quarter of the change, so its bottom stays where it was.
    /// </summary>
    public void NewSize()
    {
        int step = Mathf.Clamp(GameState.Score + 6, 0, 9);

        if (ModeSettings.BallModifiers[(int)BallModifier.No_Grow])
        {
            step = 0;
        }
        else if (ModeSettings.InverseSizing)
        {
            step = 8 - step;
        }

        float size = StartSize + step * GrowSize;

        transform.position += new Vector3(0f, (size - transform.localScale.y) * 0.25f, 0f);
        transform.localScale = new Vector3(size, size, 1f);
    }

    /// <summary>
    /// Stops the ball and puts its rigidbody to sleep, which BallProperties takes as the end of the
    /// stroke.
    /// </summary>
    public void StopBall()
    {
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0f;
        _rigidbody.Sleep();
    }

    /// <summary>
    /// Puts the ball back where the latest shot was taken from and stops it there. Under Sticky
    /// Ball it was stuck at that spot, so it is frozen there again.
    /// </summary>
    public void ResetPosition()
    {
        transform.position = _shotPosition;
        transform.eulerAngles = _shotRotation;
        StopBall();

        if (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball])
        {
            _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
        }
    }

    /// <summary>
    /// Called by BallProperties on every shot. Records where the shot is taken from, and for 0.1
    /// seconds keeps Stick from catching the surface the ball is leaving.
    /// </summary>
    public void TriggerStickyDelay()
    {
        _shotPosition = transform.position;
        _shotRotation = transform.eulerAngles;

        Invoke("StickyDelay", 0.1f);
    }

    /// <summary>
    /// Freezes the ball where it is and records the touched point and the ball's rotation in
    /// BallProperties.StickyPos and StickyRot. It does nothing during the delay after a shot or
    /// while the ball is already frozen, so only the first surface touched after a shot holds it;
    /// the next shot clears the freeze.
    /// </summary>
    public void Stick(Vector2 position)
    {
        if (IsInvoking("StickyDelay") || _rigidbody.constraints == RigidbodyConstraints2D.FreezeAll)
        {
            return;
        }

        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0f;
        _rigidbody.constraints = RigidbodyConstraints2D.FreezeAll;

        BallProperties.StickyPos = position;
        BallProperties.StickyRot = transform.eulerAngles;
    }

    /// <summary>
    /// Shows the ball for half a second; a hit while it is showing starts the half second again.
    /// </summary>
    public void TriggerVisibleHit()
    {
        CancelInvoke("Visible");
        Invoke("Visible", 0.5f);
    }

    /// <summary>
    /// True while the ball is shown after a hit; BallProperties keeps it transparent otherwise.
    /// </summary>
    public bool InvokingVisible()
    {
        return IsInvoking("Visible");
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (ModeSettings.BallModifiers[(int)BallModifier.Invisiball])
        {
            TriggerVisibleHit();
        }

        if (ModeSettings.BallModifiers[(int)BallModifier.Sticky_Ball])
        {
            Stick(collision.contacts[0].point);
        }
    }

    #region Invokes

    /// <summary>
    /// Stick is ignored while this is pending after a shot.
    /// </summary>
    private void StickyDelay()
    {

    }

    /// <summary>
    /// The ball is shown while this is pending.
    /// </summary>
    private void Visible()
    {

    }

    #endregion
}
