using UnityEngine;
using ValviVik.Teldevik.Utility;
using Xunit;

// A uGUI label with a translation key takes the loaded language's text on Awake; one without a key keeps its own.
public class TranslatedLabelTests
{
	static SWuGUILabel Label(GameObject host, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(host.transform);
		return go.AddComponent<SWuGUILabel>();
	}

	[Fact]
	public void LabelWithAKeyShowsItsTranslationAndOneWithoutKeepsItsText()
	{
		// The same language as TranslationTests loads, so the two tests may run together.
		Translation.Load(new TextAsset("// greetings\nHello = Bonjour\nWelcome = Bienvenue {0}\\nau monde\n\nbroken line\n") { name = "French" });
		var host = new GameObject("Labels");
		// The host stays inactive so the labels' Awake runs only on SetActive(true), after the key
		// and text are set.
		host.SetActive(false);
		var keyed = Label(host, "Greeting");
		keyed.TranslationKey = "Hello";
		var plain = Label(host, "Name");
		// This label has no key, so its own text must survive Awake.
		plain.text = "tester";
		host.SetActive(true);
		Assert.Equal("Bonjour", keyed.text);
		Assert.Equal("tester", plain.text);
	}
}
