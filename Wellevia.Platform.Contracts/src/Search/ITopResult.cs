/*
 * Requires implementers to expose a readable and writable double score.
 */
namespace Wellevia.Platform.Contracts.Search;

public interface ITopResult
{
    double Score { get; set; }
}
