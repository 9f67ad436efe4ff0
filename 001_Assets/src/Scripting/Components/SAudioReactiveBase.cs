using App;
using System;

namespace TeldeVik.Scripting.Components
{
    /// <summary>
    /// Allows control over audio components
    /// </summary>
    public class SAudioReactiveBase
    {
        private readonly AudioReactiveBaseInternal audioReactive;

        internal SAudioReactiveBase(AudioReactiveBaseInternal target)
        {
            audioReactive = target;
        }

        /// <summary> Index of the min frequency band </summary>
        public int BandMin
        {
            get
            {
                return audioReactive.BandMin;
            }

            set
            {
                audioReactive.BandMin = value;
            }
        }
        /// <summary> Index of the max frequency band </summary>
        public int BandMax
        {
            get
            {
                return audioReactive.BandMax;
            }

            set
            {
                audioReactive.BandMax = value;
            }
        }
        /// <summary> Range of BPM values at runtime </summary>
        public float BPMWindow
        {
            get
            {
                return audioReactive.BPMWindow;
            }

            set
            {
                audioReactive.BPMWindow = value;
            }
        }
        /// <summary> How fast min value is allowed to increase </summary>
        public float LimitIncrease
        {
            get
            {
                return audioReactive.LimitIncrease;
            }

            set
            {
                audioReactive.LimitIncrease = value;
            }
        }
        /// <summary> How fast min value is allowed to decrease </summary>
        public float LimitDecrease
        {
            get
            {
                return audioReactive.LimitDecrease;
            }

            set
            {
                audioReactive.LimitDecrease = value;
            }
        }

        /// <summary> Target min value (pre-lerp) </summary>
        public float MinValue
        {
            get
            {
                return audioReactive.MinValue;
            }

            set
            {
                audioReactive.MinValue = value;
            }
        }
        /// <summary> Target max value (pre-lerp) </summary>
        public float MaxValue
        {
            get
            {
                return audioReactive.MaxValue;
            }

            set
            {
                audioReactive.MaxValue = value;
            }
        }

        /// <summary> Calculation mode for the reported power level </summary>
        public int Mode
        {
            get
            {
                return (int)audioReactive.Mode;
            }

            set
            {
                audioReactive.Mode = (AudioReactiveMode)value;
            }
        }

        /// <summary>
        /// Current power level between 0 and 1
        /// </summary>
        public virtual float Power
        {
            get
            {
                return audioReactive.Power;
            }
        }
    }
}
