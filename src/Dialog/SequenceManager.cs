/*
 * Plays scripted dialogue from a list of table files, one file per conversation, showing each line
 * as a speech balloon beside the left or right speaker. Start loads the first file. StartDialog
 * begins at the second row, and each NextTableLine call consumes one semicolon-separated row. A
 * "change" row swaps the portraits and then advances on its own; a text row adds a balloon, sets
 * both expressions and may play a sound. When the rows run out, EndDialog moves to the next file,
 * raises OnDialogTableEnded, and either restarts the DialogSceneManager's automatic dialog or
 * shows the continue button after the last file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Dialog
{
    public class SequenceManager : MonoBehaviour
    {
        /// <summary>
        /// File names passed to FileParser.ReadFileLines, played in list order and indexed by
        /// currentFileIndex.
        /// </summary>
        [SerializeField]
        private List<string> dialogSequenceFiles = new List<string>();

        [HideInInspector]
        public UnityEvent OnDialogTableEnded = new UnityEvent();

        public GameObject backgroundScene;
        public BackgroundManager backgroundManager;
        public GameObject leftCharacterObject;
        public GameObject rightCharacterObject;

        DialogSceneManager sceneManager;
        List<string> dialogTableLines = new List<string>();
        /// <summary>
        /// Lets rows with an empty speaker column reuse the previous speaker; EndDialog resets it
        /// to empty for each conversation.
        /// </summary>
        string lastSpeaker = "";

        /// <summary>
        /// Balloons on screen for the current conversation, oldest first; the last entry is the
        /// newest balloon.
        /// </summary>
        List<Balloon> currentBalloons = new List<Balloon>();

        [HideInInspector]
        public bool isDialoguing;
        [HideInInspector]
        public bool swapping;

        /// <summary>
        /// Index of the file to play next; it equals dialogSequenceFiles.Count once every file has
        /// ended.
        /// </summary>
        [HideInInspector]
        public int currentFileIndex = 0;
        /// <summary>
        /// Index of the next row of dialogTableLines that NextTableLine will read.
        /// </summary>
        int currentTableIndex = 0;
        /// <summary>
        /// One parsed text row: column 0 is the text key, 1 the speaker, 2 the balloon type, and 3
        /// and 4 the left and right expressions.
        /// </summary>
        class DialogLineData
        {
            public string key;
            public string speaker;

            public bool isLeftSide;
            public string balloonType;
            public string leftExpression;
            public string rightExpression;
        }

        public Button continueButton;
        public GameObject balloonPrefab;
        Transform leftDialogParent;
        Transform rightDialogParent;
        SpeakerCharacter leftCharacter;
        SpeakerCharacter rightCharacter;

        void Awake()
        {
            // Child 1 of each character object is the parent for that side's balloons.
            leftDialogParent = leftCharacterObject != null ? leftCharacterObject.transform.GetChild(1) : null;
            rightDialogParent = rightCharacterObject != null ? rightCharacterObject.transform.GetChild(1) : null;

            leftCharacter = leftCharacterObject != null ? leftCharacterObject.GetComponent<SpeakerCharacter>() : null;
            rightCharacter = rightCharacterObject != null ? rightCharacterObject.GetComponent<SpeakerCharacter>() : null;

            if (dialogSequenceFiles.Count == 0)
            {
                Debug.LogWarning("At least one Dialog File has to be specified in the inspector");
            }

            sceneManager = GetComponent<DialogSceneManager>();
            // Kept hidden until the last sequence ends; EndDialog shows it.
            continueButton.gameObject.SetActive(false);
        }

        void Start()
        {
            ReadDialogTableLines(dialogSequenceFiles[currentFileIndex]);
        }

        public void NextTableLine()
        {
            // Reading past the last row ends the conversation and destroys its balloons.
            if (currentTableIndex >= dialogTableLines.Count)
            {
                EndDialog();
                ClearDialog();
                return;
            }

            // Text rows need at least six columns and change rows at least three, or the indexing
            // below throws.
            List<string> line = FileParser.SplitString(dialogTableLines[currentTableIndex], ';');
            // The index advances before the row is handled, so the automatic NextTableLine after a
            // change row reads the following row.
            currentTableIndex++;

            // Example: "change;A;B" clears the balloons and puts A on the left and B on the right;
            // the swap coroutine then calls NextTableLine itself.
            if (line[0] == "change")
            {
                ClearDialog();
                StartCoroutine(SwapSpeakingCharacters(line[1], line[2], true));
            }
            else
            {
                DialogLineData newDialogLine = new DialogLineData();
                newDialogLine.key = line[0];
                newDialogLine.speaker = line[1];
              
                // Example: a row with speaker X followed by a row with an empty speaker both
                // resolve to X. An empty speaker before any named one stays empty.
                if (newDialogLine.speaker == "")
                {
                    if (lastSpeaker != "")
                    {
                        newDialogLine.speaker = lastSpeaker;
                    }
                }
                else
                {
                    lastSpeaker = newDialogLine.speaker;
                }

                // The side comes from matching the speaker against the current portraits. If
                // neither matches, isLeftSide keeps its default false and the balloon goes on the
                // right.
                if (leftCharacter.IsThisCharacter(newDialogLine.speaker))
                {
                    
                    newDialogLine.isLeftSide = true;
                }
                else if (rightCharacter.IsThisCharacter(newDialogLine.speaker))
                {
                    newDialogLine.isLeftSide = false;
                }
                else
                {
                    Debug.LogWarning(
                        "Invalid speaker: Speaker '" + newDialogLine.speaker + "' for line '" +
                        newDialogLine.key + "' doesn't match any character in the dialog");
                }

                newDialogLine.balloonType = line[2];
                newDialogLine.leftExpression = line[3];
                newDialogLine.rightExpression = line[4];

                NextBalloon(newDialogLine);
                SetExpressions(newDialogLine);

                // Column 5 holds an optional sound key passed to AudioManager.PlaySoundAdditive.
                if (line[5] != "")
                {
                    PlaySpecificVoiceSound(line[5]);
                }
            }
        }

        private void ClearDialog()
        {
            foreach (Balloon balloon in currentBalloons)
            {
                Destroy(balloon.gameObject);
            }

            currentBalloons.Clear();
        }

        private void ReadDialogTableLines(string fileName)
        {
            dialogTableLines.Clear();
            dialogTableLines = FileParser.ReadFileLines(fileName);
        }

        public void StartDialog()
        {
            if (backgroundManager != null)
            {
                backgroundManager.StartBlurAnimation(true);
            }
            isDialoguing = true;
            // Starting at 1 skips the first row of each file.
            currentTableIndex = 1;
            NextTableLine();
            // Runs after the first line is shown. EndDialog restarts the automatic dialog
            // coroutine when another file remains.
            sceneManager.StopCoroutineForAutomaticDialog();
        }

        public void EndDialog()
        {
            if (backgroundManager != null)
            {
                backgroundManager.StartBlurAnimation(false);
            }
            // Empty names make both portraits leave. Passing false stops the coroutine from
            // reading another row afterwards.
            StartCoroutine(SwapSpeakingCharacters("", "", false));
            isDialoguing = false;
            lastSpeaker = "";
            // Incremented before the event fires, so listeners and AllDialogSequencesCompleted see
            // the index of the next file.
            currentFileIndex++;

            OnDialogTableEnded.Invoke();

            if (!AllDialogSequencesCompleted())
            {
                ReadDialogTableLines(dialogSequenceFiles[currentFileIndex]);
                sceneManager.StartCoroutineForAutomaticDialog();
            }
            else
            {
                continueButton.gameObject.SetActive(true);
            }
        }

        public bool AllDialogSequencesCompleted()
        {
            // Example: with 3 files this returns true once currentFileIndex reaches 3.
            return currentFileIndex > dialogSequenceFiles.Count - 1;
        }

        private void NextBalloon(DialogLineData dialogData)
        {
            Balloon newBalloon = Instantiate(balloonPrefab).GetComponent<Balloon>();
            if (dialogData.isLeftSide)
            {
                // Passing false to SetParent keeps the prefab's local position and scale relative
                // to the new parent instead of preserving its world placement.
                newBalloon.transform.SetParent(leftDialogParent, false);      
            }
            else
            {
                newBalloon.transform.SetParent(rightDialogParent, false);
            }

            newBalloon.SetupBalloon(LangResolver.Instance.RetrieveTextValue(dialogData.key), dialogData.isLeftSide, dialogData.balloonType);

            newBalloon.StartAppearanceAnimation();
            
            // Consecutive balloons on the same side are connected; a change of side starts a new
            // chain.
            if (currentBalloons.Count > 0 && currentBalloons[currentBalloons.Count - 1].isLeftSide == dialogData.isLeftSide)
            {
                currentBalloons[currentBalloons.Count - 1].ConnectWithFollowing(newBalloon);
            }

            // Existing balloons finish their current transition and move up by the new balloon's
            // height.
            foreach (Balloon balloon in currentBalloons)
            {
                balloon.FastForwardTransition();
                balloon.SendBalloonUpward(newBalloon.GetHeight());
            }

            // The previous newest balloon hides its tail, so only the balloon just added keeps
            // one.
            if (currentBalloons.Count > 0)
            {
                currentBalloons[currentBalloons.Count - 1].HideTail();
            }

            currentBalloons.Add(newBalloon);
        }

        private void SetExpressions(DialogLineData dialogData)
        {
            // A side left empty after a swap to an empty name is skipped, because SetExpression
            // only warns for a null character.
            if (leftCharacter.character != null)
            {
                leftCharacter.SetExpression(dialogData.leftExpression);
            }

            if (rightCharacter.character != null)
            {
                rightCharacter.SetExpression(dialogData.rightExpression);
            }
        }

        /// <summary>
        /// Uses the expression of the speaking side, and SpeakerCharacter picks a random clip for
        /// it.
        /// </summary>
        private void PlayVoiceSound(DialogLineData dialogData)
        {
            if (dialogData.isLeftSide)
            {
                leftCharacter.PlayExpressionSound(dialogData.leftExpression);
            }
            else
            {
                rightCharacter.PlayExpressionSound(dialogData.rightExpression);
            }
        }

        private void PlaySpecificVoiceSound(string soundKey)
        {
            AudioManager.Instance.PlaySoundAdditive(soundKey);
        }

        IEnumerator SwapSpeakingCharacters(string nextLeftChar, string nextRightChar, bool automaticNextLine)
        {
            // Stays true until both portraits finish their out and in animations.
            swapping = true;

            // A side swaps only when its current character differs from the requested name, so an
            // unchanged side stays on screen without animating.
            bool swapLeft = !leftCharacter.IsThisCharacter(nextLeftChar);
            bool swapRight = !rightCharacter.IsThisCharacter(nextRightChar);

            if (swapLeft && leftCharacter.character != null)
            {
                leftCharacter.StartOutAnimation();
            }

            if (swapRight && rightCharacter.character != null)
            {
                rightCharacter.StartOutAnimation();
            }

            // SpeakerCharacter.EndOfAnimation clears animating. This checks once per frame until
            // both out animations are done.
            while (leftCharacter.animating ||
                 rightCharacter.animating)
            {
                yield return null;
            }

            // An empty name hides the slot without animating; any other name starts an in
            // animation, which the next loop waits for.
            if (swapLeft)
            {
                leftCharacter.SetupNextCharacter(nextLeftChar);
            }

            if (swapRight)
            {
                rightCharacter.SetupNextCharacter(nextRightChar);
            }

            while (leftCharacter.animating ||
                 rightCharacter.animating)
            {
                yield return null;
            }

            swapping = false;

            if (automaticNextLine)
            {
                NextTableLine();
            }
        }

    }
}
