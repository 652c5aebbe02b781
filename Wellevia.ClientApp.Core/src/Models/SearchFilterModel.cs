/*
 * Read-only record of an id, a name, a creation time and a string payload, each set once by the
 * constructor.
 */
using System;


namespace Wellevia.ClientApp.Core.Models
{
    public class SearchFilterModel
    {
        public SearchFilterModel(string id, string name, DateTime createdAt, string data)
        {
            Id = id;
            Name = name;
            CreatedAt = createdAt;
            Data = data;
        }


        public string Id { get; }
        public string Name { get; }
        public DateTime CreatedAt { get; }
        public string Data { get; }
    }
}
