/*
 * Read-only record of seven transaction values: reference, backendTxId, amount, currency,
 * resultPayment, resultAVS and obvName. The constructor stores them unchecked, in that order.
 * Unlike the capture and refund replies, it has no merchantTxId.
 */
namespace ObdeRix.PelroFen.Response
{
    public class ToolsGetTransactionResponse : PelroFenResponse
    {
        private string reference;
        private string backendTxId;
        /// <summary>
        /// amount, resultPayment and resultAVS are int?, so each may be null and needs a HasValue
        /// check before use.
        /// </summary>
        private int? amount;
        private string currency;
        private int? resultPayment;
        private int? resultAVS;
        private string obvName;
        
        /// <summary>
        /// resultPayment and resultAVS are adjacent int? parameters, so passing them swapped
        /// compiles without error.
        /// </summary>
        public ToolsGetTransactionResponse(string reference, string backendTxId, int? amount, string currency, int? resultPayment, int? resultAVS, string obvName)
        {
            this.reference = reference;
            this.backendTxId = backendTxId;
            this.amount = amount;
            this.currency = currency;
            this.resultPayment = resultPayment;
            this.resultAVS = resultAVS;
            this.obvName = obvName;
        }

        public string Reference
        {
            get { return reference; }
        }

        public string BackendTxId
        {
            get { return backendTxId; }
        }

        public int? Amount
        {
            get { return amount; }
        }

        public string Currency
        {
            get { return currency; }
        }

        public int? ResultPayment
        {
            get { return resultPayment; }
        }

        public int? ResultAVS
        {
            get { return resultAVS; }
        }

        public string ObvName
        {
            get { return obvName; }
        }
    }
}
