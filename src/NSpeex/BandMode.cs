/*
 * Speex band modes: narrowband, wideband and ultra-wideband, numbered 0 to 2.
 */
namespace NSpeex
{
    public enum BandMode
    {
        Narrow,
        Wide,
        UltraWide
    }
}
