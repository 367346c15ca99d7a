/*
 * Draws random card numbers and checks each one against the customer repository until it finds a
 * number that no customer holds at the time of the check. One static generator is shared by all
 * callers.
 */
using System;

using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Model;

namespace Agents.Pos.Velmerix.Rk.Bll.FindEMailOperations
{
    public static class CardNumberHelper
    {
        private static readonly Random randomGenerator = new Random();

        /// <summary>
        /// Метод возвращает свободный (не занятый) номер карты
        /// </summary>
        /// <param name="repoCustomers"></param>
        /// <param name="iterationLimit">
        /// Количество попыток. <c>0</c> - неограниченное коблиество попыток.
        /// </param>
        public static long GetNewCardNumber(ICustomerInfoRepository repoCustomers, int iterationLimit = 0)
        {
            long guestCardNumber = 0;
            var tmpCustomer = new CustomerInfo();
            int iterationNum = 0;
            // tmpCustomer starts non-null, so at least one number is always drawn. The loop ends
            // on the first number for which GetByCardNumber returns null.
            while (tmpCustomer != null)
            {
                // With iterationLimit 3, three occupied numbers leave iterationNum at 3 and the
                // fourth pass throws. A limit of 0 or below never throws.
                if (iterationLimit > 0 && iterationNum >= iterationLimit)
                {
                    throw new InvalidOperationException(string.Format("Iteration count [{0}] exceeded iteration limit [{1}]", iterationNum, iterationLimit));
                }

                // System.Random is not thread-safe, so the shared instance is locked while
                // drawing. Next(1, Int32.MaxValue) yields 1 to Int32.MaxValue - 1, never zero or a
                // negative number.
                lock (randomGenerator)
                {
                    guestCardNumber = randomGenerator.Next(1, Int32.MaxValue);
                }

                tmpCustomer = repoCustomers.GetByCardNumber(guestCardNumber);

                iterationNum++;
            }

            return guestCardNumber;
        }
    }
}
