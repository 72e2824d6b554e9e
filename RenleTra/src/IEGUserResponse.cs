/*
 * Interface through which code asks the user to confirm, pick a save path or see an error, plus
 * the result codes returned.
 */
namespace RenleTra
{
    public interface IEGUserResponse
    {
        UserResponseResult GetYesNoCancelConfirmation(string message, string title);
        /// <summary>
        /// filepath is passed by ref so the chosen path can be handed back.
        /// </summary>
        UserResponseResult GetSaveConfirmation(ref string filepath);
        UserResponseResult GetYesNoConfirmation(string message, string title);
        UserResponseResult ShowErrorMessage(string message, string title);
    };

    public enum UserResponseResult
    {
        eNone = 0,
        eOk,
        eYes,
        eNo,
        eCancel
    };
}
