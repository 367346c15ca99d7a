/*
 * Answers the request without calling the workflow. It logs the cheque GUID, the order GUID and an
 * FR code derived from the cheque's payment, then returns Result 0. The print document in the
 * response carries only the code from the print settings.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using NLog;

    public class TransactionPrepayDish : TransactionBase
    {
        /// <summary>
        /// Only settings and parameters are provided. The workflow, executor and metrics sender are
        /// null, so Execute must not use them.
        /// </summary>
        public TransactionPrepayDish(RkAppSettings appSettings, TransactionsExParam param)
            : base(
                posOperationFactory: null,
                posOperationExecutor: null,
                posMetricSender: null,
                rk7ClassificatorsDataProvider: null,
                rk7Client: null,
                rk7Credentials: null,
                settings: appSettings,
                param: param,
                logger: LogManager.GetCurrentClassLogger())
        {
        }

        protected override TransactionsExResp Execute()
        {
            // SingleOrDefault throws InvalidOperationException when the cheque has more than one
            // payment and gives null when it has none. That null then goes to the ToFrGuid
            // extension.
            var payment = this.Param.Cheque.ChequeData.Payments.SingleOrDefault();

            this.Logger.Debug($"Order fiscal cheque: [fiscalChequeGuid:{this.Param.Cheque.ChequeData.ChequeGuid}, fiscalOrderGuid:{this.Param.Cheque.ChequeData.OrderGuid}, frCode:{payment.ToFrGuid(this.Settings)}]");

            // Every print document field except Code is set to null, and no order change is
            // returned.
            return new TransactionsExResp
                   {
                       Result = 0,
                       SolvonorException = null,
                       TRResponse = new TRResponse
                                    {
                                        ModifyOrder = null,
                                        PrintDocument = new PrintDocument
                                                        {
                                                            Code = this.Settings.Print.PrintDocument.Code,
                                                            Data = null,
                                                            Format = null,
                                                            Id = null,
                                                            PrinterProfile = null
                                                        }
                                    }
                   };
        }
    }
}
