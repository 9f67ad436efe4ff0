/*
 * Each step drives the help window through its public click handlers and reads back the visible
 * texts. It waits with PlayMode.RunUntil only for the first FAQ download.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The help window's FAQ: categories from the server, a category click lists its questions, a question click shows its answer;
// a support request with no title is refused.
[Collection("PlayMode")]
public class HelpWinTests
{
	[Fact]
	public void FaqCategoriesListQuestionsAndAQuestionShowsItsAnswer()
	{
		UIHost.LogIn();
		// UIBlank.Window builds both named item templates as CategoryItemBaseInternal and leaves
		// them inactive.
		UIBlank.Window<HelpWinBaseInternal>("HelpWinPrefab", ("OriginalHelpCategoryItemObj", typeof(CategoryItemBaseInternal)), ("OriginalHelpSubCategoryItemObj", typeof(CategoryItemBaseInternal)));
		var template = UIManager.Instance.HelpWinPrefab.GetComponent<HelpWinBaseInternal>().OriginalHelpCategoryItemObj.GetComponent<CategoryItemBaseInternal>();
		// Removes the category template's toggle and clears the field, so the template carries no
		// ItemToggle.
		Object.DestroyImmediate(template.ItemToggle);
		template.ItemToggle = null;
		var win = UIManager.HelpWin;
		win.Show();
		PlayMode.RunUntil(() => win.FAQDict.Count > 0, 300);
		// Only active items count, which leaves out the two inactive templates.
		CategoryItemBaseInternal[] Items() => win.GetComponentsInChildren<CategoryItemBaseInternal>().Where(c => c.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { "Getting started", "Account" }, Items().Select(c => c.NameTxt.text));
		Items().First(c => c.NameTxt.text == "Account").ButtonOnClick();
		Assert.Equal(new[] { "Getting started", "Account", "How do I rename?", "How do I log out?" }, Items().Select(c => c.NameTxt.text));
		Items().First(c => c.NameTxt.text == "How do I log out?").ButtonOnClick();
		Assert.Equal("Use the exit window.", win.AnswerTxt.text);

		// Only a description is filled in, so the request has no title. It must show an error and
		// keep the request panel open.
		win.RequestBtnOnClick();
		win.DescriptionInput.text = "It broke";
		win.SubmitRequestBtnOnClick();
		Assert.NotEqual("", win.ErrorTxt.text);
		Assert.True(win.RequestPanelObj.activeSelf);
	}
}
