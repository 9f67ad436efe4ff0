/*
 * Gathers fixed strings for animations and body parts so other code can use one identifier instead
 * of repeating the literal. Each is a const, so its value is copied into calling code at compile
 * time, and changing one needs those callers rebuilt.
 */
namespace App
{
    [UnityEngine.AddComponentMenu("")]
    partial class AnimationNames
    {
        public const string WalkFwd = "WalkFwd";
        /// <summary>
        /// String comparisons are case-sensitive by default, so lowercase values like this one must
        /// match their targets exactly.
        /// </summary>
        public const string Walking = "walking";
        public const string RunFwdLoop = "RunFwdLoop";
        public const string MOB1_M1_Jog_F = "MOB1_M1_Jog_F";
        public const string WalkBwdLoop = "WalkBwdLoop";
        public const string Jump = "jump";
        public const string FlyForward = "fly_forward";
        public const string FlyUp = "fly_up";
        public const string FlyDown = "fly_down";
        public const string FlyIdle = "fly_idle";
        public const string FlyLeft2 = "fly_left2";
        public const string FlyRight2 = "fly_right2";
        public const string FlyRotate2 = "fly_rotate2";
        public const string Sleep = "Sleep";
        /// <summary>
        /// From here on the strings name body parts rather than movements.
        /// </summary>
        public const string Head = "Head";
        public const string Spine = "Spine";
        public const string LeftFoot = "LeftFoot";
        public const string RightFoot = "RightFoot";
        public const string Chest = "Chest";
    }
}
