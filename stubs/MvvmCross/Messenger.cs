// Stands in for MvvmCross's messenger plugin (MvvmCross.Plugin.Messenger): typed publish/subscribe; the hub holds tokens weakly, so a subscription lives as long as its token.
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;
        public object Sender { get; }
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action _dispose;
        internal MvxSubscriptionToken(Action<object> deliver, Action<MvxSubscriptionToken> dispose)
        {
            Deliver = deliver;
            _dispose = () => dispose(this);
        }

        internal Action<object> Deliver { get; }
        public void Dispose() => _dispose();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        readonly Dictionary<Type, List<WeakReference<MvxSubscriptionToken>>> _subscriptions = new();

        /// <summary>
        /// Every subscription here is weak; MvvmCross's Subscribe also takes MvxReference.Strong
        /// and a tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
            => Add(typeof(TMessage), m => deliveryAction((TMessage)m));

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
            => Add(typeof(TMessage), m => MvxMainThread.Run(() => deliveryAction((TMessage)m)));

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionId) where TMessage : MvxMessage
            => Remove(typeof(TMessage), subscriptionId);

        // Delivered on the publishing thread (main thread for SubscribeOnMainThread), to subscribers of the message's own type.
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<MvxSubscriptionToken> live;
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(message.GetType(), out var list)) return;
                Prune(list, null);
                live = list.Select(w => w.TryGetTarget(out var t) ? t : null).Where(t => t != null).ToList();
            }
            foreach (var token in live) token.Deliver(message);
        }

        MvxSubscriptionToken Add(Type messageType, Action<object> deliver)
        {
            var token = new MvxSubscriptionToken(deliver, t => Remove(messageType, t));
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(messageType, out var list)) _subscriptions[messageType] = list = new();
                list.Add(new WeakReference<MvxSubscriptionToken>(token));
            }
            return token;
        }

        void Remove(Type messageType, MvxSubscriptionToken token)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(messageType, out var list)) Prune(list, token);
        }

        static void Prune(List<WeakReference<MvxSubscriptionToken>> list, MvxSubscriptionToken token)
            => list.RemoveAll(w => !w.TryGetTarget(out var t) || ReferenceEquals(t, token));
    }
}
