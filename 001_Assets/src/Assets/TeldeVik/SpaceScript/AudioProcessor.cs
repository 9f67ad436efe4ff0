/*
 * Each frame fills spectrum from the audio listener and averages it into bands that double in
 * width. The arrays are rebuilt when bufferSize changes.
 */
using UnityEngine;

// Beat-detection style analyser: the spectrum of what the listener hears, and its octave band averages.
public class AudioProcessor : MonoBehaviour
{
    public int bufferSize = 1024;
    public float[] spectrum;
    public float[] averages;

    public void initArrays()
    {
        spectrum = new float[bufferSize];
        int bands = 0;
        // There is one band per doubling below bufferSize, so 1024 gives 10 bands.
        for (int width = 1; width < bufferSize; width *= 2)
            bands++;
        averages = new float[bands];
    }

    void Update()
    {
        if (spectrum == null || spectrum.Length != bufferSize)
            initArrays();
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.BlackmanHarris);
        int start = 0;
        for (int band = 0; band < averages.Length; band++)
        {
            // Band b ends before bin 2^(b+1)-1: band 0 is bin 0, band 1 is bins 1-2, band 2 is
            // bins 3-6.
            int end = Mathf.Min(bufferSize, (1 << (band + 1)) - 1);
            float sum = 0f;
            for (int i = start; i < end; i++)
                sum += spectrum[i];
            averages[band] = end > start ? sum / (end - start) : 0f;
            start = end;
        }
    }
}
