using UnityEngine;

namespace BikeGame
{
    //////////////////////////////////////////////////////////////////
    ///Enumeración que representa las diferentes etapas de fatiga del ciclista, disparadas por diferentes eventos en los scripts correspondientes
    /// * Normal --> Fatiga normal
    /// * Tired --> Inicio de fatiga exagerada, los datos de fatiga empezarán a utilizarse para el cálculo de la velocidad
    /// * VeryTired --> Llegan los calambres (este estado no sería útil para ningún cálculo, solo sería útil para el juego entero)
    /// * Exhausted --> El personaje cae (este estado no sería útil para ningún cálculo, solo sería útil para el juego entero)
    //////////////////////////////////////////////////////////////////
    public enum Globo_RiderFatigueStage
    {
        Normal,
        Tired,
        VeryTired,
        Exhausted,
    }
}
