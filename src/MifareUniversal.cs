/*
 * Declares two enums whose members take implicit integer values from zero, in declared order.
 */
namespace ELBETO.UniversalProgrammer.MiFareUniversalPlugin
{
    public enum ElbetoAccessAppKeyType
    {
        Custom,
        Standard
    }

    public enum MiFareCardType
    {
        Ultralight,
        UltralightC,
        MiFareMini,
        MiFare1k,
        MiFare4k,
    }
}
