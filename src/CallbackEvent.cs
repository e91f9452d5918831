/// <summary>
/// Sign-in result codes, with success as 1 and failure as 2.
/// </summary>
public enum CallbackEvent
{
    Google_Signin_Succuess = 1,
    Google_Signin_Fail=2,
}
