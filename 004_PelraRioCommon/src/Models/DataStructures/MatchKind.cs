/*
 * Ways a query string can relate to a stored key when matching.
 */
namespace PelraRio.Common.Models.DataStructures
{
    public enum MatchKind
    {
        ExactMatch,
        Contains,
        IsContained,
        Partial
    }
}
