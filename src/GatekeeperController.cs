/// <summary>
/// A character that stores itself as the static instance on Start.
/// </summary>
public class GatekeeperController : CharacterController
{
    public static GatekeeperController instance;

    protected override void Start()
    {
        base.Start();
        instance = this;
    }
}
