namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public enum ChequeStateEnum
    {
                        Any = -1,

#region Статусы RK7
        /// <summary>
        ///     Создали заказ, не провели
        /// </summary>
        ChekIn = 0,

        /// <summary>
        ///     Провели заказ, не закрыли
        /// </summary>
        Pay = 1,

        /// <summary>
        ///     Оплатили заказ, но закрыли по утреннему отчету
        /// </summary>
        Close = 2,

        /// <summary>
        ///     Возврат не закрытого заказа по утреннему отчету
        /// </summary>
        Refund = 3,

        /// <summary>
        ///     Пречек без оплаты
        /// </summary>
        /// <remarks>
        /// Метод: ProcessPrecheque
        /// </remarks>
        Precheque = 4,

        /// <summary>
        ///     Есть не оплаченный пречек
        /// </summary>
        /// <remarks>
        /// Метод: ProcessPrecheque + ProcessPayment
        /// </remarks>
        PrechequeWithPays = 5,

        /// <summary>
        ///     Разбили заказ на счета
        /// </summary>
        ThreePays = 9,

        /// <summary>
        ///     Оплачен
        /// </summary>
        /// <remarks>
        /// Метод ProcessPayment
        /// </remarks>
        PaysComplite = 500,

        /// <summary>
        ///     Ошибка оплаты
        /// </summary>
        PayError = 40,

        /// <summary>
        ///     Ошибка закрытия
        /// </summary>
        CloseError = 50,

        /// <summary>
        /// Заказ полностью закрыт (по утреннему отчету)
        /// </summary>
        OrderClosed = 501,

#endregion

#region Внутренние статусы

        /// <summary>
        ///     Заказ создан, но не зарегистрирован
        /// </summary>
        Draft = 1000,

        /// <summary>
        ///     Выполняется регистрация заказа
        /// </summary>
        CheckinInProgress = 1010,

        /// <summary>
        ///     Заказ зарегистрирован
        /// </summary>
        CheckinComplete = 1015,

        /// <summary>
        ///     Выполняется пречек
        /// </summary>
        PrechequeInProgress = 1020,

        /// <summary>
        ///     Пречек выполнен
        /// </summary>
        PrechequeComplete = 1025,

        /// <summary>
        ///     Выполняется оплата заказа
        /// </summary>
        PayInProgress = 1030,

        /// <summary>
        ///     Заказ оплачен
        /// </summary>
        PayComplete = 1035,

        /// <summary>
        ///     Выполняется закрытие заказа
        /// </summary>
        CloseInProgress = 1040,

        /// <summary>
        ///     Заказ закрыт
        /// </summary>
        CloseComplete = 1045,

        /// <summary>
        ///     Выполняется возврат заказа
        /// </summary>
        RefundInProgress = 1050,

        /// <summary>
        ///     Заказ возвращен
        /// </summary>
        RefundComplete = 1055,

        /// <summary>
        ///     Порог: пречек напечатан (PrechequeComplete и далее)
        /// </summary>
        OrderingPrinted = PrechequeComplete - 1,

        /// <summary>
        ///     Порог: пречек закрыт (PrechequeComplete и далее)
        /// </summary>
        PreChequeClosed = PrechequeComplete - 1,

        /// <summary>
        ///     Порог: заказ оплачен (PayComplete и далее)
        /// </summary>
        OrderingPays = PayComplete - 1

#endregion
    }
}
