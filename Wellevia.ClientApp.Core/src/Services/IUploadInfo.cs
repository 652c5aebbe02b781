/*
 * Describes an upload by its title, artist name and instruments, all read-only strings.
 */
namespace Wellevia.ClientApp.Core.Services
{
    public interface IUploadInfo
    {
        string Title { get; }

        string ArtistName { get; }

        string Instruments { get; }
    }
}
