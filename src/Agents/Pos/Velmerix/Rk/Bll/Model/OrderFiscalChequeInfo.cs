namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    // ReSharper disable once InconsistentNaming
    public class OrderFiscalChequeInfo
    {
        /// <summary>
        /// Links an order guid to its fiscal order guid and fiscal cheque guid, with the operation
        /// code in FrCode.
        /// </summary>
        public long Id { get; set; }
        public string OrderGuid { get; set; }
        public string FiscalOrderGuid { get; set; }
        public string FiscalChequeGuid { get; set; }
        public string FrCode { get; set; } // на случай если придется вернуть операцию на прежнюю, необходимо будет знать код модификации предыдущей операции
    }
}
