// Stand-in for Unity's Camera: the view settings the scripts read and write (orthographic size,
// viewport rect, background colour, aspect). Nothing is rendered; the aspect follows the screen
// size and the viewport rect unless a script sets it.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float _aspect;
        private bool _aspectSet;

        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; }

        /// <summary>Viewport in screen fractions, (0, 0, 1, 1) by default.</summary>
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public Color backgroundColor { get; set; } = new Color(49 / 255f, 77 / 255f, 121 / 255f, 5 / 255f);

        /// <summary>Width over height of the camera's pixel rectangle, unless set.</summary>
        public float aspect
        {
            get
            {
                if (_aspectSet) return _aspect;
                float h = Screen.height * rect.height;
                return h > 0 ? Screen.width * rect.width / h : 1;
            }
            set
            {
                _aspect = value;
                _aspectSet = true;
            }
        }
    }
}
