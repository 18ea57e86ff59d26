/// <summary>
/// Picks the renderer's material once at start, using the second style in night mode and the first
/// otherwise, and removes itself when no styles are set.
/// </summary>
[System.Serializable()]
public class StyleControlTrack : UnityEngine.MonoBehaviour
{
    public UnityEngine.Material[] styles;
    public virtual void Start()
    {
        if ((Boo.Lang.Runtime.RuntimeServices.EqualityOperator(styles, null) || styles.Length == 0))
        {
            UnityEngine.Object.Destroy(this);
        }
        else if (GUISettingss.nightMode)
        {
            ((UnityEngine.Component)this).renderer.material = styles[1];
        }
        else
        {
            ((UnityEngine.Component)this).renderer.material = styles[0];
        }
    }
    public virtual void Main()
    {
    }
}
