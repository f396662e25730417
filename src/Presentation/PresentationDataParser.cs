/*
 * Turns a semicolon-separated text asset into slides, each with bullet questions and their
 * answers. It parses once in Awake, so other components can read it from Start on. Lines are read
 * in order. A slide-keyword line opens a new slide titled by its second field. A question-keyword
 * line adds a question to the latest slide and consumes the next two lines, first as correct
 * answers, then as incorrect ones. GetCorrectAnswers filters one question's answers down to the
 * correct ones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presentation
{
    public class PresentationDataParser : MonoBehaviour
    {
        /// <summary>
        /// Replaced in Awake by the parsed list; Slide reads it by slide and bullet index.
        /// </summary>
        public List<SlideData> slides = new List<SlideData>();

        [Header("Data File Keywords")]
        [SerializeField] private string slideKeyword = "slide";
        [SerializeField] private string bulletPointKeyword = "question";

        [SerializeField] private TextAsset dataFile;

        private void Awake()
        {
            slides = ParsePresentationDataFile(dataFile);
        }

        private List<SlideData> ParsePresentationDataFile(TextAsset file)
        {
            List<SlideData> slides = new List<SlideData>();

            List<string> lines = FileParser.SplitString(file.text, '\n');
            for (int lineIndex = 0; lineIndex < lines.Count; lineIndex++)
            {
                List<string> data = FileParser.SplitString(lines[lineIndex], ';');

                // Example input: "slide;Intro", then "question;Why?", then "A;B;", then "C",
                // giving one slide whose one question has correct answers A and B and incorrect
                // answer C.
                if (data[0] == slideKeyword)
                {
                    SlideData newSlide = new SlideData();
                    // The title comes from the second field; any further fields are ignored.
                    newSlide.title = data[1];
                    slides.Add(newSlide);
                }
                else if (data[0] == bulletPointKeyword)
                {
                    BulletPointData newBulletPoint = new BulletPointData();
                    newBulletPoint.question = data[1];
                    // A question always attaches to the most recent slide, so a question line
                    // before any slide line indexes -1 and throws.
                    slides[slides.Count - 1].bulletPoints.Add(newBulletPoint);

                    // -------------- PARSING CORRECT ANSWERS

                    lineIndex++;
                    // Advancing the shared loop index consumes the answer line, so the for loop
                    // does not treat it as a keyword line afterwards.
                    if (lineIndex >= lines.Count)
                    {
                        Debug.LogWarning("Answers data has not been filled yet, but there are no more lines in the file.");
                        // Breaks out of the whole parse, returning the slides so far; the question
                        // stays with whatever answers it already has.
                        break;
                    }
                    data = FileParser.SplitString(lines[lineIndex], ';');
                    for (int dataIndex = 0; dataIndex < data.Count; dataIndex++)
                    {
                        // Skips empty fields, so a trailing semicolon such as "A;B;" does not
                        // produce a blank answer.
                        if (data[dataIndex] == "")
                            continue;

                        // Correct answers are added before incorrect ones, so each answers list
                        // keeps that order.
                        AnswerData newCorrectAnswer = new AnswerData(data[dataIndex], true);
                        newBulletPoint.answers.Add(newCorrectAnswer);
                    }

                    // -------------- PARSING INCORRECT ANSWERS

                    lineIndex++;
                    if (lineIndex >= lines.Count)
                    {
                        Debug.LogWarning("Answers data has not been filled yet, but there are no more lines in the file.");
                        break;
                    }
                    data = FileParser.SplitString(lines[lineIndex], ';');
                    for (int dataIndex = 0; dataIndex < data.Count; dataIndex++)
                    {
                        if (data[dataIndex] == "")
                            continue;

                        AnswerData newIncorrectAnswer = new AnswerData(data[dataIndex], false);
                        newBulletPoint.answers.Add(newIncorrectAnswer);
                    }
                }
                else
                {
                    // Reports a 1-based line number.
                    Debug.LogWarning("Incorrect keyword in presentationData: line " + (lineIndex + 1));
                }
            }

            return slides;
        }

        [System.Serializable]
        public class SlideData
        {
            public string title;
            public List<BulletPointData> bulletPoints = new List<BulletPointData>();
        }

        [System.Serializable]
        public class BulletPointData
        {
            public string question;
            public List<AnswerData> answers = new List<AnswerData>();
        }

        // Each answer has a boolean (isCorrect) and a string (answer)
        [System.Serializable]
        public class AnswerData
        {
            public string answer;
            public bool isCorrect;

            public AnswerData (string _answer, bool _isCorrect)
            {
                answer = _answer;
                isCorrect = _isCorrect;
            }
        }

        public List<AnswerData> GetCorrectAnswers(int slideIndex, int bulletIndex)
        {
            List<AnswerData> correctAnswers = new List<AnswerData>();

            // Keeps the file order; out-of-range indices throw.
            foreach (AnswerData answer in slides[slideIndex].bulletPoints[bulletIndex].answers)
            {
                if (answer.isCorrect)
                    correctAnswers.Add(answer);
            }

            return correctAnswers;
        }
    }
}
