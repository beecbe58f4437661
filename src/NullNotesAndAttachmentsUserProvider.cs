/*
 * User provider that never resolves anyone: every lookup completes at once with null, so creator
 * names stay null.
 */
using System.Threading.Tasks;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NullNotesAndAttachmentsUserProvider : INotesAndAttachmentsUserProvider
    {
        public Task<INotesAndAttachmentsUser> GetUser(string id)
        {
            return Task.FromResult(default(INotesAndAttachmentsUser));
        }
    }
}
