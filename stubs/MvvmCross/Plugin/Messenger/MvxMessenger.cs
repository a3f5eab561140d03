// Stand-in for MvvmCross (messenger plugin): a working publish/subscribe hub. A weak subscription (the default)
// lives only as long as its token: the hub holds the delivery action weakly and the token holds it strongly, so
// a subscriber that drops its token stops receiving messages once the token is collected. Disposing the token
// unsubscribes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender ?? throw new ArgumentNullException(nameof(sender));

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action _unsubscribe;
        // Keeps the delivery action of a weak subscription alive for as long as the token lives.
        private readonly object _keepAlive;

        internal MvxSubscriptionToken(Guid id, Action unsubscribe, object keepAlive)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _keepAlive = keepAlive;
        }

        public Guid Id { get; }

        public void Dispose() => _unsubscribe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery { Publisher, MainThread, ThreadPool }

        private sealed class Subscription
        {
            public Guid Id;
            public Delivery Delivery;
            public Delegate Strong;
            public WeakReference<Delegate> Weak;
            public Action<Delegate, MvxMessage> Invoke;

            public Delegate Action => Strong ?? (Weak.TryGetTarget(out var action) ? action : null);
        }

        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// The tag is ignored in this stub, unlike MvvmCross, which stores it with the subscription
        /// for its tag-based subscription queries.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, Delivery.Publisher);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, Delivery.MainThread);

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, Delivery.ThreadPool);

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, Delivery delivery) where TMessage : MvxMessage
        {
            if (deliveryAction == null) throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                Delivery = delivery,
                Strong = reference == MvxReference.Strong ? deliveryAction : null,
                Weak = reference == MvxReference.Weak ? new WeakReference<Delegate>(deliveryAction) : null,
                Invoke = (action, message) => ((Action<TMessage>)action)((TMessage)message),
            };
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, () => Unsubscribe<TMessage>(subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage
        {
            if (token != null) Unsubscribe<TMessage>(token.Id);
        }

        private void Unsubscribe<TMessage>(Guid id)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    list.RemoveAll(s => s.Id == id);
        }

        /// <summary>Delivers to the subscribers of the message's type; subscriptions whose action was collected are dropped.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<(Subscription subscription, Delegate action)> targets;
            lock (_subscriptions)
            {
                // Subscribers are looked up by the message's runtime type, so
                // Publish<Base>(derived) reaches only subscribers of the derived type. The
                // MvvmCross hub looks them up by TMessage and only falls back to the runtime type
                // when TMessage is MvxMessage itself.
                if (!_subscriptions.TryGetValue(message.GetType(), out var list)) return;
                targets = list.Select(s => (s, s.Action)).ToList();
                foreach (var dead in targets.Where(t => t.Item2 == null)) list.Remove(dead.Item1);
                targets.RemoveAll(t => t.Item2 == null);
            }

            foreach (var (subscription, action) in targets)
            {
                void Deliver() => subscription.Invoke(action, message);
                switch (subscription.Delivery)
                {
                    case Delivery.MainThread when Mvx.IoCProvider.TryResolve<IMvxMainThreadAsyncDispatcher>(out var dispatcher):
                        dispatcher.ExecuteOnMainThreadAsync(Deliver);
                        break;
                    case Delivery.ThreadPool:
                        Task.Run(Deliver);
                        break;
                    default:
                        Deliver();
                        break;
                }
            }
        }
    }
}
