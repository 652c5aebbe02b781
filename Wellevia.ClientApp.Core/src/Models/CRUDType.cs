/*
 * The three kinds of change to a record: create, update and delete.
 */
namespace Wellevia.ClientApp.Core.Models
{
    public enum CRUDType
    {
        Create,
        Update,
        Delete
    }
}
