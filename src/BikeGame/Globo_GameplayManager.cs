/*
 * Runs one round of the bike minigame as a state machine. It waits in ReadyToStart until
 * ThrowGameStateStartedEvent is called. While Started, each frame checks whether currentDistance
 * has reached distanceGoal and counts timer down from startingTime. Reaching the goal moves to
 * Finished and raises OnGoalReached, and running out of time moves to Finished and raises
 * OnFinish(false). OnFinish(true) is raised only when TriggerWinEvent is called. Other components
 * advance currentDistance, and both end paths write the round's results to AnalyticsBike.
 */
using UnityEngine;

namespace BikeGame
{
    public class Globo_GameplayManager : MonoBehaviour
    {
        public float distanceGoal = 20f;
        [HideInInspector]
        public float currentDistance = 0;
        [HideInInspector]
        public float timer;
        [SerializeField]
        private float startingTime;

        [SerializeField]
        private Globo_GoalBarUI goalBar;
        [SerializeField]
        private EndGamePanel endGamePanel;
        [SerializeField]
        public MinigameTutorialButton tutorialScript;
        /// <summary>
        /// Never assigned before ThrowGameStateStartedEvent, so it starts at the enum's zero value,
        /// ReadyToStart, and Update does nothing until then.
        /// </summary>
        [HideInInspector]
        public GameState gameState;

        public enum GameState
        {
            ReadyToStart,
            Started,
            Finished,
            None
        }

        #region Events
        public delegate void Event();
        public static Event OnRestartMinigame;
        public static Event OnGameStateStarted;
        //Event called by CheckGoalReached()
        public static Event OnGoalReached;

        public delegate void FinishEvent(bool win);
        public static FinishEvent OnFinish;
        //called in: Update() on time out (false)
        //           TriggerWinEvent() (true)
        #endregion

        #region Methods

        private void Start()
        {
            // Every Update in these files returns early unless the app state is Gameplay, so this
            // assignment lets them all run.
            AppManager.Instance.state = AppManager.AppState.Gameplay;

            timer = startingTime;

            //Analytics
            AnalyticsBike.Instance.startDateTime = Utilities.GetCurrentDateAndTime();
            AnalyticsBike.Instance.goalDistance = distanceGoal.ToString();
            AnalyticsBike.Instance.timerStart = timer.ToString();
        }

        private void Update()
        {
            if(AppManager.Instance.state != AppManager.AppState.Gameplay) return;
            switch(gameState)
            {
                case GameState.ReadyToStart:
                    return;
                case GameState.Started:
                    // The goal is checked before the countdown. On the last frame the timer can
                    // end slightly below zero: 0.01 left minus a 0.016 frame gives -0.006, which
                    // Globo_Timer shows as 00:00.
                    CheckGoalReached();
                    timer -= Time.deltaTime;
                    if(timer <= 0f)
                    {
                        gameState = GameState.Finished;
                        //Analytics
                        SetBikeMinigameData(true);
                        // A timeout counts as a loss, so analytics are recorded with gameLost true
                        // before OnFinish(false) is raised.
                        if(OnFinish != null) OnFinish(false);
                    }
                    break;
                case GameState.Finished:
                    return;
                default:
                    return;
            }
        }

        private void CheckGoalReached()
        {
            if(currentDistance >= distanceGoal)
            {
                gameState = GameState.Finished;
                if(OnGoalReached != null) OnGoalReached();
                //Sound
                AudioManager.Instance.PlaySound("fxtimbre", 0);

                //Analytics
                SetBikeMinigameData(false);
            }
        }

        /// <summary>
        /// Reaching the goal only raises OnGoalReached, so the OnFinish(true) win notification is
        /// sent here when this method is called.
        /// </summary>
        public void TriggerWinEvent()
        {
            if(OnFinish != null) OnFinish(true);
        }

        public void ThrowGameStateStartedEvent()
        {
            gameState = GameState.Started;
            if (OnGameStateStarted != null) OnGameStateStarted();
        }

        #endregion

        #region Analytics

        /// <summary>
        /// Called by both end paths: the timeout passes true and CheckGoalReached passes false.
        /// Every value except lostGame is stored as a string, and timerLeft can be slightly
        /// negative after a timeout.
        /// </summary>
        private void SetBikeMinigameData(bool gameLost)
        {
            //endDateTime: in OnGoalReached and OnTimeOut
            //lostGame: in OnGoalReached (false) and OnTimeOut (true)
            //timerLeft: in OnGoalReached and OnTimeOut
            //distanceReached: in OnGoalReached and OnTimeOut

            AnalyticsBike.Instance.distanceReached = currentDistance.ToString();
            AnalyticsBike.Instance.endDateTime = Utilities.GetCurrentDateAndTime();
            AnalyticsBike.Instance.lostGame = gameLost;
            AnalyticsBike.Instance.timerLeft = timer.ToString();
        }

        #endregion

    }
}
