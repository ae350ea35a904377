/// <summary>
/// Effect ids (EffectTable) the code names; TownWindow uses the same ids as plain numbers for the
/// same effects (the mall button glow and the red-envelope coin effect).
/// </summary>
public enum ParticleEffectID
{
    jinbiguang = 512,
    shouchonghuodongtubiao = 1039,
}
