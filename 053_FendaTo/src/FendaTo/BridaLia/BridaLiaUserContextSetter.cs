/*
 * Copies a user's identity and subscription state into the native telemetry context, and removes
 * it again. Set does not pass the email itself, only the value FingerprintGenerator.Generate
 * returns for it. The subscription history string is passed unchanged, and each SubscriptionInfo
 * property goes to its own native setter. Clear unsets exactly the fifteen fields Set writes. No
 * call depends on another, so Clear can run whether or not Set ran first.
 */
using FendaTo.Core;
using FendaTo.Core.Models;
using FendaTo.BridaLia.Interfaces;

namespace FendaTo.BridaLia
{
    public class BridaLiaUserContextSetter : IBridaLiaUserContextSetter
    {
        /// <summary>
        /// subscriptionInfo is first dereferenced after the fingerprint and history setters have
        /// already run. A null argument therefore throws NullReferenceException and leaves those
        /// two fields set while the subscription fields stay as they were.
        /// </summary>
        public void Set(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo)
        {
            // Only the fingerprint derived from the email reaches the native context.
            moosebridaliacsharp.bridalia_set_context_user_fp(
                FingerprintGenerator.Generate(userEmail));

            moosebridaliacsharp.bridalia_set_context_user_subscription_history(
                subscriptionHistory);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_activationDate(
                subscriptionInfo.ActivationDate);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_planId(
                subscriptionInfo.PlanId);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_frequencyInterval(
                subscriptionInfo.FrequencyInterval);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_frequencyUnit(
                subscriptionInfo.FrequencyUnit);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_planType(
                subscriptionInfo.PlanType);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_paymentStatus(
                subscriptionInfo.PaymentStatus);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_paymentProvider(
                subscriptionInfo.PaymentProvider);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_isActive(
                subscriptionInfo.IsActive);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_isNewCustomer(
                subscriptionInfo.IsNewCustomer);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_merchantId(
                subscriptionInfo.MerchantId);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_paymentAmount(
                subscriptionInfo.PaymentAmount);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_paymentCurrency(
                subscriptionInfo.PaymentCurrency);

            moosebridaliacsharp.bridalia_set_context_user_subscription_currentState_subscriptionStatus(
                subscriptionInfo.SubscriptionStatus);
        }

        /// <summary>
        /// Takes no arguments. Every unset is unconditional, so Clear can run whether or not Set
        /// ran first.
        /// </summary>
        public void Clear()
        {
            moosebridaliacsharp.bridalia_unset_context_user_fp();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_history();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_activationDate();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_planId();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_frequencyInterval();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_frequencyUnit();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_planType();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_paymentStatus();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_paymentProvider();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_isActive();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_isNewCustomer();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_merchantId();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_paymentAmount();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_paymentCurrency();
            moosebridaliacsharp.bridalia_unset_context_user_subscription_currentState_subscriptionStatus();
        }
    }
}
