/*
 * Navigation payload for the local user's challenge progress screen, carrying only the
 * participation, unlike the friend payload, which adds a user id and catches.
 */
using JalvoTro.Web.Api.Models.Tournaments;
using PelraRio.Common.Extensions;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Style;
using PelraRio.Domain;
using PelraRio.Domain.Tournaments;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Challenges
{
    public class MyChallengeProgressParams
    {
        public Participation Participation { get; }

        public MyChallengeProgressParams(Participation participation)
        {
            Participation = participation;
        }
    }
}
