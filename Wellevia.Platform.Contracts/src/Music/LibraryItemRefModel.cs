/*
 * A LinkModel that carries an AddedAt timestamp and refers to a library item.
 */
using System;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.Platform.Contracts.Music
{
    public class LibraryItemRefModel : LinkModel
    {
        public DateTime AddedAt { get; set; }
    }
}
