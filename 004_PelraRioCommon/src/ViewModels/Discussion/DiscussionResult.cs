/*
 * Holds the comment count, bump count and the current user's comment and bump flags for a feed
 * item; private setters mean they are fixed once the constructor has run.
 */
namespace PelraRio.Common.ViewModels.Discussion
{
    public class DiscussionResult {
        public int TotalComments { get; private set; }
        public int TotalBumps { get; private set; }
        public bool CommentedByUser { get; private set; }
        public bool BumpedByUser { get; private set; }

        public DiscussionResult(int totalComments, int totalBumps, bool commentedByUser, bool bumpedByUser)
        {
            TotalComments = totalComments;
            TotalBumps = totalBumps;
            CommentedByUser = commentedByUser;
            BumpedByUser = bumpedByUser;
        }
    }
}
