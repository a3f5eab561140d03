/*
 * Wraps one main-thread messenger subscription for message type T, keeping its token so
 * Unsubscribe can remove it; Unsubscribe does nothing before Subscribe is called.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.ViewModels{
    public class MessageListener<T> where T : MvxMessage{
        readonly IMvxMessenger _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();

        MvxSubscriptionToken _subscriptionToken;


        public void Subscribe(Action<T> action) {
            _subscriptionToken = _messenger.SubscribeOnMainThread<T>(action);
        }

        public void Unsubscribe() {
            if(_subscriptionToken == null) return;

            _messenger.Unsubscribe<T>(_subscriptionToken);
        }

        
    }
}
