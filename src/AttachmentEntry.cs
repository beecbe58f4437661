/*
 * Describes one stored attachment: which aggregate it belongs to, where its file lives, its file
 * type and size, and who created or soft-deleted it. It carries its own required-field validation.
 * IsValid and GetErrors share one private check that rebuilds its error dictionary on every call,
 * so their results always reflect the current field values.
 */
using System;
using System.Collections.Generic;


namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class AttachmentEntry
    {
        public Guid Id { get; set; }
        public string Aggregate { get; set; }
        public string AggregateId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
        public string Extension { get; set; }
        public string MimeType { get; set; }
        public long Size { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedUserId { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string DeletedUserId { get; set; }
        /// <summary>
        /// True only when the shared check finds no missing required field.
        /// </summary>
        public bool IsValid()
        {
            return ValidateAttachments().Keys.Count == 0;
        }
        public Dictionary<string, string> GetErrors()
        {
            return ValidateAttachments();
        }
        /// <summary>
        /// Only the six string fields are checked, each with string.IsNullOrEmpty, and each failure
        /// is keyed by its property name with the same fixed message. Id, Size and the dates are
        /// not checked. For example, an entry with only Name empty yields one key, "Name", so
        /// IsValid returns false.
        /// </summary>
        private Dictionary<string, string> ValidateAttachments()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(this.Aggregate)) dic.Add(nameof(this.Aggregate), "Campo não informado");
            if (string.IsNullOrEmpty(this.Path)) dic.Add(nameof(this.Path), "Campo não informado");
            if (string.IsNullOrEmpty(this.AggregateId)) dic.Add(nameof(this.AggregateId), "Campo não informado");
            if (string.IsNullOrEmpty(this.Name)) dic.Add(nameof(this.Name), "Campo não informado");
            if (string.IsNullOrEmpty(this.Extension)) dic.Add(nameof(this.Extension), "Campo não informado");
            if (string.IsNullOrEmpty(this.MimeType)) dic.Add(nameof(this.MimeType), "Campo não informado");
            return dic;
        }
    }
}
