/// <summary>
/// Pool of weed-cut sounds: as MossPoolBehavior, with its own shared instance.
/// </summary>
public class WeedPoolBehavior : MossPoolBehavior
{
    public static new WeedPoolBehavior SharedInstance;

    protected override void Register()
    {
        SharedInstance = this;
    }
}
