/*
 * Builds the book menu by hand: a draggable shelf whose centring grid holds one chapter setting
 * and book per chapter, each book a list of two-sided pages. It then drives the menu through
 * clicks, page moves, pausing, star collection, the portrait view and the end screen. Most tests
 * boot the game, load the chapter when the book must match the one in play, and call Reboot in
 * finally. Parts are built inactive and switched on through Activate, so each wakes fully
 * assembled, and Play stands in for Engine.Step wherever flips run.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class BookMenuTests
{
	[Fact]
	public void CollectedStarOpensTheChaptersBookAtItsPageAndCloseResumes()
	{
		Host.Boot();
		// Makes 01_GOTHIC the chapter in play, so the content button below targets its book.
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
		Engine.Step(10);
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book valley = AddBook(shelf, "VALLEY", 0f, 3);
			// The books sit 500 apart on the grid, so gothic starts off centre.
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 5);
			new GameObject("BookCamera").AddComponent<BookListCamera>();
			GoToContentButton content = Host.Make<GoToContentButton>("GoToContent", false);
			content.title = Localized(content.gameObject);
			CloseBookButton close = Host.Make<CloseBookButton>("Close", false);
			close._chapter = gothic._chapter;
			close.sprite = close.gameObject.AddComponent<UISprite>();
			close.label = Localized(close.gameObject);
			Activate(shelf.gameObject, content.gameObject, close.gameObject);
			Engine.Step();

			// With star 2 collected, the book is expected to open at page 3.
			Host.Make<Collecter>("Vehicle").Release(2);
			content.SendMessage("OnClick");

			// The click pauses and centres the book within the same call, before any frame runs.
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			Assert.True(gothic._chapter.IsOnCenter());
			Assert.Equal("play", close.sprite.spriteName);
			// The snapshot shows the paused game's render texture, and the medallion is hidden
			// while the book opens.
			Assert.Same(GameStateManager.Instance.TextureRender, gothic._chapter.renderTexture.GetComponent<UITexture>().mainTexture);
			Assert.False(gothic._chapter.medallion.gameObject.activeSelf);
			Play(300);
			Assert.Same(gothic, Book.openedBook);
			Assert.Equal(3, gothic.currentIndex);
			// The other book's cover is dimmed to red 0.4.
			Assert.Equal(0.4f, valley._chapter.coverSprite.color.r, 3);

			close.SendMessage("OnClick");
			Play(150);
			Assert.Null(Book.openedBook);
			// Closing turns back to page 0, sets the button sprite back to "Croix" and resumes
			// play.
			Assert.Equal(0, gothic.currentIndex);
			Assert.Equal("Croix", close.sprite.spriteName);
			Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void ClickCentresABookThenOpensItOnlyOnceEnoughChaptersAreComplete()
	{
		Host.Boot();
		try
		{
			MyDraggablePanel shelf = Shelf();
			AddBook(shelf, "VALLEY", 0f, 3);
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 3);
			Activate(shelf.gameObject);
			Engine.Step();
			// With VALLEY incomplete, the medallion shows its lock sprite and the title stays
			// hidden.
			Assert.Equal("Medallion_lock", gothic._chapter.medallion.spriteName);
			Assert.False(gothic._chapter.title.gameObject.activeSelf);

			gothic.SendMessage("OnClick");
			// The first click only starts centring, which takes frames.
			Assert.False(gothic._chapter.IsOnCenter());
			Play(30);
			Assert.True(gothic._chapter.IsOnCenter());
			gothic.SendMessage("OnClick");
			// A click on the centred book doesn't open it while VALLEY is incomplete.
			Play(5);
			Assert.Null(Book.openedBook);

			Savegame.Instance.CompleteChapter("VALLEY");
			gothic.SendMessage("OnClick");
			// Once VALLEY is complete, the click opens the book at once, at page 1.
			Assert.Same(gothic, Book.openedBook);
			Assert.Equal(1, gothic.currentIndex);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Theory]
	[InlineData(1, 4)]
	[InlineData(4, 1)]
	public void MultiPageMoveTurnsEachPageAndRaisesThePageChangeOnce(int from, int to)
	{
		Host.Boot();
		try
		{
			Book book = OpenBook("01_GOTHIC", 6, from);
			var changes = new List<string>();
			// A move across several pages turns each page, yet raises OnPageChange only once, with
			// the previous and new index, followed by a single OnPageChanged.
			Book.OnPageChange += (page, previous) => changes.Add(previous + ">" + page);
			Book.OnPageChanged += () => changes.Add("done");

			book.GoToPage(to);
			Play(150);

			Assert.Equal(new[] { from + ">" + to, "done" }, changes);
			for (int i = 0; i < book.pages.Count; i++)
				Assert.Equal(i < to ? 179.9f : 0f, book.pages[i].transform.eulerAngles.y, 1);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void PageMovesPastTheEndsOnlyHintAndOutOfRangeIndicesAreIgnored()
	{
		Host.Boot();
		try
		{
			// Three pages, opened at index 2, the last.
			Book book = OpenBook("01_GOTHIC", 3, 2);
			int last = 0, first = 0, changes = 0;
			Book.OnLastPageHalfFlip += () => last++;
			Book.OnFirstPageHalfFlip += () => first++;
			Book.OnPageChange += (page, previous) => changes++;

			// Trace: NextPage at the last index only raises the last-page hint, and indices −1 and
			// 4 are ignored. In the portrait view, PreviousPage raises the first-page hint and
			// leaves index 2. No page change fires.
			book.NextPage();
			book.GoToPage(-1);
			book.GoToPage(book.pages.Count + 1);
			new GameObject("Portrait").AddComponent<PortraitButton>().SendMessage("OnClick");
			book.PreviousPage();
			Play(60);

			Assert.Equal(new[] { 1, 1, 0, 2 }, new[] { last, first, changes, book.currentIndex });
			new GameObject("Landscape").AddComponent<PortraitCloseButton>().SendMessage("OnClick");
			// With the portrait view closed, PreviousPage turns normally to 1.
			book.PreviousPage();
			Assert.Equal(1, book.currentIndex);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void BookWidgetsStayLockedUntilTheirPagesStarIsCollected()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
		Engine.Step(10);
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book book = AddBook(shelf, "01_GOTHIC", 0f, 3);
			// The text sits on page 2's left side and the lock icon on page 1's right side; both
			// unlock with Release(1).
			BookLabel text = Child(book.pages[2].leftSide.gameObject, "Text").AddComponent<BookLabel>();
			text._chapter = book._chapter;
			text.changeAtlasAtStart = false;
			text.colliderToLock = text.gameObject.AddComponent<BoxCollider>();
			BookSprite hint = Child(book.pages[1].rightSide.gameObject, "LockIcon").AddComponent<BookSprite>();
			hint._chapter = book._chapter;
			hint.hiddenWhenUnlocked = true;
			Activate(shelf.gameObject);
			Engine.Step();
			UILabel label = text.GetComponent<UILabel>();
			UISprite icon = hint.GetComponent<UISprite>();

			// The widgets refresh on pause. Before the star, the text is faded to 0.07 with its
			// collider off and the lock icon shows.
			Pause();
			Assert.Equal(new[] { 0.07f, 1f }, new[] { label.alpha, icon.alpha });
			Assert.False(text.colliderToLock.enabled);

			// Unpaused first, so the Pause below pauses again and refreshes them.
			GameStateManager.Instance.UnPauseGame();
			Host.Make<Collecter>("Vehicle").Release(1);
			Pause();
			Assert.Equal(new[] { 1f, 0f }, new[] { label.alpha, icon.alpha });
			Assert.True(text.colliderToLock.enabled);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void DraggableLabelScrollsWhileItsButtonIsHeldWithinItsTextAndResetsOnPageChange()
	{
		Host.Boot();
		try
		{
			Book book = OpenBook("01_GOTHIC", 4, 2, page =>
			{
				DraggableLabel drag = Child(page.leftSide.gameObject, "Scroll").AddComponent<DraggableLabel>();
				drag.buttonDragSpeed = 60f;
				drag.buttonDown = Child(page.leftSide.gameObject, "Down").AddComponent<BoxCollider>();
				UILabel l = drag.GetComponent<UILabel>();
				// 1 line plus 19 line breaks make 20 lines, with label height 5 and scale 10.
				l.text = "a" + new string('\n', 19);
				l.labelHeight = 5f;
				drag.transform.localScale = new Vector3(10f, 10f, 1f);
			});
			DraggableLabel label = book.pages[2].GetComponentsInChildren<DraggableLabel>(true)[0];
			UILabel text = label.GetComponent<UILabel>();

			label.buttonDown.SendMessage("OnPress", true);
			Engine.Step(31);
			// With the button held at speed 60, the offset is about 30 after 31 frames.
			Assert.InRange(text.dragOffset, 25f, 35f);
			Engine.Step(300);
			// The scroll stops at 165, the end of this text, and the transform's y follows the
			// offset.
			Assert.Equal(165f, text.dragOffset, 2);
			Assert.Equal(165f, label.transform.localPosition.y, 2);
			label.buttonDown.SendMessage("OnPress", false);

			book.NextPage();
			Play(70);
			// A page change resets both the offset and the position to 0.
			Assert.Equal(0f, text.dragOffset);
			Assert.Equal(0f, label.transform.localPosition.y, 2);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void MenuButtonsTurnTheOpenBookAndOpenedBookWidgetsFollowIt()
	{
		Host.Boot();
		try
		{
			Book book = AddBook(Shelf(), "01_GOTHIC", 0f, 7);
			book._chapter.tint = Color.red;
			GameObject root = book._chapter.gameObject;
			FlipPageButton previous = Child(root, "Previous").AddComponent<FlipPageButton>();
			previous.type = FlipPageButton.Type.PreviousPage;
			GoToPage goTo5 = Child(root, "GoTo5").AddComponent<GoToPage>();
			goTo5.page = 5;
			AsteriskIcon star = Child(root, "Star2").AddComponent<AsteriskIcon>();
			star._index = 2;
			star.book = book;
			star._chapter = book._chapter;
			ReturnBookButton back = Child(root, "Return").AddComponent<ReturnBookButton>();
			back.sprite = back.gameObject.AddComponent<UISprite>();
			GameObject opened = Child(root, "Opened");
			opened.AddComponent<BookStateBehaviour>();
			UILabel label = Child(root, "Label").AddComponent<OpenedBookLabel>().GetComponent<UILabel>();
			label.gameObject.AddComponent<OpenedBookColor>();
			Component[] clicks = { Child(root, "Open").AddComponent<ButtonOpenBook>(), Child(root, "Read").AddComponent<ReadBookButton>(),
				Child(root, "Next").AddComponent<FlipPageButton>(), previous, goTo5, star, back };
			Activate(book._chapter.panel.gameObject);
			Engine.Step();
			// VALLEY completes after the first step, so the open button can open this book.
			Savegame.Instance.CompleteChapter("VALLEY");
			Assert.False(opened.activeSelf);

			var pages = new List<int>();
			foreach (Component button in clicks)
			{
				button.SendMessage("OnClick");
				Play(70);
				pages.Add(book.currentIndex);
			}

			// Open → 1, Read → 2, Next → 3, Previous → 2, GoTo5 → 5, Star2 (index 2) → 3, Return →
			// 1. Each click gets 70 frames to finish.
			Assert.Equal(new[] { 1, 2, 3, 2, 5, 3, 1 }, pages);
			Assert.True(opened.activeSelf);
			// While the book is open, the label takes the chapter's tint and font and the Opened
			// object shows. Closing hides it again.
			Assert.Equal(Color.red, label.color);
			Assert.Same(book._chapter.font, label.font);
			book.Close();
			Play(70);
			Assert.False(opened.activeSelf);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void PortraitPageSlidesToTheNewPageShownOnlyWhenItsStarIsCollected()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
		Engine.Step(10);
		try
		{
			GameObject go = new GameObject("PortraitPage");
			go.SetActive(false);
			go.AddComponent<UIPanel>();
			UIDraggablePanel drag = go.AddComponent<UIDraggablePanel>();
			PortraitPage portrait = go.AddComponent<PortraitPage>();
			portrait.title = Localized(go);
			portrait.text = Localized(go);
			portrait.image = Child(go, "Image").AddComponent<UISprite>();
			portrait.soulignage = Child(go, "Underline").AddComponent<UISprite>();
			portrait.lockImg = Child(go, "Lock");
			portrait.leftArrow = Arrow(go);
			portrait.rightArrow = Arrow(go);
			portrait.scaledObject = go.transform;
			// Star 2 is collected before the book opens.
			Host.Make<Collecter>("Vehicle").Release(2);
			Book book = OpenBook("01_GOTHIC", 6, 2);
			go.SetActive(true);
			new GameObject("Portrait").AddComponent<PortraitButton>().SendMessage("OnClick");

			book.NextPage();
			Play(20);
			// The view slides between pages: 20 frames in, isMoving is still true.
			Assert.True(PortraitPage.isMoving);
			Play(50);
			// Page 3 shows the content named Page2, unlocked by star 2: lock hidden, text at full
			// alpha, view back at y 0, dragging on.
			Assert.Equal(new object[] { "Page2_image", "01_GOTHIC_Page2_Title", false, 1f, 0f, true },
				new object[] { portrait.image.spriteName, portrait.title.GetComponent<UILocalize>().key, portrait.lockImg.activeSelf, portrait.text.alpha, go.transform.localPosition.y, drag.enabled });
			book.NextPage();
			Play(70);
			// Page 4's content, Page3, isn't collected: lock shown, text faded to 0.1, dragging
			// off.
			Assert.Equal(new object[] { "Page3_image", true, 0.1f, false }, new object[] { portrait.image.spriteName, portrait.lockImg.activeSelf, portrait.text.alpha, drag.enabled });
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void GalleryArrowsSlideItOneCellPerClickAndHideAtItsEnds()
	{
		// No boot is needed here, so there is no Reboot either.
		Host.Fresh();
		GameObject go = new GameObject("Gallery");
		go.SetActive(false);
		GalleryController gallery = go.AddComponent<GalleryController>();
		gallery.buttonLeft = Child(go, "Left").AddComponent<BoxCollider>();
		gallery.buttonRight = Child(go, "Right").AddComponent<BoxCollider>();
		gallery.gallery = Child(go, "Grid").AddComponent<MyUIGrid>();
		gallery.gallery.cellWidth = 300f;
		gallery.gallery.transform.localPosition = new Vector3(50f, 0f, 0f);
		gallery.nbObjects = 3;
		go.SetActive(true);
		GameObject left = gallery.buttonLeft.gameObject, right = gallery.buttonRight.gameObject;
		// At the first cell the left arrow is hidden.
		Assert.Equal(new[] { false, true }, new[] { left.activeSelf, right.activeSelf });

		right.SendMessage("OnClick");
		right.SendMessage("OnClick");
		Engine.Step(40);
		// Each click slides one 300-wide cell: 50 − 2 × 300 = −550, the last cell, where the right
		// arrow hides.
		Assert.Equal(-550f, gallery.gallery.transform.localPosition.x, 2);
		Assert.Equal(new[] { true, false }, new[] { left.activeSelf, right.activeSelf });
		left.SendMessage("OnClick");
		Engine.Step(40);
		// One left click: −550 + 300 = −250, and both arrows show.
		Assert.Equal(-250f, gallery.gallery.transform.localPosition.x, 2);
		Assert.Equal(new[] { true, true }, new[] { left.activeSelf, right.activeSelf });
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void ValleyLabelScrollsByItselfOnItsPageOnlyAfterAPauseFollowingEachPageChange()
	{
		Host.Boot();
		try
		{
			Book book = OpenBook("VALLEY", 4, 2, page =>
			{
				GameObject go = Child(page.leftSide.gameObject, "Story");
				go.AddComponent<AutoDragLabel>().page = 2;
				go.GetComponent<DraggableLabel>().reinitOnPageChange = false;
				UILabel l = go.GetComponent<UILabel>();
				l.text = "a" + new string('\n', 19);
				l.labelHeight = 5f;
				go.transform.localScale = new Vector3(10f, 10f, 1f);
			});
			UILabel text = book.pages[2].GetComponentsInChildren<UILabel>(true)[0];
			float offset = text.dragOffset;
			Engine.Step(60);
			// On its own page the label scrolls by itself: 8 further after 60 frames.
			Assert.Equal(offset + 8f, text.dragOffset, 2);

			book.NextPage();
			Engine.Step(60);
			// Off page 2 it doesn't move.
			Assert.Equal(offset + 8f, text.dragOffset, 2);
			book.PreviousPage();
			Engine.Step(66);
			// Back on page 2 it is reset to 0 and waits: still 0 after 66 frames, then 3 to 4.5 in
			// the next 30.
			Assert.Equal(0f, text.dragOffset);
			Engine.Step(30);
			Assert.InRange(text.dragOffset, 3f, 4.5f);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void ValleyLabelWokenBeforeItsBookStillScrollsOnItsPage()
	{
		Host.Boot();
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book book = AddBook(shelf, "VALLEY", 0f, 4);
			// The story page hangs under an object that wakes before the shelf and so before the book.
			GameObject early = new GameObject("Early");
			early.SetActive(false);
			// pages[2] leaves the book's hierarchy but stays in book.pages.
			book.pages[2].transform.parent = early.transform;
			GameObject go = Child(book.pages[2].leftSide.gameObject, "Story");
			go.AddComponent<AutoDragLabel>().page = 2;
			UILabel text = go.GetComponent<UILabel>();
			text.text = "a" + new string('\n', 19);
			text.labelHeight = 5f;
			go.transform.localScale = new Vector3(10f, 10f, 1f);
			early.SetActive(true);
			Activate(shelf.gameObject);
			Engine.Step();

			book.GoToPage(2);
			Play(150);
			Assert.Equal(2, book.currentIndex);
			// The label still scrolls once the book reaches page 2.
			Assert.True(text.dragOffset > 1f);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void ChapterTextsFollowTheirBookAndLettersShowWhenSavedForItOrCaughtInThisRun()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
		Engine.Step(10);
		try
		{
			UIFont gothicFont = new GameObject("GothicFont").AddComponent<UIFont>();
			// The HUD label below takes this font as the current chapter's.
			LevelsManager.Instance.CurrentChapter._font = gothicFont;
			UILabel hud = new GameObject("ChapterName").AddComponent<CurrentChapterFont>().GetComponent<UILabel>();
			BookLocalize title = null;
			UILabel letters = null;
			OpenBook("01_GOTHIC", 3, 1, page =>
			{
				title = Child(page.leftSide.gameObject, "Title").AddComponent<BookLocalize>();
				title._chapter = page.book._chapter;
				title.l12nKey = "_Letters";
				CollectiblePageLabel list = Child(page.leftSide.gameObject, "Letters").AddComponent<CollectiblePageLabel>();
				list._chapter = page.book._chapter;
				letters = list.GetComponent<UILabel>();
			});
			// The key gets the chapter prefix: "01_GOTHIC_Letters".
			Assert.Equal("01_GOTHIC_Letters", title.GetComponent<UILocalize>().key);
			Assert.Same(gothicFont, hud.font);
			// Dots stand for letters not shown, five to a line.
			Assert.StartsWith(". . . . . \n. ", letters.text);

			Collider vehicle = new GameObject("Vehicle") { layer = LayerMask.NameToLayer("Vehicle") }.AddComponent<BoxCollider>();
			Catch(1, vehicle);
			Savegame.Instance.CompleteChapter("VALLEY");
			Catch(3, vehicle);
			Savegame.Instance.CompleteChapter("01_GOTHIC");
			Catch(2, vehicle);
			// Catches don't change the text until the next pause.
			Assert.StartsWith(". . . ", letters.text);
			Pause();
			// After pausing, letters 2 and 3 show as b and c while letter 1 stays a dot.
			Assert.StartsWith(". b c . . \n. ", letters.text);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void EndScreenButtonPausesCentresTheChaptersBookAndOpensItAtPageTwoOnceTheCameraArrives()
	{
		Host.Boot();
		LevelsManager.Instance.LoadChapter("01_GOTHIC");
		Engine.Step(10);
		try
		{
			MyDraggablePanel shelf = Shelf();
			AddBook(shelf, "VALLEY", 0f, 3);
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 4);
			BookListCamera camera = new GameObject("GUICamera").AddComponent<BookListCamera>();
			CloseBookButton close = Host.Make<CloseBookButton>("Close", false);
			close._chapter = gothic._chapter;
			close.sprite = close.gameObject.AddComponent<UISprite>();
			Activate(shelf.gameObject, close.gameObject);
			Engine.Step();
			Savegame.Instance.CompleteChapter("VALLEY");
			OpenGUIButton toBook = new GameObject("ToBook").AddComponent<OpenGUIButton>();

			// The click pauses and centres the book within the same call, while the camera still
			// sits at its in-game position.
			toBook.SendMessage("OnClick");
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			Assert.True(gothic._chapter.IsOnCenter());
			Assert.Equal("play", close.sprite.spriteName);
			Assert.True(gothic._chapter.medallion.gameObject.activeSelf);
			Assert.Equal(camera.positionInGame, camera.transform.localPosition);
			// Not open 70 frames in, open by 90 at page 2; 70 frames later the camera rests at its
			// book-open position.
			Play(70);
			Assert.Null(Book.openedBook);
			Play(20);
			Assert.Same(gothic, Book.openedBook);
			Assert.Equal(2, gothic.currentIndex);
			Play(70);
			Assert.Equal(camera.positionOnBookOpen, camera.transform.localPosition);

			close.SendMessage("OnClick");
			// Closing resumes play and returns the camera to its pause position.
			Play(200);
			Assert.Equal(GameState.InGame, GameStateManager.Instance.CurrentState);
			Assert.Equal(camera.positionOnPause, camera.transform.localPosition);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void BooksLeftInPlaceOrWithoutOpenerStillOpenAndCloseInFull(bool centred, bool opener)
	{
		Host.Boot();
		try
		{
			MyDraggablePanel shelf = Shelf();
			Book valley = AddBook(shelf, "VALLEY", 0f, 3);
			Book gothic = AddBook(shelf, "01_GOTHIC", 500f, 3);
			foreach (Book b in new[] { valley, gothic })
			{
				b.centerBookWhenClosed = centred;
				b._generateBookOpener = opener;
			}
			Activate(shelf.gameObject);
			Engine.Step();
			var events = new List<string>();
			Book.OnBookOpened += book => events.Add("opened " + book._chapter.chapter);
			Book.OnBookClosed += book => events.Add("closed " + book._chapter.chapter);

			// Opening and closing raise one event each.
			valley.Open();
			Play(150);
			Assert.True(valley.pages[2].gameObject.activeSelf);
			// While the book is open its pages show and shelf dragging is off. Closing reverses
			// both.
			Assert.False(valley._chapter.draggablePanelBase.enabled);
			valley.Close();
			Play(150);

			Assert.Equal(new[] { "opened VALLEY", "closed VALLEY" }, events);
			Assert.False(valley.pages[2].gameObject.activeSelf);
			Assert.True(valley._chapter.draggablePanelBase.enabled);
			// A centred book ends at x −100, and one left in place at 0.
			Assert.Equal(centred ? -100f : 0f, valley.transform.localPosition.x, 2);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	[Fact]
	public void ResumeButtonDestroyedBeforeTheBookClosesLeavesTheGamePaused()
	{
		Host.Boot();
		try
		{
			Book book = OpenBook("01_GOTHIC", 3, 1);
			CloseBookButton close = Host.Make<CloseBookButton>("Close", false);
			close._chapter = book._chapter;
			close.sprite = close.gameObject.AddComponent<UISprite>();
			close.gameObject.SetActive(true);
			close.SwitchToResume();
			// The button is switched to resume and then destroyed before the book closes.
			Object.Destroy(close.gameObject);
			Pause();

			book.Close();
			Play(150);
			Assert.Null(Book.openedBook);
			// With the button gone, nothing resumes, so the game stays paused.
			Assert.Equal(GameState.Pause, GameStateManager.Instance.CurrentState);
			Assert.Empty(Engine.exceptions);
		}
		finally { Reboot(); }
	}

	static void Catch(int number, Collider vehicle)
	{
		Collectible letter = new GameObject("Letter").AddComponent<Collectible>();
		letter.number = number;
		// A letter of the given number is entered by the vehicle collider.
		letter.SendMessage("OnTriggerEnter", vehicle);
	}

	static GameObject Arrow(GameObject parent)
	{
		GameObject arrow = Child(parent, "Arrow");
		arrow.AddComponent<BoxCollider>();
		arrow.AddComponent<UISprite>();
		return arrow;
	}

	// Steps frames with a little wall-clock time between them: the page flips wait on the wall clock.
	internal static void Play(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Thread.Sleep(1);
			Engine.Step();
		}
	}

	static void Pause()
	{
		GameStateManager.Instance.PauseGame();
		// One step lets the pause reach the widgets before anything is checked.
		Engine.Step();
	}

	// A reboot clears the books' registry by chapter, which outlives the objects.
	internal static void Reboot()
	{
		new GameObject("Reboot").AddComponent<RebootButton>().SendMessage("OnClick");
	}

	internal static void Activate(params GameObject[] objects)
	{
		// A main camera is made only if none exists yet.
		if (Camera.main == null)
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		foreach (GameObject go in objects)
			go.SetActive(true);
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		// The local position is zeroed, so each child sits at its parent's place.
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static UILabel Localized(GameObject parent)
	{
		GameObject go = Child(parent, "Label");
		go.AddComponent<UILocalize>();
		return go.AddComponent<UILabel>();
	}

	// A book opened on the menu's shelf at the given page (the callback dresses that page first).
	static Book OpenBook(string chapter, int pages, int index, System.Action<Page> dress = null)
	{
		MyDraggablePanel shelf = Shelf();
		Book book = AddBook(shelf, chapter, 0f, pages);
		// The page is dressed before the shelf wakes, so its components wake along with the book.
		if (dress != null)
			dress(book.pages[index]);
		Activate(shelf.gameObject);
		Engine.Step();
		// Completing VALLEY lets the click open other books; GoToPage then moves to the wanted
		// index.
		Savegame.Instance.CompleteChapter("VALLEY");
		book.SendMessage("OnClick");
		book.GoToPage(index);
		// 150 frames let the flips finish before the index is checked.
		Play(150);
		Assert.Equal(index, book.currentIndex);
		return book;
	}

	// The menu's shelf: a draggable panel whose centring grid holds one chapter object per book.
	internal static MyDraggablePanel Shelf()
	{
		GameObject panel = new GameObject("Books");
		// Stays inactive until Activate, so books added under it wake with the shelf.
		panel.SetActive(false);
		panel.AddComponent<UIPanel>();
		MyDraggablePanel shelf = panel.AddComponent<MyDraggablePanel>();
		shelf.centerer = Child(panel, "Grid").AddComponent<UICenterOnChild>();
		return shelf;
	}

	// A chapter's book as its prefab holds it: the setting with cover, medallion and atlases, and
	// the book with its pages, each side with a background widget.
	internal static Book AddBook(MyDraggablePanel shelf, string chapter, float x, int pageCount)
	{
		GameObject root = Child(shelf.centerer.gameObject, chapter);
		// Each book's root sits on the grid at its own x.
		root.transform.localPosition = new Vector3(x, 0f, 0f);
		BookSetting setting = root.AddComponent<BookSetting>();
		setting.chapter = chapter;
		setting.panel = shelf.GetComponent<UIDraggablePanel>();
		setting.cover = Child(root, "Cover").AddComponent<UIWidgetAlphaTweenable>();
		setting.coverSprite = setting.cover.gameObject.AddComponent<UISprite>();
		setting.renderTexture = Child(root, "Snapshot").AddComponent<UpdateTextureToRender>();
		setting.renderTexture.gameObject.AddComponent<UITexture>();
		setting.medallion = Child(root, "Medallion").AddComponent<UISprite>();
		setting.title = Child(root, "Title").AddComponent<UISprite>();
		setting.atlasInside = Child(root, "AtlasInside").AddComponent<UIAtlas>();
		setting.atlasInside.spriteMaterial = new Material((Shader)null);
		setting.atlasInsidePath = "Atlases/" + chapter;
		setting.font = setting.fontTitle = setting.fontHand = Child(root, "Font").AddComponent<UIFont>();
		Book book = setting.book = Child(root, "book").AddComponent<Book>();
		book._chapter = setting;
		book.bookWidth = 200f;
		book.bookHeight = 300f;
		// A tiny flip delay keeps page flips short.
		book.flipDelay = 0.001f;
		book.pages = new List<Page>();
		for (int i = 0; i < pageCount; i++)
		{
			Page page = Child(book.gameObject, "Page" + i).AddComponent<Page>();
			page.book = book;
			page.leftSide = Side(page, "Left");
			page.rightSide = Side(page, "Right");
			// The order in pages is the page index used by GoToPage and currentIndex.
			book.pages.Add(page);
		}
		return book;
	}

	static PageSide Side(Page page, string name)
	{
		PageSide side = Child(page.gameObject, name).AddComponent<PageSide>();
		side.page = page;
		side.widgetsOnBottomFromBottomToTop = new List<UIWidget>();
		side.widgetsOnTopFromBottomToTop = new List<UIWidget>();
		// Each side gets a background sprite child; its widget lists start empty.
		Child(side.gameObject, "Background").AddComponent<UISprite>();
		return side;
	}
}
