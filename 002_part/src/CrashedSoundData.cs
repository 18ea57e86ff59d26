/// <summary>
/// Element of the recorder's crash sound lists, which it creates and clears; nothing records into
/// them yet.
/// </summary>
public class CrashedSoundData
{
}
