/*
 * Builds the main menu canvas with four submenu canvas groups, a yellow panel animator, content
 * tabs, a three-page pager, a credits scroll, a chapter scene button and a version text, then
 * walks through them. Submenu switches are awaited through the static MainMenuManager.state. The
 * tests also check tab triggers, pager bounds, credits scrolling, the localized version text,
 * quitting and scene loading.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    MainMenuManager menu;
    CanvasGroup main, content, options, credits;
    MenuTabSelector tabs;
    Animator tabContent;
    MultiplePageManager pages;
    ScrollRect scroll;
    MenuButtonSceneLoader chapterButton;
    GameVersionText version;

    CanvasGroup Submenu(Transform parent, string name, bool active)
    {
        GameObject go = Game.Child(parent, name, typeof(CanvasGroup));
        go.SetActive(active);
        return go.GetComponent<CanvasGroup>();
    }

    void BuildMenu()
    {
        var canvas = new GameObject("Canvas");
        main = Submenu(canvas.transform, "Main", true);
        content = Submenu(canvas.transform, "Content", false);
        options = Submenu(canvas.transform, "Options", false);
        credits = Submenu(canvas.transform, "Credits", false);
        menu = canvas.AddComponent<MainMenuManager>();
        var yellow = Game.Child(canvas.transform, "YellowPanel", typeof(Animator)).GetComponent<Animator>();
        // The yellow panel clip lasts 0.5 s, well inside the 3-second waits for each submenu
        // switch.
        yellow.ClipLength = 0.5f;
        Host.Set(menu, "yellowPanelAnim", yellow);
        Host.Set(menu, "mainSubmenu", main);
        Host.Set(menu, "contentSubmenu", content);
        Host.Set(menu, "optionsSubmenu", options);
        Host.Set(menu, "creditsSubmenu", credits);

        var tabButtons = new List<Button>();
        for (int i = 0; i < 2; i++) tabButtons.Add(Game.Child(content.transform, "Tab" + i, typeof(Button), typeof(Animator)).GetComponent<Button>());
        var tabObject = Game.Child(content.transform, "Tabs");
        // The Tabs object stays inactive while its button list and listeners are set, then it is
        // activated.
        tabObject.SetActive(false);
        tabs = tabObject.AddComponent<MenuTabSelector>();
        Host.Set(tabs, "tabs", tabButtons);
        // Each button passes its own index to OnTabClicked. Clicking Tab1 sends index 1, which is
        // expected to fire minigameTab on the content animator and select on that button's
        // animator.
        for (int i = 0; i < 2; i++) tabButtons[i].onClick.AddPersistentListener(tabs, "OnTabClicked", i);
        tabObject.SetActive(true);
        var contentAnim = Game.Child(content.transform, "TabContent", typeof(Animator));
        tabContent = contentAnim.GetComponent<Animator>();
        Host.Set(contentAnim.AddComponent<TabContentAnimation>(), "tabSelector", tabs);

        var pager = Game.Child(content.transform, "Pager");
        var pageParent = Game.Child(pager.transform, "Pages");
        // With three pages, two NextPage calls from the first page give "3/3". Prev is hidden on
        // the first page and Next on the last.
        for (int i = 0; i < 3; i++) Game.Child(pageParent.transform, "Page" + i);
        pages = pager.AddComponent<MultiplePageManager>();
        Host.Set(pages, "prevBtn", Game.Child(pager.transform, "Prev"));
        Host.Set(pages, "nextBtn", Game.Child(pager.transform, "Next"));
        Host.Set(pages, "pagesText", Game.Child(pager.transform, "Text", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
        Host.Set(pages, "pages", pageParent.transform);

        var creditsScroll = Game.Child(credits.transform, "Scroll", typeof(ScrollRect));
        scroll = creditsScroll.GetComponent<ScrollRect>();
        Host.Set(creditsScroll.AddComponent<CreditsScrollController>(), "group", credits);

        chapterButton = Game.Child(content.transform, "Chapter1").AddComponent<MenuButtonSceneLoader>();
        Host.Set(chapterButton, "sceneToLoad", SceneIndexes.ESCENA_1);

        var versionObject = Game.Child(canvas.transform, "Version", typeof(TextMeshProUGUI));
        // The version text is expected to read the localized string for this key followed by
        // Application.version.
        versionObject.AddComponent<LocalizeText>().key = "pantalla_carga_listo";
        version = versionObject.AddComponent<GameVersionText>();
        Host.Set(version, "textObject", versionObject.GetComponent<TMP_Text>());
        Host.Set(version, "localizeTextScript", versionObject.GetComponent<LocalizeText>());
    }

    [Fact]
    public void SubmenusOpenAndReturnTabsPagesCreditsAndButtonsWork()
    {
        Game.Play(SceneIndexes.MAIN_MENU, BuildMenu);

        menu.OnContentSubmenuClicked();
        menu.OnOptionsSubmenuClicked();    // ignored while transitioning
        // State is static, so the test polls it until the switch has finished.
        Assert.True(Host.RunUntil(() => MainMenuManager.state == MainMenuManager.State.WaitingForPlayerInput, 3f));
        Assert.True(content.gameObject.activeSelf);
        Assert.Equal(1f, content.alpha);
        Assert.False(main.gameObject.activeSelf);
        Assert.False(options.gameObject.activeSelf);

        content.transform.Find("Tab1").GetComponent<Button>().Click();
        Assert.Equal("minigameTab", tabContent.LastTrigger);
        Assert.Equal("select", content.transform.Find("Tab1").GetComponent<Animator>().LastTrigger);

        Assert.False(pages.transform.Find("Prev").gameObject.activeSelf);
        pages.NextPage();
        pages.NextPage();
        Assert.Equal("3/3", pages.transform.Find("Text").GetComponent<TMP_Text>().text);
        Assert.False(pages.transform.Find("Next").gameObject.activeSelf);
        Assert.True(pages.transform.Find("Pages").GetChild(2).gameObject.activeSelf);
        Assert.False(pages.transform.Find("Pages").GetChild(0).gameObject.activeSelf);

        menu.OnBackToMainSubmenuClicked();
        Assert.True(Host.RunUntil(() => MainMenuManager.state == MainMenuManager.State.WaitingForPlayerInput, 3f));
        Assert.True(main.gameObject.activeSelf);
        Assert.False(content.gameObject.activeSelf);

        menu.OnCreditsSubmenuClicked();
        Host.Run(1f);
        Assert.True(credits.gameObject.activeSelf);
        // After a second the credits have scrolled down from the top but are still above 0.9.
        Assert.InRange(scroll.verticalNormalizedPosition, 0.9f, 0.999f);

        version.LocalizeGameVersionText();
        Assert.Equal("Pulsa una tecla para continuar" + Application.version, version.GetComponent<TMP_Text>().text);

        // QuitGame only sets Host.QuitRequested here, so the test carries on.
        chapterButton.QuitGame();
        Assert.True(Host.QuitRequested);
        menu.OnCommingSoonButtonClicked();
        Game.RunUntilScene((int)SceneIndexes.COMING_SOON);
    }

    [Fact]
    public void SceneButtonFadesToItsScene()
    {
        Game.Play(SceneIndexes.MAIN_MENU, BuildMenu);
        // LoadScene fades to the button's sceneToLoad, ESCENA_1.
        chapterButton.LoadScene();
        Game.RunUntilScene((int)SceneIndexes.ESCENA_1);
    }
}
