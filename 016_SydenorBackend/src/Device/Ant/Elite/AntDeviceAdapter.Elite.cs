/*
 * Names ushort model numbers; the values are explicit, so the declaration order, which is not
 * numeric, carries no meaning.
 */
namespace Sydenor.Backend.Device.Ant.Elite
{
    public enum ModelNumber : ushort
    {
        Bug = 0,
        RealAxiomBPlus = 14,
        RealTourBPlus = 15,
        RealEmotionBPlus = 22,
        RealTurboMuinBPlus = 17,
        Drivo = 20,
        Rampa = 21,
        Direto = 23,
        Zumo = 24,
        Nero = 26,
        FUORIPISTA = 29,
        DIRETO_X = 27,
        SUITO = 28,
        TUO = 30,
        DIRETO_XR = 32,
        Justo = 34
    }
}
