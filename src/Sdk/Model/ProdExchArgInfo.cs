/*
 * One row built by ProdExchArgQueryResponse, which fills all three properties from each returned
 * record.
 */
namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.Sdk.Model
{
    public class ProdExchArgInfo
    {
        public string ProdtaNo { get; set; }

        public string ProdtaName { get; set; }

        public char SettlefileType { get; set; }
    }
}
