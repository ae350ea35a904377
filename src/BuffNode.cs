/// <summary>
/// A battle-wide buff shown on the field: the buff and its effect at the battle centre.
/// </summary>
public class BuffNode
{
    public BuffInfo buff;
    private ParticleCtrl mParticleCtrl;

    public BuffNode(BuffInfo _buff, ParticleCtrl _pctrl)
    {
        buff = _buff;
        mParticleCtrl = _pctrl;
    }

    /// <summary>
    /// The buff ends: its effect goes back to the pool.
    /// </summary>
    public void Clear()
    {
        if (mParticleCtrl != null)
        {
            ParticleCtrlPool.Instance.RevertParticleCtrl(buff.effectid, mParticleCtrl);
            mParticleCtrl = null;
        }
    }
}
