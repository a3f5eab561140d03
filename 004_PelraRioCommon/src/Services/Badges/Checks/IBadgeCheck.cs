/*
 * Contract for a badge check, identified only by the BadgeType it covers.
 */
using JalvoTro.Shared.Badges;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using Microsoft.Extensions.Logging;

namespace PelraRio.Common.Services.Badges.Checks
{
    public interface IBadgeCheck
    {
        BadgeType BadgeType { get; }

    }
}
