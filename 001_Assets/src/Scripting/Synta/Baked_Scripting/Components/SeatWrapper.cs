/*
 * Exposes a seat component to scripts. SitPlayer and UnseatPlayer forward to its avatar seating
 * calls, and InUse and PlayerSeated report its current occupant. The three animation properties
 * carry AnimationClip assets as SResource values.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;

// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: SSeat
    public class SSeat {
        private SeatImprovedBaseInternal _target;

        internal SSeat(SeatImprovedBaseInternal target) {
            this._target = target;
        }

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        public void SitPlayer() => _target.SeatPlayerAvatar();

        public void UnseatPlayer() => _target.UnSeatPlayerAvatar();

        public bool InUse => _target.HaveAttached;

        /// <summary>
        /// Read together with InUse, which reports whether the seat currently holds an avatar.
        /// </summary>
        public long PlayerSeated => _target.CurrentAvatar;

        public bool UseSlotID {
            get => _target.AlwaysUseSlotID;
            set => _target.AlwaysUseSlotID = value;
        }

        public string SlotID {
            get => _target.SeatSlotID;
            set => _target.SeatSlotID = value;
        }

        public SResource Animation {
            get => new SResource() { Object = _target.Animation };
            // The as cast turns any resource whose Object is not an AnimationClip into null, and
            // that null is then assigned as the clip; getters wrap the clip in a new SResource
            // with only Object set.
            set => _target.Animation = value.Object as AnimationClip;
        }

        public SResource AnimationMale {
            get => new SResource() { Object= _target.AnimationMale };
            set => _target.AnimationMale = value.Object as AnimationClip;
        }

        public SResource AnimationFemale {
            get => new SResource() { Object= _target.AnimationFemale };
            set => _target.AnimationFemale = value.Object as AnimationClip;
        }
    }
}
