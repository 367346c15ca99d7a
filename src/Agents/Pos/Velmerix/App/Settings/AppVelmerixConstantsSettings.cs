using System;

namespace Agents.Pos.Velmerix.App.Settings
{
    public static class AppVelmerixConstantsSettings
    {
        /// <summary>
        /// Сколько ещё должен жить промокод из пула, чтобы его можно было выдать
        /// </summary>
        public static readonly TimeSpan PromocodeRemainToLive = TimeSpan.FromDays(1);

        /// <summary>
        /// Ширина ленты текстового чека
        /// </summary>
        public const int TextChequeTapeWith = 40;
    }
}
