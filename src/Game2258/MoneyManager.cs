/*
 * Wraps the stored gold balance. AddGolds can double rewards while the double-coin item runs,
 * writes through PersistentDataManager and refreshes the gameplay money label when that screen
 * exists. WithdrawGolds checks the balance first and reports the outcome through a Response
 * status.
 */
using System;
using UnityEngine;

namespace Game2258
{
    public class Response
    {
        public int status;
        public string message;
        public Response(int status, string message)
        {
            this.status = status;
            this.message = message;
        }
    }
    public class MoneyManager : AbstractGameEventsHandler<MoneyManager>
    {

        public const int STATUS_SUCCESS = 0;
        public const int STATUS_NOT_ENOUGH = 1;
        public const int STATUS_FAILED = 2;

        /// <summary>
        /// Doubling needs IsIgnoreDoubleCoin false, a positive amount and an active item, so
        /// AddGolds(50, false) stores 100. The default call, or any negative amount, passes through
        /// unchanged.
        /// </summary>
        public void AddGolds(int amounts, bool IsIgnoreDoubleCoin = true)
        {

            if (!IsIgnoreDoubleCoin && amounts > 0 && InstanceManager<PersistentDataManager>.Instance.IsItemDoubleCoinActived())
            {
                amounts *= 2;
            }

            InstanceManager<PersistentDataManager>.Instance.AddGolds(amounts);

            if (InstanceManager<GamePlaySceenHandler>.Instance)
            {
                InstanceManager<GamePlaySceenHandler>.Instance.UpdateMoneyUI(InstanceManager<PersistentDataManager>.Instance.GetGolds());
            }
        }

        public int GetCurrentGolds()
        {
            return InstanceManager<PersistentDataManager>.Instance.GetGolds();
        }

        public void WithdrawGolds(int amount, Action<Response> OnWithdrawCompleted = null)
        {
            int currentGolds = GetCurrentGolds();
            // With 30 gold, withdrawing 50 reports STATUS_NOT_ENOUGH and changes nothing, while
            // withdrawing 30 leaves 0 and reports STATUS_SUCCESS.
            if (amount > currentGolds)
            {
                if (OnWithdrawCompleted != null) OnWithdrawCompleted(new Response(STATUS_NOT_ENOUGH, string.Empty));
                return;
            }

            AddGolds(-amount);

            if (OnWithdrawCompleted != null) OnWithdrawCompleted(new Response(STATUS_SUCCESS, string.Empty));
        }



        public override void OnGameStart()
        {
            base.OnGameStart();
            if (InstanceManager<GamePlaySceenHandler>.Instance == null) return;
            InstanceManager<GamePlaySceenHandler>.Instance.UpdateMoneyUI(InstanceManager<PersistentDataManager>.Instance.GetGolds());
        }

        public string GetCoinString(int value)
        {
            string result = value.ToString();

            if (InstanceManager<PersistentDataManager>.Instance.IsItemDoubleCoinActived())
            {
                // Adds a rich-text tag, so 120 becomes 120 followed by a bold subscript x2.
                result = string.Format("{0}<sub><b>x2</b></sub>", value);
            }

            return result;
        }
    }
}
