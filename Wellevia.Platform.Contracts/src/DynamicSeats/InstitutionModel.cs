/*
 * Describes an institution: its id, name, description, a list of role names, a logo asset and an
 * organisational type, with no behaviour.
 */
using System.Collections.Generic;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;

namespace Wellevia.Platform.Contracts.DynamicSeats
{
    public class InstitutionModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<string> InstitutionalRoles { get; set; }
        public AssetModel Logo { get; set; }
        public InstitutionOrganisationalType OrganisationalType { get; set; }
    }
}
