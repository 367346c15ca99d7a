/*
 * Holds four footer template strings read from JSON: one for precheques and one for cheques, each
 * split into a version for a known guest and one for an anonymous guest.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Offliner.DataContracts
{
    public class FooterSettingsContract
    {
        [JsonProperty("prechequeFooterTemplateForKnown")]
        public string PrechequeFooterTemplateForKnown { get; set; }
        [JsonProperty("prechequeFooterTemplateForAnonymous")]
        public string PrechequeFooterTemplateForAnonymous { get; set; }
        [JsonProperty("chequeFooterTemplateForKnown")]
        public string ChequeFooterTemplateForKnown { get; set; }
        [JsonProperty("chequeFooterTemplateForAnonymous")]
        public string ChequeFooterTemplateForAnonymous { get; set; }
    }
}
