/*
 * Translation.Load reads a TextAsset. Its name becomes Language, and its lines become key = value
 * pairs, with {0} filled from arguments and "\n" turned into a newline. A line without "=" defines
 * no key, and unknown keys return themselves.
 */
using UnityEngine;
using ValviVik.Teldevik.Interface.Translation;
using ValviVik.Teldevik.Utility;
using Xunit;

public class TranslationTests
{
	[Fact]
	public void LoadedLanguageTranslatesKeysAndKeepsUnknownOnes()
	{
		var asset = new TextAsset("// greetings\nHello = Bonjour\nWelcome = Bienvenue {0}\\nau monde\n\nbroken line\n") { name = "French" };
		Translation.Load(asset);
		Assert.Equal("French", Translation.Language);
		Assert.Equal("Bonjour", "Hello".Translate());
		Assert.Equal("Bienvenue Ana\nau monde", new TranslatableString("Welcome", "Ana").ToString());
		Assert.Equal("Missing", Translation.Get("Missing"));
		Assert.False(Translation.Exists("broken line"));
		Assert.Equal("fallback", Translation.GetDefault("Missing", "fallback"));
	}
}
