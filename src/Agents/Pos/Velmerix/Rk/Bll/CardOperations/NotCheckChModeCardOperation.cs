/*
 * Answers a card request by checking whether the card belongs to a known loyalty customer and
 * returning either card details or an instruction to open a web page. The card number is looked up
 * in the local customer repository. If that record has a credential, the loyalty service is
 * queried for the user, and the returned hash, name and photo are written back to the repository.
 * A non-empty loyalty URL in the reply produces an open-web response. Otherwise the card is
 * unblocked and bonus text is attached. Without a credential the card stays blocked; any exception
 * is logged and rethrown.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using System;

    using global::Pos.Api.v2.Contracts;

    using NLog;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Core.Operations;

    /// <summary>
    /// Класс начисления     Режим ЧЕК закрыт; Режим ПРЕЧЕКА закрыт
    /// </summary>
    public class NotCheckChModeCardOperation : CardOperationBase
    {
        #region Fields

        /// <summary>
        /// Source of the locally stored customer record for the presented card; Execute both reads
        /// it and saves refreshed profile data back into it.
        /// </summary>
        private readonly ICustomerInfoRepository repoCustomers;

        /// <summary>
        /// Kept so organization settings are read at call time in GetShowUserLoyaltyWebPage, in
        /// addition to the AppSettings handed to the base class.
        /// </summary>
        private readonly IConfiguration configuration;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        #endregion

        #region Constructors

        /// <summary>
        /// The base receives configuration.AppSettings, so a null configuration throws
        /// NullReferenceException here, before the body runs.
        /// </summary>
        public NotCheckChModeCardOperation(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IConfiguration configuration,
            GetCardInfoExParam param)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, configuration.AppSettings, param)
        {
            this.repoCustomers = repoCustomers;
            this.configuration = configuration;
        }

        #endregion

        #region Public Methods

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");

            try
            {
                // May return null; every later use guards with ?. or sits inside the credential
                // check.
                var customerInfo = this.repoCustomers.GetByCardNumber(this.Param.Card);

                // Pessimistic default: the response stays blocked unless the customer has a
                // credential and the user lookup completes without returning a loyalty URL.
                var cardInfo = new CardInfo { CardBlocked = 1, CardBlockReason = "Клиент отсутствует" };
                // A missing customer and a blank or whitespace-only credential both skip the
                // remote lookup entirely and return the blocked card.
                if (!string.IsNullOrWhiteSpace(customerInfo?.Credential))
                {
                    // GetUserInfo is wrapped inside out: global request id, then logging (flag
                    // true), then metrics, then terminal info from the station code, which may be
                    // null if Param or Cheque is null; the search combines phone, mag code and
                    // card scopes and takes the first match.
                    var userInfo = this.PosOperationExecutor.Do(
                        Common.OperationsHelper.WithTerminalInfo(
                            Agents.Pos.Core.Operations.OperationsHelper.WithMetrics<UserSearchRequest, UserInfoResult>(
                                Agents.Pos.Core.Operations.OperationsHelper.WithLogging<UserSearchRequest, UserInfoResult>(
                                    Common.OperationsHelper.WithGlobalRequestId<UserSearchRequest, UserInfoResult>(
                                        this.PosOperationFactory.GetUserInfo,
                                        this.GlobalRequestId),
                                    true),
                                this.PosMetricSender),
                            this.Param?.Cheque?.StationCode),
                        new UserSearchRequest(
                            customerInfo.Credential,
                            DomainSpecificTypes.UserSearchScope.AndPhone
                            | DomainSpecificTypes.UserSearchScope.AndMagCode
                            | DomainSpecificTypes.UserSearchScope.AndCard
                            | DomainSpecificTypes.UserSearchScope.ByFirstMatch,
                            this.GetShowUserLoyaltyWebPage()));

                    // Profile fields are copied and saved before the URL check, so the local
                    // record is refreshed even when the method then returns the open-web response.
                    customerInfo.Hash = userInfo.UserData.Hash;
                    customerInfo.FullName = userInfo.UserData.FullName;
                    customerInfo.PhotoUrl = userInfo.UserData.PhotoUrl;
                    this.repoCustomers.Save(customerInfo);

                    // A non-empty loyalty URL takes precedence over card details; the web response
                    // carries no CardInfo at all.
                    if (!string.IsNullOrEmpty(userInfo.UserLoyaltyInfo?.Url))
                    {
                        return BuildResultOpenWeb(userInfo.UserLoyaltyInfo);
                    }

                    cardInfo.CardBlocked = 0;
                    cardInfo.CardBlockReason = null;
                    cardInfo.CardHolder = customerInfo.FullName;
                    // Bonus text is built from the remote user data using the Print settings held
                    // by the base class.
                    cardInfo.CashTerminalInfo = userInfo.UserData.GetBonusInfo(this.Settings.Print);
                }

                return BuildResultCardInfo(cardInfo);
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                // Rethrowing with a bare throw keeps the original stack trace after the error has
                // been logged.
                throw;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }

        /// <summary>
        /// Not cached: organization settings are fetched again on every lookup.
        /// </summary>
        private bool GetShowUserLoyaltyWebPage()
        {
            var settings = this.configuration.GetOrganizationSettings();

            return settings.ShowUserLoyaltyWebPage;
        }

        /// <summary>
        /// OutKind 0 with no coupon data, so the caller only receives the card block state, holder
        /// and bonus text.
        /// </summary>
        private static GetCardInfoExResp BuildResultCardInfo(CardInfo cardInfo)
        {
            return new GetCardInfoExResp
            {
                Result = 0,
                OutKind = 0,
                CardInfo = cardInfo,
                CouponContent = null,
                CouponList = null
            };
        }

        /// <summary>
        /// OutKind 4 with Auto set to 1 carries only the URL inside the coupon list; CardInfo is
        /// left unset.
        /// </summary>
        private static GetCardInfoExResp BuildResultOpenWeb(UserLoyaltyInfo userLoyaltyInfo)
        {
            return new GetCardInfoExResp
            {
                Result = 0,
                OutKind = 4, // openWeb
                CouponList = new Dto.FarCards.Coupons.IdentList
                {
                    OpenWeb = new Dto.FarCards.Coupons.OpenWeb
                    {
                        Auto = 1,
                        Url = userLoyaltyInfo.Url
                    }
                },
                CouponContent = null
            };
        }

        #endregion
    }
}
