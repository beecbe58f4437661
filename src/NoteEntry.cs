/*
 * A free-text note attached to an aggregate, identified by the aggregate name and id. It is
 * soft-deleted by marking IsDeleted rather than being removed.
 */
using System;
using System.Collections.Generic;

namespace Brirelia.BuildingBlocks.NotesAndAttachments.Store
{
    public class NoteEntry
    {
        /// <summary>
        /// The protected setter means only the store or a derived class, such as
        /// DisplayableNoteEntry, assigns the id.
        /// </summary>
        public int Id { get; protected set; }
        public string Aggregate { get; set; }
        public string AggregateId { get; set; }
        public bool IsDeleted { get; set; }
        public string Description { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedUserId { get; set; }
        public DateTime? DeletedDate { get; set; }
        public string DeletedUserId { get; set; }
        public bool IsValid()
        {
            return ValidateNotes().Keys.Count == 0;
        }
        public Dictionary<string, string> GetErrors()
        {
            return ValidateNotes();
        }
        /// <summary>
        /// Requires Aggregate, AggregateId and Description to be non-empty. Each miss is keyed by
        /// its property name. A note with all three empty yields three entries.
        /// </summary>
        private Dictionary<string, string> ValidateNotes()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(this.Aggregate)) dic.Add(nameof(this.Aggregate), "Campo não informado");
            if (string.IsNullOrEmpty(this.AggregateId)) dic.Add(nameof(this.AggregateId), "Campo não informado");
            if (string.IsNullOrEmpty(this.Description)) dic.Add(nameof(this.Description), "Campo não informado");
            return dic;
        }
    }
}
