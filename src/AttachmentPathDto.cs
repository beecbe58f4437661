/*
 * Minimal projection of an attachment that is used to locate its file: id, name, path and type.
 */
using System;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class AttachmentPathDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Extension { get; set; }
        public string MimeType { get; set; }
    }
}
