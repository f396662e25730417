/*
 * Stores the free-text favourite games exactly as typed.
 */
using UnityEngine;

namespace Form
{
    public class AnswerFavourites : MonoBehaviour
    {
        public void UpdateFavouritesParameter(string textValue)
        {
            AnalyticsForm.Instance.favouriteGames = textValue;
        }
    }
}
