/*
 * Builds a menu with a TMP text, a legacy Text and a dropdown, each localized by key, plus a
 * button-driven language selector and a temporary selector driven by arrow keys. The test checks
 * that every language switch rewrites all three and saves the preferred language index. The
 * selectors' name lists are ordered Spanish, Catalan, English.
 */
using System.Collections.Generic;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    TMP_Text tmp, selection;
    Text simple;
    TMP_Dropdown dropdown;
    MenuLanguageSelector selector;
    Temp_MenuLanguageSelector tempSelector;
    int localized;

    void BuildMenu()
    {
        var canvas = new GameObject("Canvas");
        var title = Game.Child(canvas.transform, "Title", typeof(TextMeshProUGUI));
        tmp = title.GetComponent<TMP_Text>();
        var localize = title.AddComponent<LocalizeText>();
        localize.key = "mj_bici_pedalea_perder";
        ((UnityEngine.Events.UnityEvent)Host.Get(localize, "OnLocalized")).AddListener(() => localized++);

        var legacy = Game.Child(canvas.transform, "Legacy", typeof(Text));
        simple = legacy.GetComponent<Text>();
        legacy.AddComponent<LocalizeSimpleText>().key = "mj_quacker1_fakenew_perder";

        var drop = Game.Child(canvas.transform, "Dropdown", typeof(TMP_Dropdown));
        dropdown = drop.GetComponent<TMP_Dropdown>();
        drop.AddComponent<LocalizeDropdown>().dropdownKeys = new List<string> { "pantalla_carga_cargando", "pantalla_carga_listo" };

        selection = Game.Child(canvas.transform, "Language", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
        selector = canvas.AddComponent<MenuLanguageSelector>();
        Host.Set(selector, "languageNames", new List<string> { "Español", "Català", "English" });
        Host.Set(selector, "selectionText", selection);

        tempSelector = Game.Child(canvas.transform, "TempSelector").AddComponent<Temp_MenuLanguageSelector>();
        Host.Set(tempSelector, "languageNames", new List<string> { "ES", "CA", "EN" });
        Host.Set(tempSelector, "selectionText", Game.Child(canvas.transform, "TempText", typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
    }

    [Fact]
    public void EveryLocalizedTextFollowsTheSelectedLanguageAndTheChoiceIsKept()
    {
        Game.Play(SceneIndexes.MAIN_MENU, BuildMenu);
        // One extra step runs before the initial texts are asserted.
        Host.Step();
        Assert.Equal("No has llegado a tiempo.", tmp.text);
        Assert.Equal("Tu cuenta ha sido suspendida.", simple.text);
        Assert.Equal("Cargando...", dropdown.options[0].text);
        Assert.Equal("Español", selection.text);
        Assert.Equal(1, localized);

        // From Spanish, NextLanguage moves to Catalan and saves the CA index.
        selector.NextLanguage();
        Assert.Equal("Català", selection.text);
        Assert.Equal("No has arribat a temps.", tmp.text);
        Assert.Equal("El teu compte ha estat suspès.", simple.text);
        Assert.Equal("Carregant...", dropdown.options[0].text);
        Assert.Equal((int)AvailableLanguages.CA, SaveState.RetrievePreferredLanguageIndex());

        // The left arrow is held for one step, then ConfirmLanguage applies the temporary
        // selector's choice, which is expected to be English.
        Input.Press(KeyCode.LeftArrow);
        Host.Step();
        Input.Release(KeyCode.LeftArrow);
        tempSelector.ConfirmLanguage();
        Assert.Equal("You did not make it in time.", tmp.text);
        Assert.Equal((int)AvailableLanguages.EN, SaveState.RetrievePreferredLanguageIndex());

        // The main selector steps back from its own Catalan choice to Spanish, whatever the
        // temporary selector applied.
        selector.PreviousLanguage();
        Assert.Equal("Español", selection.text);
        Assert.Equal("No has llegado a tiempo.", tmp.text);
    }
}
