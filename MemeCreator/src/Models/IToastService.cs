/*
 * Platform service that shows a short text notice to the user.
 */
namespace MemeCreator.Models
{
    /// <summary>
    /// Интерфейс для работы с всплывающими окнами
    /// </summary>
    public interface IToastService
    {
        void ShowToast(string text);
    }
}
