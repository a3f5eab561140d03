/*
 * A single tournament type, CompletionChallenge, which as the only member is zero.
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum TournamentType
    {
        [Description("Completion Challenge")]
        CompletionChallenge
    }
}
