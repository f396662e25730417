/*
 * Gathers a player's answers to an analytics questionnaire and sends them as one custom event. The
 * Answer* components write into this object's public fields through the static Instance.
 * SendFormData copies those fields into a parameter dictionary and reports it under the event name
 * "formulario".
 */
using System.Collections.Generic;
using MyAnalytics;
using UnityEngine;

namespace Form
{
    public class AnalyticsForm : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the Answer* handlers work only after this object has woken; a later
        /// instance replaces it.
        /// </summary>
        public static AnalyticsForm Instance;

        private Dictionary<string, object> formParam;

        [HideInInspector] public int age;

        [HideInInspector] public string gender;

        [HideInInspector] public int likeVideogames;

        [HideInInspector] public int timeSpentPlaying;

        [HideInInspector] public bool consolePlatform;
        [HideInInspector] public bool pcPlatform;
        [HideInInspector] public bool mobilePlatform;

        [HideInInspector] public string genre1;
        [HideInInspector] public string genre2;
        [HideInInspector] public string genre3;

        [HideInInspector] public string favouriteGames;
        [HideInInspector] public string source;

        private void Awake()
        {
            Instance = this;
            // Every key the event carries is created up front with a placeholder. version_juego is
            // filled with Application.version and is the only key SendFormData does not overwrite.
            formParam = new Dictionary<string, object>()
            {
                {
                    "Disp_consola",false
                },
                {
                    "Disp_movil", false
                },
                {
                    "Disp_ordenador", false
                },
                {
                    "Edad",-1
                },
                {
                    "Genero",""
                },
                {
                    "gustanVideojuegos",-1
                },
                {
                    "HorasSemanales",-1
                },
                {
                    "Informado",""
                },
                {
                    "PlayerID", ""
                },
                {
                    "TiposJuegos1",""
                },
                {
                    "TiposJuegos2",""
                },
                {
                    "TiposJuegos3",""
                },
                {
                    "TitulosJuegos",""
                },
                {
                    "version_juego",Application.version
                }
            };
        }

        /// <summary>
        /// Overwrites each answer key with the current field value. An unanswered field sends its
        /// C# default (0, false or null), not the -1 or "" placeholders.
        /// </summary>
        public void SendFormData()
        {
            formParam["Disp_consola"] = consolePlatform;
            formParam["Disp_movil"] = mobilePlatform;
            formParam["Disp_ordenador"] = pcPlatform;
            formParam["Edad"] = age;
            formParam["Genero"] = gender;
            formParam["gustanVideojuegos"] = likeVideogames;
            formParam["HorasSemanales"] = timeSpentPlaying;
            formParam["Informado"] = source;
            formParam["PlayerID"] = AppManager.Instance.deviceID;
            formParam["TiposJuegos1"] = genre1;
            formParam["TiposJuegos2"] = genre2;
            formParam["TiposJuegos3"] = genre3;
            formParam["TitulosJuegos"] = favouriteGames;

            InitializeAnalyticsBeta.ReportCustomEvent("formulario", formParam);
        }
    }
}
