/*
 * Shared base of the annotation models, giving each an identifier, creation and update times and a
 * deletion flag.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
    public class EntityModel
    {
        public string Id { get; set; }
        public System.DateTime CreatedAt { get; set; }
        public System.DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
    }
}
