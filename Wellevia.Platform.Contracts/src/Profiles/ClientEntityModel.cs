/*
 * Adds to the base entity the time at which the entity was last updated on the client.
 */
using System;

namespace Wellevia.Platform.Contracts.Profiles
{
    public class ClientEntityModel : EntityModel
    {
        public DateTime UpdatedOnClientAt { get; set; }
    }
}
