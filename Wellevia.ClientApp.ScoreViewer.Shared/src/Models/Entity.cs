/*
 * A base record for SQLite-mapped models: a string primary key plus creation and update times and
 * deleted and synced flags that every subclass inherits.
 */
using System;
using SQLite;

namespace Wellevia.ClientApp.ScoreViewer.Shared.Models
{
    public class Entity
    {
        [PrimaryKey]
        public string Id { get; set; }
        
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsSynced { get; set; }
    }
}
