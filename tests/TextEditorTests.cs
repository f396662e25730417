/*
 * Assembles a text editor tool by hand: input and output fields, an emoji dropdown whose template
 * holds a grid, a sprite asset and a bold button. It wires their events to TextEditorManager
 * methods by name. The test then checks that the two fields mirror each other with escaped
 * newlines, that tags wrap and unwrap the selection, and that emojis are inserted. It also checks
 * that copying switches between plain and maskable sprite names and that size changes reach both
 * fields.
 */
using System.Collections.Generic;
using StandIn;
using TextEditorTool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextEditorTests
{
    TextEditorManager editor;
    TMP_InputField input, output;
    TMP_Dropdown emojis;
    RectTransform content;
    Button bold;

    void BuildTool()
    {
        var canvas = new GameObject("Canvas");
        input = Game.Child(canvas.transform, "Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        output = Game.Child(canvas.transform, "Output", typeof(TMP_InputField)).GetComponent<TMP_InputField>();

        // The grid sits at Template/Viewport/Content under the dropdown, and its sizeDelta is read
        // later through content.
        var dropdown = Game.Child(canvas.transform, "Emojis", typeof(TMP_Dropdown));
        Game.Child(dropdown.transform, "Label");
        Game.Child(dropdown.transform, "Arrow");
        var template = Game.Child(dropdown.transform, "Template");
        var viewport = Game.Child(template.transform, "Viewport");
        var grid = Game.Child(viewport.transform, "Content", typeof(GridLayoutGroup));
        grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(40, 40);
        grid.GetComponent<GridLayoutGroup>().constraintCount = 2;
        content = (RectTransform)grid.transform;
        emojis = dropdown.GetComponent<TMP_Dropdown>();
        var emojisScript = dropdown.AddComponent<EmojisDropdown>();
        // The asset's name and its three sprite characters become the dropdown options, each
        // written as a sprite tag naming the asset and an index.
        emojisScript.emojisSpriteAsset = Host.Asset<TMP_SpriteAsset>(a =>
        {
            a.name = "Emojis Quacker";
            for (int i = 0; i < 3; i++) a.spriteCharacterTable.Add(new TMP_SpriteCharacter { name = "emoji" + i });
        });

        editor = canvas.AddComponent<TextEditorManager>();
        editor.input = input;
        editor.output = output;
        // emojisDropdown is set through Host.Set by field name, while input and output are
        // assigned directly.
        Host.Set(editor, "emojisDropdown", emojisScript);
        // Each event calls the named editor method, and the bold button passes "b" as its
        // argument.
        input.onValueChanged.AddPersistentListener(editor, "InputFieldOnValueChanged");
        output.onValueChanged.AddPersistentListener(editor, "OutputFieldOnValueChanged");
        emojis.onValueChanged.AddPersistentListener(editor, "SelectEmoji");
        bold = Game.Child(canvas.transform, "Bold", typeof(Button)).GetComponent<Button>();
        bold.onClick.AddPersistentListener(editor, "AddTag", "b");
    }

    /// <summary>
    /// Anchor and focus may come in either order. The tests put the anchor after the focus to
    /// select right to left.
    /// </summary>
    void Select(int anchor, int focus)
    {
        input.selectionStringAnchorPosition = anchor;
        input.selectionStringFocusPosition = focus;
    }

    [Fact]
    public void TheButtonsEditTagsEmojisClipboardAndSize()
    {
        Game.Play(SceneIndexes.MAIN_MENU, BuildTool);
        Assert.Equal("<sprite=\"Emojis Quacker\" index=2>", emojis.options[2].text);
        Assert.Equal(new Vector2(0, 0), content.sizeDelta);    // 3 emojis in 2 columns: 2 rows of 40, less 2 items

        // The focus flags decide which field's change is mirrored. An input edit turns a real
        // newline into backslash-n in output, and an output edit turns it back.
        input.isFocused = true;
        input.text = "Hola\nmundo";
        Assert.Equal("Hola\\nmundo", output.text);
        input.isFocused = false;
        output.isFocused = true;
        output.text = "Hola\\nmundo!";
        Assert.Equal("Hola\nmundo!", input.text);
        output.isFocused = false;

        Select(4, 0);    // right to left
        bold.Click();
        // The right-to-left selection still wraps "Hola", and output follows with its newline
        // escaped.
        Assert.Equal("<b>Hola</b>\nmundo!", input.text);
        Assert.Equal("<b>Hola</b>\\nmundo!", output.text);
        editor.RemoveTag("b");
        Assert.Equal("Hola\nmundo!", input.text);

        Select(0, 4);
        editor.AddStyleTag();
        Assert.Equal("<style=hashtag>Hola</style>\nmundo!", input.text);
        editor.RemoveStyleTag();
        Assert.Equal("Hola\nmundo!", input.text);

        // An empty selection leaves the text unchanged.
        Select(7, 7);
        editor.AddTag("i");
        Assert.Equal("Hola\nmundo!", input.text);

        emojis.value = 2;
        Select(10, 5);    // right to left, then two emojis in a row
        // Indices 5 to 10 cover "mundo", which is replaced by emoji 2. The second call places
        // another emoji right after the first, so "!" stays last.
        editor.AddSpriteTag();
        editor.AddSpriteTag();
        string emoji = "<sprite=\"Emojis Quacker\" index=2>", maskable = "<sprite=\"Emojis Quacker Maskable\" index=2>";
        Assert.Equal("Hola\n" + emoji + emoji + "!", input.text);

        editor.SetMaskableEmojis(true);
        editor.CopyToClipboard();
        // With maskable on, copying writes the output text with the maskable sprite name. A name
        // that is already maskable is not changed again.
        Assert.Equal("Hola\\n" + maskable + maskable + "!", GUIUtility.systemCopyBuffer);
        output.text = "Hola\\n" + maskable + emoji + "!";    // pasted back from a copy
        editor.CopyToClipboard();
        Assert.Equal("Hola\\n" + maskable + maskable + "!", GUIUtility.systemCopyBuffer);
        editor.SetMaskableEmojis(false);
        editor.CopyToClipboard();
        // With maskable off, the maskable sprite pasted back at the output is copied as the plain
        // one.
        Assert.Equal("Hola\\n" + emoji + emoji + "!", GUIUtility.systemCopyBuffer);

        GUIUtility.systemCopyBuffer = "<b>Pegado</b>";
        editor.PasteFromClipBoard();
        // Pasting replaces the whole input text.
        Assert.Equal("<b>Pegado</b>", input.text);

        // Each size step is 5 points and reaches both fields, so one step up and two down leave
        // the size 5 below the start.
        float size = input.pointSize;
        editor.IncreaseTextSize();
        Assert.Equal(size + 5f, input.pointSize);
        Assert.Equal(size + 5f, output.pointSize);
        editor.DecreaseTextSize();
        editor.DecreaseTextSize();
        Assert.Equal(size - 5f, output.pointSize);
    }
}
