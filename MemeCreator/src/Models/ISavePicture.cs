/*
 * Platform service for writing picture bytes to storage, sharing them, and building demotivator
 * images from them.
 */
namespace MemeCreator.Models
{
    /// <summary>
    /// Интерфейс сохранения фото
    /// </summary>
    public interface ISavePicture
    {
       string SavePictureToDisk(string filename, byte[] imageData);
        string Share(string filename, byte[] imageData, string pathFile);
        byte[] CreateDemotivator(byte[] imageData, string text);
        byte[] CreatePreviewDemotivatorBoder(byte[] imageData);
    }
}
