/*
 * Answers whether the player is signed in by asking PlayGameServices.isSignedIn.
 */
using Prime31;

public class GPGSActions : ALRORIOSingleton<GPGSActions>
{
    public bool IsSignedIn()
    {
        return PlayGameServices.isSignedIn();
    }
}
