/*
 * Copies a user status contract into an immutable model and translates the contract's online state
 * enum into the app's own UserOnlineState. Every property is set once in the constructor and has
 * no setter.
 */
using System;
using Sydenor.Backend.User.Content;
using BffModel = SoldeTia.Bff.Model;

namespace Sydenor.Backend.User.Model
{
    public class UserStatusData
    {
        public string FirebaseUid { get; }
        public UserOnlineState OnlineState { get; }
        public string EntityId { get; }
        public DateTime? UpdatedAt { get; }

        /// <summary>
        /// Reads every field from the contract, so the contract must not be null.
        /// </summary>
        public UserStatusData(BffModel.Response.UserStatusContractData contractData)
        {
            FirebaseUid = contractData.FirebaseUid;
            OnlineState = ConvertOnlineState(contractData.OnlineState);
            EntityId = contractData.EntityId;
            UpdatedAt = contractData.UpdatedAt;
        }

        /// <summary>
        /// Maps each contract state to the value of the same name. Any value without a case falls
        /// back to Unknown rather than throwing.
        /// </summary>
        private UserOnlineState ConvertOnlineState(BffModel.Response.UserOnlineStateTypeContractData onlineState)
        {
            switch (onlineState)
            {
                case BffModel.Response.UserOnlineStateTypeContractData.Offline:
                    return UserOnlineState.Offline;
                case BffModel.Response.UserOnlineStateTypeContractData.Online:
                    return UserOnlineState.Online;
                case BffModel.Response.UserOnlineStateTypeContractData.InTraining:
                    return UserOnlineState.InTraining;
                case BffModel.Response.UserOnlineStateTypeContractData.InEvent:
                    return UserOnlineState.InEvent;
                case BffModel.Response.UserOnlineStateTypeContractData.InWorkout:
                    return UserOnlineState.InWorkout;
                case BffModel.Response.UserOnlineStateTypeContractData.Unknown:
                    return UserOnlineState.Unknown;
                default:
                    return UserOnlineState.Unknown;
            }
        }
    }
}
