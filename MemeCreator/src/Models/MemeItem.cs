/*
 * One tile of the sticker grid: a sticker set's cover or a sticker, by image name or URL and post
 * id. IsSelected drives the selection highlight of a multi-select pick.
 */
using System.ComponentModel;
using RALLENIX.DTO.Mongo;

namespace MemeCreator.Models
{
    public class MemeItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Public backing field: writing it directly changes the selection without a notification.
        /// </summary>
        public bool _isSelected;

        public MemeItem(string imageUrl, string postId)
        {
            ImageUrl = imageUrl;
            PostId = postId;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ImageUrl { get; set; }

        public string PostId { get; set; }

        public string Price { get; set; }

        public string StickerName { get; set; }

        /// <summary>
        /// The social account whose album this tile opens; null for a sticker set or a sticker.
        /// </summary>
        public Account Account { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                    return;
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
