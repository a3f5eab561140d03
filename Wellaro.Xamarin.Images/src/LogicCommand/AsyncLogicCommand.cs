using System.Threading.Tasks;

namespace Wellaro.LogicCommand
{
    /// <summary>
    /// A command that takes a context and gives a result, awaited or waited for.
    /// </summary>
    public interface IAsyncLogicCommand<TContext, TResult>
    {
        Task<TResult> ExecuteAsync(TContext request);

        TResult Execute(TContext request);
    }

    /// <summary>
    /// Base of the commands: a command writes ExecuteAsync; Execute waits for it on the calling thread.
    /// </summary>
    public abstract class AsyncLogicCommand<TContext, TResult> : IAsyncLogicCommand<TContext, TResult>
    {
        public abstract Task<TResult> ExecuteAsync(TContext request);

        public TResult Execute(TContext request)
        {
            return ExecuteAsync(request).GetAwaiter().GetResult();
        }
    }
}
