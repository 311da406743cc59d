/*
 * One settlement summary row, built by SettlementQueryResponse from a returned record.
 */
namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    public class SettlementInfo
    {
        public string ProdtaNo { get; set; }

        public int InitDate { get; set; }

        public string ProdCode { get; set; }

        public string ProdName { get; set; }

        public int BusinessFlag { get; set; }

        /// <summary>
        /// RowCount is read for each row from row_count, the same field name
        /// SettlementQueryRecordCountResponse reads as the overall total.
        /// </summary>
        public int RowCount { get; set; }

        public double ClearBalance { get; set; }

        public int FundSettleDate { get; set; }

        public int OrigFundSettleDate { get; set; }

        public string Remark { get; set; }

        public string PositionStr { get; set; }
    }
}
