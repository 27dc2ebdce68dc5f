// The course pieces HoleCreation lays out, the three balls and the wired HoleCreation itself, as
// both scenes hold them (the play scene's course and the menu's decorative hole). Prefabs are
// template objects kept under an inactive "Prefabs" object, so Instantiate clones them active.
//
// Every piece is a unit sprite (1 x 1 at scale 1, centred) that HoleCreation scales and places:
// the sprite spans local -0.5..0.5 and its colliders are laid out in those local units. The
// physics stand-in treats every collider as the axis-aligned box around it, so a slope or a curve
// is a run of boxes ("steps") under its outline. Ground pieces are on layer 12, which HoleCreation
// tints and BallProperties takes as ground.
using System.Collections.Generic;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    public static class Pieces
    {
        public const int BallLayer = 8;
        public const int WallLayer = 9;
        public const int HoleLayer = 11;
        public const int GroundLayer = 12;
        public const int PortalWallLayer = 13;

        /// <summary>Ball sizes: the collider is 0.5 local units high, a quarter of the scale on each side of
        /// the centre, as HoleCreation and BallProperties place it (scale 0.5 to 1.5 in play).</summary>
        public const float BallSize = 0.5f;

        /// <summary>Mass of each ball: a full shot (force 400 for one 0.02 s step) leaves at 8 / 0.6 = 13.3
        /// units a second, about 18 units at 45 degrees before it bounces, so it crosses most of the
        /// 21.5-unit course.</summary>
        public const float BallMass = 0.6f;

        /// <summary>Cup width in world units: the ball fits up to scale 1.5 (0.75 wide), the last size
        /// before the loss, and no longer at the loss size 1.625 (0.8125).</summary>
        public const float CupWidth = 0.78f;

        /// <summary>Cup depth as a share of the hole piece's height (1 to about 5 units).</summary>
        public const float CupDepth = 0.4f;

        /// <summary>Unity's project layer names the scripts look up.</summary>
        public static void NameLayers()
        {
            var names = new List<string>(LayerMask.Names);
            while (names.Count < 32) names.Add("");
            names[BallLayer] = "Ball";
            names[WallLayer] = "Wall";
            names[HoleLayer] = "Hole";
            names[GroundLayer] = "Ground";
            names[PortalWallLayer] = "PortalWall";
            LayerMask.Names = names.ToArray();
        }

        /// <summary>Adds the ground strip, the three balls, the piece prefabs and a wired HoleCreation under
        /// parent; the HUD texts in uiText change colour with each hole.</summary>
        public static HoleCreation AddHoleCreation(Transform parent, List<TextColorAdjust> uiText)
        {
            NameLayers();
            var ground = Piece("Ground", parent);
            ground.transform.position = new Vector3(0, -4.75f, 0);
            ground.transform.localScale = new Vector3(50, 0.5f, 1);
            ground.AddComponent<BoxCollider2D>();

            var balls = new[]
            {
                AddBall("Ball", parent, new Vector2(BallSize, BallSize)),
                // A square turned 45 degrees: its corners reach as far as the round ball's edge.
                AddBall("Square Ball", parent, new Vector2(BallSize, BallSize) * 0.7071f),
                AddBall("Egg Ball", parent, new Vector2(BallSize * 0.8f, BallSize)),
            };

            var prefabs = Obj("Prefabs", parent);
            prefabs.SetActive(false);
            var p = prefabs.transform;

            var holeCreation = Obj("Hole Creation", parent).AddComponent<HoleCreation>();
            holeCreation
                .Set("_ground", ground)
                .Set("_ballCircle", balls[0])
                .Set("_ballSquare", balls[1])
                .Set("_ballEgg", balls[2])
                .Set("_flat", Flat(p))
                .Set("_slope", Steps("Slope", p, -0.5f, 0.5f, u => 1 - u))
                // The low curve is hollow (it rises late), the high one is full (it rises early); both
                // reach full height at their right end, where HoleCreation puts the next edge.
                .Set("_lowCurve", Steps("Low Curve", p, -0.4825f, 0.4825f, u => 1 - Mathf.Sqrt(1 - u * u)))
                .Set("_highCurve", Steps("High Curve", p, -0.49125f, 0.49125f, u => Mathf.Sqrt(1 - (1 - u) * (1 - u))))
                .Set("_flatMask", Mask("Flat Mask", p))
                .Set("_curveHillMask", Mask("Curve Hill Mask", p))
                .Set("_pointHillMask", Mask("Point Hill Mask", p))
                .Set("_hole", Hole(p))
                .Set("_flag", Flag(p))
                .Set("_uiText", uiText ?? new List<TextColorAdjust>());
            return holeCreation;
        }

        /// <summary>A tinted ground sprite.</summary>
        private static GameObject Piece(string name, Transform parent)
        {
            var go = Obj(name, parent);
            go.layer = GroundLayer;
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        private static GameObject Box(string name, Transform parent, float xMin, float yMin, float xMax, float yMax)
        {
            var go = Obj(name, parent);
            go.layer = GroundLayer;
            var box = go.AddComponent<BoxCollider2D>();
            box.offset = new Vector2((xMin + xMax) * 0.5f, (yMin + yMax) * 0.5f);
            box.size = new Vector2(xMax - xMin, yMax - yMin);
            return go;
        }

        /// <summary>The flat: a full box (the background reuses it and removes its collider).</summary>
        private static GameObject Flat(Transform prefabs)
        {
            var flat = Piece("Flat", prefabs);
            flat.AddComponent<BoxCollider2D>();
            return flat;
        }

        /// <summary>A piece whose outline rises by height(u) (0 to 1) from its bottom across u = 0..1 of its
        /// width: three boxes, each as high as the outline at its middle.</summary>
        private static GameObject Steps(string name, Transform prefabs, float left, float right, System.Func<float, float> height)
        {
            var piece = Piece(name, prefabs);
            const int count = 3;
            float width = (right - left) / count;
            for (int i = 0; i < count; i++)
            {
                float h = Mathf.Max(height((i + 0.5f) / count), 0.05f);
                Box("Step " + (i + 1), piece.transform, left + i * width, -0.5f, left + (i + 1) * width, -0.5f + h);
            }
            return piece;
        }

        private static GameObject Mask(string name, Transform prefabs)
        {
            var mask = Obj(name, prefabs);
            mask.AddComponent<SpriteMask>();
            return mask;
        }

        /// <summary>The hole piece (2.2 wide once placed): ground either side of a cup CupWidth wide and its
        /// floor; "Empty Hole" is the cup's inside (a trigger on its own layer), the rectangle a resting ball
        /// must meet to count as holed. Its top stays below the rim, so a ball resting on the rim is not in.</summary>
        private static GameObject Hole(Transform prefabs)
        {
            var hole = Piece("Hole", prefabs);
            hole.tag = "Hole";
            float cup = CupWidth / 2.2f * 0.5f;
            Box("Left", hole.transform, -0.5f, -0.5f, -cup, 0.5f);
            Box("Right", hole.transform, cup, -0.5f, 0.5f, 0.5f);
            Box("Cup Floor", hole.transform, -cup, -0.5f, cup, 0.5f - CupDepth);
            var inside = Box("Empty Hole", hole.transform, -cup, 0.5f - CupDepth, cup, 0.5f - CupDepth / 4);
            inside.layer = HoleLayer;
            inside.GetComponent<BoxCollider2D>().isTrigger = true;
            return hole;
        }

        /// <summary>The flag over the cup: the banner (tag Flag) and its pole (tag FlagPole); no colliders.</summary>
        private static GameObject Flag(Transform prefabs)
        {
            var flag = Obj("Flag", prefabs);
            flag.tag = "Flag";
            flag.AddComponent<SpriteRenderer>();
            flag.transform.localScale = new Vector3(0.6f, 0.4f, 1);
            var pole = Obj("Pole", flag);
            pole.tag = "FlagPole";
            pole.AddComponent<SpriteRenderer>();
            pole.transform.localPosition = new Vector3(-0.45f, -1.5f, 0);
            pole.transform.localScale = new Vector3(0.1f, 4, 1);
            return flag;
        }

        /// <summary>A ball: sprite, rigidbody, collider, the trigger "Overlap Collider" and the aim arrow
        /// "Canvas/RotateAround" (hidden until aimed). HoleCreation shows the one in use.</summary>
        private static Ball AddBall(string name, Transform parent, Vector2 size)
        {
            var go = Obj(name, parent);
            go.layer = BallLayer;
            go.AddComponent<SpriteRenderer>();
            var body = go.AddComponent<Rigidbody2D>();
            body.mass = BallMass;
            go.AddComponent<BoxCollider2D>().size = size;

            var overlap = Obj("Overlap Collider", go);
            overlap.layer = BallLayer;
            var trigger = overlap.AddComponent<BoxCollider2D>();
            trigger.size = size;
            trigger.isTrigger = true;

            var canvas = Obj("Canvas", go);
            var rotate = Obj("RotateAround", canvas);
            var arrow = Obj("Arrow", rotate);
            arrow.AddComponent<SpriteRenderer>();
            arrow.transform.localPosition = new Vector3(1, 0, 0);
            rotate.SetActive(false);

            return go.AddComponent<Ball>();
        }
    }
}
