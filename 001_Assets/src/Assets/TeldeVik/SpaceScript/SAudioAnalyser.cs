using UnityEngine;

// ReSharper disable once CheckNamespace

namespace TeldeVik.Scripting.Scene
{
    public class SAudioAnalyser
    {
        private AudioProcessor processor;
        private readonly SScript script;

        public SAudioAnalyser(SScript sScript)
        {
            script = sScript;
        }

        internal void EnsureProcessor()
        {
            var ap = Object.FindObjectOfType<AudioProcessor>();
            if (ap == null)
            {
                var go = new GameObject("INTERNAL -- Audio Processor");
                ap = go.AddComponent<AudioProcessor>();
                ap.initArrays();
            }
            processor = ap;
        }

        public void SetGlobalGroupMin(string group, float multiplier)
        {
            AudioReactiveBaseInternal.GroupMinMultipliers[group] = multiplier;
        }

        public void SetGlobalGroupMax(string group, float multiplier)
        {
            AudioReactiveBaseInternal.GroupMaxMultipliers[group] = multiplier;
        }

        public float[] Spectrum
        {
            get
            {
                if (processor == null)
                {
                    EnsureProcessor();
                }
                return processor.spectrum;
            }
        }

        public int SpectrumSize
        {
            get
            {
                if (processor == null)
                {
                    EnsureProcessor();
                }
                return processor.bufferSize;
            }
        }

        public float[] Average
        {
            get
            {
                if (processor == null)
                {
                    EnsureProcessor();
                }
                return processor.averages;
            }
        }

        public int AverageSize
        {
            get
            {
                if (processor == null)
                {
                    EnsureProcessor();
                }
                return processor.averages.Length;
            }
        }
    }
}
