/*
 * Text label that, when TranslationKey is set, replaces its text with the result of
 * Translation.Get before the base Awake runs.
 */
using UnityEngine.UI;

internal class SWuGUILabel : Text
{
    public SWUIFontPreset FontPreset;
    public string TranslationKey;

    protected override void Awake()
    {
        if (!string.IsNullOrEmpty(TranslationKey))
        {
            string value = ValviVik.Teldevik.Utility.Translation.Get(TranslationKey);
            this.text = value;
        }

        base.Awake();
    }
}
