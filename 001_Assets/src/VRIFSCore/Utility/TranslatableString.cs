namespace ValviVik.Teldevik.Interface.Translation
{
    /// <summary>
    /// A translation key (with optional format values), translated to the current language when shown.
    /// </summary>
    public class TranslatableString
    {
        public readonly string Key;
        public readonly string[] Values;

        public TranslatableString(string key, params string[] values)
        {
            Key = key;
            Values = values;
        }

        public static implicit operator TranslatableString(string key) { return new TranslatableString(key); }

        public override string ToString()
        {
            return Values == null || Values.Length == 0 ? Utility.Translation.Get(Key) : Utility.Translation.Get(Key, Values);
        }
    }
}
