/*
 * Read model for listing or showing one attachment without its storage path. CreatedUserName is
 * not a stored column: the service fills it from the user provider, and only in the aggregate
 * listing.
 */
using System;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class AttachmentInfoDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Extension { get; set; }
        public string MimeType { get; set; }
        public long Size { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedUserId { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string DeletedUserId { get; set; }
        public string CreatedUserName { get; set; }

    }
}
