/*
 * Builds a questionnaire with two dropdowns, an age field and a platform toggle, each tied to an
 * answer component through a persistent listener, plus a FormManager with a continue button and a
 * warning animator. The test first answers only part of it and checks that Continue only warns. It
 * then completes the form and checks the single "formulario" event's parameters, the saved
 * answered flag and the move to the main menu.
 */
using System.Collections.Generic;
using Form;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FormTests
{
    FormManager manager;
    TMP_Dropdown gender, likes;
    TMP_InputField age;
    Animator warning;

    TMP_Dropdown Dropdown(Transform parent, string name, params string[] keys)
    {
        GameObject go = Game.Child(parent, name, typeof(TMP_Dropdown));
        go.AddComponent<LocalizeDropdown>().dropdownKeys = new List<string>(keys);
        var dropdown = go.GetComponent<TMP_Dropdown>();
        // SetValueWithoutNotify keeps the answer listeners from firing for this initial empty
        // value.
        dropdown.SetValueWithoutNotify(-1);   // the scene shows no answer chosen
        return dropdown;
    }

    void BuildFormScene()
    {
        new GameObject("Analytics").AddComponent<AnalyticsForm>();
        var form = new GameObject("Form");
        warning = Game.Child(form.transform, "Warning", typeof(Animator)).GetComponent<Animator>();

        var genderQuestion = Game.Child(form.transform, "Gender").AddComponent<FormDropdown>();
        gender = Dropdown(genderQuestion.transform, "Dropdown", "form_genero_mujer", "form_genero_hombre");
        Host.Set(genderQuestion, "dropdown", gender);
        var answerGender = genderQuestion.gameObject.AddComponent<AnswerGender>();
        Host.Set(answerGender, "localizeDropdownScript", gender.GetComponent<LocalizeDropdown>());
        gender.onValueChanged.AddPersistentListener(answerGender, "UpdateGenderParameter");

        var likesQuestion = Game.Child(form.transform, "Likes").AddComponent<FormDropdown>();
        likes = Game.Child(likesQuestion.transform, "Dropdown", typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        // Options "1" to "5" mean that the later value 3 selects "4", and the test expects 4 as
        // gustanVideojuegos.
        likes.AddOptions(new List<string> { "1", "2", "3", "4", "5" });
        likes.SetValueWithoutNotify(-1);
        Host.Set(likesQuestion, "dropdown", likes);
        var answerLikes = likesQuestion.gameObject.AddComponent<AnswerLikeVideogames>();
        Host.Set(answerLikes, "dropdown", likes);
        likes.onValueChanged.AddPersistentListener(answerLikes, "UpdateLikeVideogamesParameter");

        var ageQuestion = Game.Child(form.transform, "Age").AddComponent<FormOpenField>();
        age = Game.Child(ageQuestion.transform, "Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        Host.Set(ageQuestion, "inputField", age);
        // Age is only reported through onEndEdit. The test invokes that event itself, because
        // setting text does not raise it.
        age.onEndEdit.AddPersistentListener(ageQuestion.gameObject.AddComponent<AnswerAge>(), "UpdateAgeParameter");

        var platforms = Game.Child(form.transform, "Platforms").AddComponent<FormToggles>();
        var pc = Game.Child(platforms.transform, "PC", typeof(Toggle)).GetComponent<Toggle>();
        Host.Set(platforms, "toggles", new List<Toggle> { pc });
        // Setting the toggle's isOn raises onValueChanged, which calls UpdatePlatform2Parameter.
        pc.onValueChanged.AddPersistentListener(platforms.gameObject.AddComponent<AnswerPlatform>(), "UpdatePlatform2Parameter");

        manager = form.AddComponent<FormManager>();
        Host.Set(manager, "continueButton", Game.Child(form.transform, "Continue", typeof(Button)).GetComponent<Button>());
        Host.Set(manager, "warningTextAnimator", warning);
    }

    [Fact]
    public void ContinueReportsTheAnswersAndGoesToTheMenuOnlyWhenAllAreAnswered()
    {
        Game.Play(SceneIndexes.FORM, BuildFormScene);

        // Value 1 selects the second key, form_genero_hombre, which is later reported as Genero.
        gender.value = 1;
        age.text = "17";
        age.onEndEdit.Invoke(age.text);
        // Likes and platform are still unanswered, so the form only warns: no event is recorded
        // and nothing is saved.
        manager.ContinueButtonClicked();
        Assert.Equal("showWarning", warning.LastTrigger);
        Assert.Empty(Game.Events("formulario"));
        Assert.False(SaveState.HasFormBeenAnswered());

        likes.value = 3;
        // The toggle is found by path under the form object that holds the manager.
        manager.transform.Find("Platforms/PC").GetComponent<Toggle>().isOn = true;
        manager.ContinueButtonClicked();

        var answers = Assert.Single(Game.Events("formulario")).parameters;
        Assert.Equal("form_genero_hombre", answers["Genero"]);
        Assert.Equal(4, answers["gustanVideojuegos"]);
        Assert.Equal(17, answers["Edad"]);
        Assert.Equal(true, answers["Disp_ordenador"]);
        // PlayerID is expected to be the device's unique identifier.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, answers["PlayerID"]);
        Assert.True(SaveState.HasFormBeenAnswered());
        Game.RunUntilScene((int)SceneIndexes.MAIN_MENU);
    }
}
