using System.Collections.Generic;
using MyAnalytics;
using UnityEngine;

namespace Form
{
    public class AnalyticsForm : MonoBehaviour
    {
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
            formParam = new Dictionary<string, object>()
            {
                {
                    "Disp_consola",(bool)false
                },
                {
                    "Disp_movil", (bool)false
                },
                {
                    "Disp_ordenador", (bool)false
                },
                {
                    "Edad",(int)-1
                },
                {
                    "Genero",(string)""
                },
                {
                    "gustanVideojuegos",(int)-1
                },
                {
                    "HorasSemanales",(int)-1
                },
                {
                    "Informado",(string)""
                },
                {
                    "PlayerID", (string)""
                },
                {
                    "TiposJuegos1",(string)""
                },
                {
                    "TiposJuegos2",(string)""
                },
                {
                    "TiposJuegos3",(string)""
                },
                {
                    "TitulosJuegos",(string)""
                },
                {
                    "version_juego",(string)Application.version
                }
            };
        }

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
