/*
 * Gives the file paths of an item's thumbnail and full-size picture.
 */
namespace MovieModel.Model.Common
{
    public interface IImageItem
    {
        string ThumbnailLocation { get; }
        string ImageLocation { get; }
    }
}
