/*
 * SQLite row for a profile entry: a type, a name, a data string and a nullable DeletedAt
 * timestamp.
 */
using System;
using SQLite;
using Wellevia.ClientApp.ScoreViewer.Shared.Models;

namespace Wellevia.ClientApp.Core.Models
{
    public class UserProfileEntry: Entity
    {
        public DateTime? DeletedAt { get; set; }

        /// <summary>
        /// Indexed, so SQLite keeps an index on this column.
        /// </summary>
        [Indexed]
        public string EntryType { get; set; }

        public string Name { get; set; }
        public string Data { get; set; }
    }
}
