/*
 * Lists four error kinds; TimeOut has value 0, the enum's default.
 */
namespace RALLENIX.Core.Sender
{
    public enum TypeOfError
    {
        TimeOut,
        TitleNotCorrect,
        Uncknown,
        CaptchaNeeded
    }
}
