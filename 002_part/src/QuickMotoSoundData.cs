/// <summary>
/// One sound event of MotoSound's replay: an idle burst with smoke (withSmoke), the engine loop
/// starting (sPitch 1), the kick sound (sVolume 1), or silence when none is set.
/// </summary>
public class QuickMotoSoundData
{
    public float timefr;

    public bool withSmoke;

    public byte sPitch;

    public byte sVolume;

    public QuickMotoSoundData(float timefr, int a, int b)
    {
        this.timefr = timefr;
        this.sPitch = (byte)a;
        this.sVolume = (byte)b;
    }

    public QuickMotoSoundData(float timefr, bool withSmoke)
    {
        this.timefr = timefr;
        this.withSmoke = withSmoke;
    }
}
