/*
 * Runs the tutorial overlay inside a booted level. Level builds the overlay under the pause scene.
 * Each test then triggers it, either by a content access after a collect or by opening the chapter
 * book after a chapter pause. ValidateAndAssertClosed clicks validate and checks that everything
 * the overlay changed is put back. The menu, its element, the hidden HUD sprite and the book are
 * shared through fields, so Level must run before anything else in a test.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so these stay unset until Level fills them.
	/// </summary>
	TutorialMenu _menu;
	GameObject _element;
	UISprite _hidden;
	Book _book;

	// Plays the chapter's first level with its book on the shelf and the tutorial overlay as the
	// pause scene holds it: a mask, one element shown after the mask, a label it shortens, a HUD
	// widget it hides, and the validate button.
	void Level(TutorialMenu.Type type)
	{
		Host.Boot();
		Host.Play("00_ORIGINS");
		PauseScene.MainCamera();
		_book = PauseScene.Book("00_ORIGINS", 3);
		_hidden = PauseScene.Child<UISprite>(new GameObject("HUD"), "Widget");
		GameObject root = PauseScene.Root("Tutorial");
		root.AddComponent<UIWidgetAlphaTweenable>();
		_menu = root.AddComponent<TutorialMenu>();
		_menu.type = type;
		_menu.mask = PauseScene.Child<UISprite>(root, "Mask");
		_menu.mask.gameObject.AddComponent<UIWidgetAlphaTweenable>();
		_element = new GameObject("Arrow");
		_element.transform.parent = root.transform;
		_menu.elementsAppearing = new[] { new TutorialMenu.ElementAppearing { element = _element } };
		_menu.textToShorten = PauseScene.Child<UILabel>(root, "Text");
		// 20 is the full height: while the tutorial runs the tests expect 14, and 20 again once it
		// closes.
		_menu.textToShorten.labelHeight = 20f;
		_menu.widgetsToHide = new[] { _hidden.gameObject.AddComponent<UIWidgetAlphaTweenable>() };
		PauseScene.Child<ValidateTutoMenu>(root, "Validate");
		// The root is activated only after every reference is set, so the menu sees them all when
		// it wakes.
		root.SetActive(true);
		Engine.Step(1);
	}

	void ValidateAndAssertClosed()
	{
		_menu.GetComponentInChildren<ValidateTutoMenu>().SendMessage("OnClick");
		// 100 steps leave time for the fade-out before the restored values are checked.
		Engine.Step(100);
		// Both must be off: the overlay object is inactive and the static flag is cleared.
		Assert.False(_menu.gameObject.activeSelf || TutorialMenu.isTutorialActive);
		Assert.Equal(0f, _menu.mask.alpha);
		Assert.Equal(20f, _menu.textToShorten.labelHeight);
		Assert.Equal(1f, _hidden.alpha);
	}

	[Fact]
	public void AfterTheFirstContentAccessTheTutorialFadesInWithTheBookAndClosesOnValidate()
	{
		Level(TutorialMenu.Type.FirstAsterisk);
		new GameObject("GUICamera").AddComponent<BookListCamera>();
		GoToContentButton content = Host.Make<GoToContentButton>("GoToContent", false);
		content.title = PauseScene.Child<UILabel>(content.gameObject, "Title");
		content.title.gameObject.AddComponent<UILocalize>();
		// The button is built inactive so its title and localisation are in place before it wakes.
		content.gameObject.SetActive(true);
		// Releasing one from a Collecter gives the level a collected item before the content
		// button is clicked.
		Host.Make<Collecter>("Vehicle").Release(1);
		Engine.Step(1);

		content.SendMessage("OnClick");
		Engine.Step(1);
		// Right after the click the tutorial counts as active while its object is still hidden.
		// The label is already shortened from 20 to 14 and the HUD widget is at alpha 0.
		Assert.True(TutorialMenu.isTutorialActive);
		Assert.False(_menu.gameObject.activeSelf);
		Assert.Equal(14f, _menu.textToShorten.labelHeight);
		Assert.Equal(0f, _hidden.alpha);

		// After 300 steps the chapter book is open and the overlay has faded in with its element.
		Engine.Step(300);
		Assert.Same(_book, Book.openedBook);
		Assert.True(_menu.gameObject.activeSelf && _element.activeSelf);
		Assert.Equal(1f, _menu.mask.alpha);

		ValidateAndAssertClosed();
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void FirstChapterAccessShowsTheTutorialOnlyWithOneChapterComplete(int complete)
	{
		Level(TutorialMenu.Type.FirstPiedestal);
		for (int i = 0; i < complete; i++)
		{
			// i + 1 completes the second and then the third entry, so the first chapter in the
			// list is never completed here.
			Savegame.Instance.CompleteChapter(LevelsManager.Instance._chaptersList[i + 1]._name);
		}

		// What LoadChapterTriggerable does once its fade ends: pause for the chapter, open its book.
		GameStateManager.Instance.PauseGame(PauseAccessType.AccessChapter);
		_book.Open();
		Engine.Step(200);
		// Only exactly one completed chapter shows the tutorial; with 0 or 2 both checks expect
		// false.
		Assert.Equal(complete == 1, _menu.gameObject.activeSelf);
		Assert.Equal(complete == 1, TutorialMenu.isTutorialActive);
		if (complete == 1)
		{
			ValidateAndAssertClosed();
		}
		Assert.Empty(Engine.exceptions);
	}
}
