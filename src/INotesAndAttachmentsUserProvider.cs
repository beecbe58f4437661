using System.Threading.Tasks;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    /// <summary>
    /// Resolves a stored user id to the host's user; null when the user is unknown.
    /// </summary>
    public interface INotesAndAttachmentsUserProvider
    {
        Task<INotesAndAttachmentsUser> GetUser(string id);
    }
}
